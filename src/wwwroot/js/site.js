// The site's own browser functions. The C# pages call them by name through IJSRuntime, and the
// markup of WebLayout calls toggleBtn and topFunction; the libraries come from wwwroot/lib.

// ---- Stay search (Shared/Searchtab.razor.cs, BookingTab) ----

// One date-range picker for each pair of date inputs of the rendered BookingTab.
var bookingPickers = [];
// Dates given by setCalenderValue before the pickers of the current BookingTab exist.
var bookingDates = null;
// The guest counts of the guests panel; one room and one adult to start.
var members = { rooms: 1, adults: 1, childs: 0 };

// Attaches a date-range picker to the header pair and to the scroll bar pair of inputs. Dates are
// written as yyyy-MM-dd, which Convert.ToDateTime reads in any culture.
function activeCalender() {
    bookingPickers.forEach(function (picker) { picker.destroy(); });
    bookingPickers = [];
    [['textRangeFrom-1', 'textRangeTo-1'], ['textRangeFrom', 'textRangeTo']].forEach(function (ids) {
        var from = document.getElementById(ids[0]);
        var to = document.getElementById(ids[1]);
        if (from && to) {
            bookingPickers.push(new Litepicker({ element: from, elementEnd: to, singleMode: false, format: 'YYYY-MM-DD' }));
        }
    });
    if (bookingDates) {
        setCalenderValue(bookingDates[0], bookingDates[1]);
        bookingDates = null;
    }
}

// Puts stored dates back. BookingTab may call it before activeCalender has attached the pickers
// to its inputs; then the dates wait for activeCalender.
function setCalenderValue(checkin, checkout) {
    var from = String(checkin).substring(0, 10);
    var to = String(checkout).substring(0, 10);
    var attached = bookingPickers.filter(function (picker) { return picker.options.element.isConnected; });
    if (attached.length === 0) {
        bookingDates = [from, to];
    }
    attached.forEach(function (picker) { picker.setDateRange(from, to); });
}

// Reads the header pair of dates and calls back GetBookingDate; returns once the call back has
// finished, so that BookingTab validates the dates it was given.
function GetBookingDateFromTab(dotNetRef) {
    return dotNetRef.invokeMethodAsync('GetBookingDate', document.getElementById('textRangeFrom-1').value, document.getElementById('textRangeTo-1').value);
}

// The same for the scroll bar pair of dates.
function GetBookingDateFromStripe(dotNetRef) {
    return dotNetRef.invokeMethodAsync('GetBookingDate', document.getElementById('textRangeFrom').value, document.getElementById('textRangeTo').value);
}

// Calls back GetMemberCount with the counts of the guests panel, as strings.
function GetMemberCountFromTab(dotNetRef) {
    return dotNetRef.invokeMethodAsync('GetMemberCount', String(members.rooms), String(members.adults), String(members.childs));
}

// Puts stored guest counts back.
function setMemberData(rooms, adults, childs) {
    members = { rooms: rooms, adults: adults, childs: childs };
    showMembers();
}

// Opens the guests panel below the Guests input that was clicked (the header's when an icon was
// clicked): a minus and a plus for the rooms, adults and children, and Done to close it.
function openHunterPopup() {
    var popup = document.getElementById('hunterPopup');
    if (!popup) {
        popup = document.createElement('div');
        popup.id = 'hunterPopup';
        popup.className = 'card p-3 text-dark text-left';
        popup.style.cssText = 'position:absolute; top:100%; left:0; z-index:1050; min-width:16rem;';
        popup.innerHTML = memberRow('rooms', 'Rooms') + memberRow('adults', 'Adults') + memberRow('childs', 'Children')
            + '<button type="button" class="btn btn-sm btn-primary" data-done>Done</button>';
        popup.addEventListener('click', function (e) {
            var button = e.target.closest('button');
            if (!button) return;
            if (button.hasAttribute('data-done')) {
                popup.style.display = 'none';
                return;
            }
            var key = button.getAttribute('data-member');
            var lowest = key === 'childs' ? 0 : 1;
            members[key] = Math.max(lowest, members[key] + Number(button.getAttribute('data-step')));
            showMembers();
        });
    }
    var input = document.activeElement;
    if (!input || !input.matches('input.popupReturn')) {
        input = document.getElementById('popupReturn');
    }
    input.parentNode.appendChild(popup);
    popup.style.display = 'block';
    showMembers();
}

function memberRow(key, label) {
    return '<div class="d-flex align-items-center justify-content-between mb-2">' + label
        + '<span><button type="button" class="btn btn-sm btn-outline-secondary" data-member="' + key + '" data-step="-1">-</button>'
        + ' <span class="d-inline-block text-center" style="width:2rem" data-count="' + key + '"></span> '
        + '<button type="button" class="btn btn-sm btn-outline-secondary" data-member="' + key + '" data-step="1">+</button></span></div>';
}

// Shows the counts in the panel and their summary in the Guests inputs.
function showMembers() {
    document.querySelectorAll('#hunterPopup [data-count]').forEach(function (count) {
        count.textContent = members[count.getAttribute('data-count')];
    });
    var summary = members.rooms + (members.rooms == 1 ? ' Room, ' : ' Rooms, ')
        + members.adults + (members.adults == 1 ? ' Adult, ' : ' Adults, ')
        + members.childs + (members.childs == 1 ? ' Child' : ' Children');
    document.querySelectorAll('input.popupReturn').forEach(function (input) { input.value = summary; });
}

// Focuses the element; for a date input of the stay search this opens its picker.
function AutoFocus(elementId) {
    var element = document.getElementById(elementId);
    element.focus();
    bookingPickers.forEach(function (picker) {
        if (picker.options.element === element || picker.options.elementEnd === element) {
            picker.show(element);
        }
    });
}

// ---- Public pages ----

// Scrolls the element with this id into view (the room list of /reservation after a search).
function scrollToDiv(id) {
    document.getElementById(id).scrollIntoView({ behavior: 'smooth' });
}

// The carousels of the home page (facilities, testimonials) and of /meetings (events).
function ActiveDataSlider() {
    $('#dataslider').owlCarousel({ margin: 10, nav: true, navText: navArrows(), responsive: { 0: { items: 2 }, 768: { items: 4 }, 1200: { items: 6 } } });
}

function ActiveTestimonial() {
    $('#testimonial-slide').owlCarousel({ margin: 20, autoplay: true, responsive: { 0: { items: 1 }, 992: { items: 2 } } });
}

function ActiveEventSlider() {
    $('#event-slide').owlCarousel({ margin: 20, nav: true, navText: navArrows(), responsive: { 0: { items: 1 }, 768: { items: 2 }, 1200: { items: 3 } } });
}

function navArrows() {
    return ['<i class="fa fa-angle-left"></i>', '<i class="fa fa-angle-right"></i>'];
}

// The filter buttons of /gallery: a button shows only the items (.filter) whose classes hold its
// data-filter value, "all" shows every item. GalleryWeb calls this after every render, so binding
// again replaces the earlier binding.
function GalleryFilter() {
    $('.filter-button').off('click.gallery').on('click.gallery', function () {
        var value = $(this).attr('data-filter');
        var classes = value.split(/\s+/);
        $('.filter').each(function () {
            var item = this;
            $(item).toggle(value === 'all' || classes.every(function (name) { return item.classList.contains(name); }));
        });
    });
}

// The floating share button of WebLayout: swaps its icons and opens or closes the social links.
function toggleBtn() {
    var links = document.querySelector('.btns');
    links.classList.toggle('open');
    var open = links.classList.contains('open');
    document.getElementById('add').style.display = open ? 'none' : '';
    document.getElementById('remove').style.display = open ? '' : 'none';
}

// The "Go to top" button of WebLayout.
function topFunction() {
    window.scrollTo({ top: 0, behavior: 'smooth' });
}

// ---- Back office (Shared/PageLayout.razor.cs) ----

// What the frame needs once rendered: the sidebar toggler of the mobile header opens and closes
// the side menu.
function ready() {
    $(document).off('click.sidenav').on('click.sidenav', '.sidenav-toggler', function () {
        $('html').toggleClass('nav_open');
        $(this).toggleClass('toggled');
    });
}

// Applies the direction that blazorDirection keeps (index.html) to the page. It is not async.
function setDirection() {
    var dir = blazorDirection.get() || 'ltr';
    document.documentElement.setAttribute('dir', dir);
    document.body.setAttribute('dir', dir);
}

// Makes the CKEditor component's textarea a CKEditor and hands each change to the component
// (Galvelin.Component/CKEditor.cs). An editor left from an earlier textarea of the same id is
// removed first.
function ActiveCKEditor(id, dotNetRef) {
    if (CKEDITOR.instances[id]) {
        CKEDITOR.instances[id].destroy(true);
    }
    // The version check would ask a server on the internet about newer versions.
    var editor = CKEDITOR.replace(id, { versionCheck: false });
    editor.on('change', function () {
        dotNetRef.invokeMethodAsync('EditorChanged', editor.getData());
    });
}

// ---- Messages (Galvelin.Component/Helpers/JSRuntimeExtensions.cs) ----
// The messages are HTML (callers pass </br>). Each returns once the dialog is closed.

function SuccessMessage(message, title) {
    return Swal.fire({ icon: 'success', title: title, html: message });
}

function ErrorMessage(message, title) {
    return Swal.fire({ icon: 'error', title: title, html: message });
}

function ShowMessage(message, title) {
    return Swal.fire({ icon: 'info', title: title, html: message });
}

// Resolves true when the user confirms, false otherwise.
function Confirm(title, message) {
    return Swal.fire({ icon: 'question', title: title, html: message, showCancelButton: true })
        .then(function (result) { return result.isConfirmed; });
}
