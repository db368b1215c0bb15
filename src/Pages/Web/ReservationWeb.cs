/*
 * Renders the room search results page for a booking flow and lets the user choose a room variant
 * for checkout. On start, the search criteria saved in browser local storage under "SearchData"
 * are posted to "booking/search-rooms", and the returned ReservationModel is stored in Model.
 * BuildRenderTree then draws that model twice, first as a desktop table with one row per room type
 * and nested rows per variant, then as a flat list of mobile cards with one card per variant. The
 * BookingTab child calls SearchData again through its OnSearch callback. Choosing a variant writes
 * a CartModel to local storage under "cart" and navigates to the confirmation page.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.Component.Services;
using Galvelin.Shared.Enum;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;

namespace Galvelin.Client.Pages.Web
{
    /// <summary>
    /// Two routes reach this component. On the bare route the RoomId parameter keeps its default of
    /// 0. On the second route the int constraint fills RoomId from the URL segment, and a
    /// non-numeric segment does not match this route.
    /// </summary>
    [Route("/reservation")]
    [Route("/reservation/{RoomId:int}")]
    public class ReservationWeb : ComponentBase
    {
        /// <summary>
        /// Starts as a new empty model so that BuildRenderTree has an instance to read. Rendering
        /// can run before the search response arrives, because Blazor renders at the first await of
        /// initialization. SearchData replaces this object with the server's response.
        /// </summary>
        public ReservationModel Model = new ReservationModel();
        /// <summary>
        /// Holds the search criteria last read from local storage. SearchData assigns it directly
        /// from storage, so it becomes null when the "SearchData" key holds nothing. The mobile
        /// header therefore reads its dates through the null-conditional operator.
        /// </summary>
        private SearchRoomPostModel PM = new SearchRoomPostModel();

        /// <summary>
        /// Browser local storage shared with other pages. This component reads the "SearchData" key
        /// and writes the "cart" key.
        /// </summary>
        [Inject] private ILocalStorageService _localStorage { get; set; }

        /// <summary>
        /// Route-bound room filter. SearchData copies it into the post model, so each search sends
        /// it as RoomID, for example 7 for /reservation/7 or 0 for /reservation.
        /// </summary>
        [Parameter]
        public int RoomId { get; set; }

        [Inject] private IJSRuntime JS { get; set; }

        [Inject] private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        /// <summary>
        /// Sends the search request. The first type argument is the response type and the second is
        /// the posted body's type.
        /// </summary>
        [Inject] private IRestService RestService { get; set; }

        public string promocode;

        #region Initial method

        /// <summary>
        /// Blazor calls this once when the component is first initialized. SearchData is awaited
        /// here, so the first results show up in the render that follows initialization.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Reads the stored criteria. A missing key leaves data null, and PM then keeps its
            // initial instance at this step.
            var data = await _localStorage.GetItemAsync<SearchRoomPostModel>("SearchData");
            if (data != null)
            {
                PM = data;
            }
            // Runs the actual search. SearchData reads storage again on its own rather than
            // relying on the PM set above.
            await SearchData();
        }

        /// <summary>
        /// Shared by initialization and the BookingTab OnSearch callback. Each call re-reads the
        /// stored criteria, stamps in the route's RoomId, posts them, and replaces Model with the
        /// response. When storage holds nothing it does no request and no scroll, and Model keeps
        /// whatever it held before.
        /// </summary>
        private async Task SearchData()
        {
            // Reading storage on every call picks up any criteria BookingTab has saved before it
            // raises OnSearch, so a new search uses the latest values.
            PM = await _localStorage.GetItemAsync<SearchRoomPostModel>("SearchData");
            if (PM != null)
            {
                // Overwrites any RoomID that came from storage with the one from the current URL.
                // This applies only to the object sent, not to what is stored.
                PM.RoomID = RoomId;
                // The response fully replaces Model, so the lists rendered afterwards show only
                // this search's rooms.
                Model = await RestService.PostAsync<ReservationModel, SearchRoomPostModel>("booking/search-rooms",
                    PM, true);

                // Calls a global JavaScript function named scrollToDiv with the id of the empty
                // anchor div that BuildRenderTree places between the banner and the desktop list.
                // The call runs only after a search request has completed.
                await JS.InvokeVoidAsync("scrollToDiv", "divResult");
            }
        }

        /// <summary>
        /// Turns the clicked variant into a cart entry and moves the user to the confirmation page.
        /// Both Select Room buttons, desktop and mobile, call this with the variant captured in
        /// their loop iteration.
        /// </summary>
        private async Task AddToCart(RoomDetailsModel room)
        {
            // Only three values are carried into the cart: the price row id, the variant's room
            // count as Carted, and its night count. For example, a variant with Rooms 2 and Days 3
            // stores Carted 2 and Days 3.
            var cart = new CartModel()
            {
                RoomPriceID = room.RoomPriceID,
                Carted = room.Rooms,
                Days = room.Days
            };
           // Writing the "cart" key replaces any cart saved earlier, so the cart only ever holds
           // the last selected variant.
           await _localStorage.SetItemAsync("cart", cart);
           // Navigation runs only after the storage write has been awaited, so the confirmation
           // page can read the new cart. The relative path is resolved against the app's base URI.
           Nav.NavigateTo("confirm-booking");
        }
        #endregion

        #region Layout

        /// <summary>
        /// Raw markup for one person icon. The room lists repeat it once per adult to show
        /// occupancy.
        /// </summary>
        private const string PersonIcon = "<i><img src=\"/assets-web/images/rooms/icon/ppl.png\" class=\" uni-icon\"></i>";

        /// <summary>
        /// Builds the markup by hand with RenderTreeBuilder. Every call carries a literal sequence
        /// number that Blazor's diffing uses to match calls between renders. The numbers must stay
        /// fixed per call site and keep increasing in source order. Calls inside loops reuse the
        /// same number on each pass. Every OpenElement and OpenComponent must be matched by a Close
        /// in the same nesting order, or the tree is malformed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Banner and search tab
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container my-4 w-100");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row justify-content-center");
            // Inserted as raw HTML. The h1 with id show_date and the paragraph after it are left
            // empty by this component.
            builder.AddMarkupContent(4, "<div class=\"col-lg-8 col-sm-12 header-banner-reservation text-center font-header py-5\"><h4 class=\"white-font background-header mt-md-5 pt-md-5 mt-3\"> Available Rooms</h4>\r\n                <h1 class=\"white-font background-hotelName\" id=\"show_date\"></h1>\r\n\r\n                <p class=\"white-font background-para\"></p></div>\r\n            ");
            // Embeds the search form. Its OnSearch callback is bound with this component as
            // receiver, so when SearchData finishes, this component re-renders with the new Model.
            builder.OpenComponent<BookingTab>(5);
            builder.AddAttribute(6, "OnSearch", EventCallback.Factory.Create(this, SearchData));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            // Empty anchor div whose id is the target of the scrollToDiv call in SearchData.
            builder.AddMarkupContent(7, "\r\n\r\n    <div id=\"divResult\"></div>\r\n\r\n    ");

            // Desktop list
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "container reservation-section w-100 ");
            builder.AddMarkupContent(10, "<div class=\"row reservation-heading mt-5\"><div class=\"col-md-3\">Room Type</div>\r\n            <div class=\"col-md-3\">Room Options</div>\r\n            <div class=\"col-md-3\">Inclusions</div>\r\n            <div class=\"col-md-3\">Price</div></div>");
            // Desktop table with one row per room type. Each row has a left column describing the
            // room and a right column holding a nested row per variant of that room.
            foreach (RoomHeaderModel room in Model.Rooms)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "row reservation-list-data");

                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "col-md-3 room-type");
                builder.OpenElement(15, "h3");
                // AddContent writes values as text, so markup inside a room name shows up
                // literally. The AddMarkupContent calls insert their strings as raw HTML.
                builder.AddContent(16, room.RoomName);
                builder.CloseElement();
                builder.AddMarkupContent(17, "\r\n                    ");
                builder.OpenElement(18, "img");
                builder.AddAttribute(19, "class", "room-img");
                builder.AddAttribute(20, "alt", "Bootstrap Image Preview");
                // The room image path comes straight from the response's FileName.
                builder.AddAttribute(21, "src", room.FileName);
                builder.CloseElement();
                builder.AddMarkupContent(22, "\r\n                    ");
                builder.OpenElement(23, "h5");
                builder.AddAttribute(24, "class", "bed-type");
                // Static icon followed by the literal "1 ", then the bed type name and " Bed". The
                // bed count shown is always 1 whatever the data holds.
                builder.AddMarkupContent(25, "<i class=\"pr-2\"><img src=\"/assets-web/images/rooms/icon/king-bed.png\" class=\" uni-icon\"></i>1 ");
                builder.AddContent(26, room.BedTypeName);
                builder.AddMarkupContent(27, " Bed\r\n                    ");
                builder.CloseElement();
                builder.AddMarkupContent(28, "\r\n                    ");
                builder.OpenElement(29, "h5");
                builder.AddAttribute(30, "class", "room-sleeps");
                // One icon per adult, followed by the number. For example, Adults 2 draws two
                // person icons and then "2 Adults". With Adults 0 or less, no icons are drawn and
                // the number is still shown.
                for (int i = 0; i < room.Adults; i++)
                {
                    builder.AddMarkupContent(31, PersonIcon);
                }
                builder.AddContent(32, room.Adults);
                builder.AddMarkupContent(33, " Adults\r\n                    ");
                builder.CloseElement();
                builder.AddMarkupContent(34, "\r\n\r\n                    ");
                builder.OpenElement(35, "ul");
                builder.AddAttribute(36, "class", "list-unstyled room-fec ");
                // One list item per facility, each showing its icon image and name.
                foreach (RoomFacilityModel facility in room.Factilities)
                {
                    builder.OpenElement(37, "li");
                    builder.AddAttribute(38, "class", "list-item list-inline-item ");
                    builder.OpenElement(39, "i");
                    builder.AddAttribute(40, "class", "pr-2");
                    builder.OpenElement(41, "img");
                    // The icon path is read as FileName through the ImageFile type of the facility
                    // object.
                    builder.AddAttribute(42, "src", ((ImageFile)facility).FileName);
                    builder.AddAttribute(43, "class", " uni-icon");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddContent(44, " ");
                    builder.AddContent(45, facility.FacilityName);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(46, "\r\n                    ");
                // The View More details link opens the single static gallery dialog rendered at
                // the end of the page through Bootstrap's modal data attributes. Every room
                // therefore opens the same dialog content.
                builder.AddMarkupContent(47, "<p><i><img src=\"/assets-web/images/rooms/icon/room-fec/info.png\" class=\" uni-icon\"></i> <a class=\"btn\" href=\"#\" data-toggle=\"modal\" data-target=\".bd-example-modal-lg\">\r\n                            View More\r\n                            details\r\n                        </a></p>\r\n                    ");
                builder.OpenElement(48, "div");
                builder.AddAttribute(49, "class", "signup-link-section my-5");
                builder.OpenElement(50, "button");
                builder.AddAttribute(51, "type", "button");
                builder.AddAttribute(52, "class", "btn btn-sign-in-link p-0");
                // The Sign In button navigates to "login". It is rendered once per room type,
                // inside that room's left column.
                builder.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("login")));
                builder.AddMarkupContent(54, "\r\n                            Sign In\r\n                        ");
                builder.CloseElement();
                builder.AddContent(55, " ");
                builder.AddMarkupContent(56, "<span class=\"signup-link\">For Special Offers </span>");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(57, "\r\n\r\n                ");

                builder.OpenElement(58, "div");
                builder.AddAttribute(59, "class", "col-md-9  room-type-list p-0");
                // Right column of the desktop row, with one nested row per variant. Each variant
                // gets options, inclusions and price sub-columns.
                foreach (RoomDetailsModel roomVariant in room.RoomDetails)
                {
                    builder.OpenElement(60, "div");
                    builder.AddAttribute(61, "class", "row p-0");

                    builder.OpenElement(62, "div");
                    builder.AddAttribute(63, "class", "col-md-4  room-options");
                    builder.OpenElement(64, "h3");
                    // The heading joins the room name with the variant's meal type, for example a
                    // room name followed by " with " and the meal type.
                    builder.AddContent(65, room.RoomName);
                    builder.AddContent(66, " with ");
                    builder.AddContent(67, roomVariant.MealType);
                    builder.CloseElement();
                    builder.AddMarkupContent(68, "\r\n                                ");
                    builder.OpenElement(69, "p");
                    // The icon count follows the room type's Adults, not the variant's. The
                    // variant's own Adults and Children are shown separately in the price column.
                    for (int i = 0; i < room.Adults; i++)
                    {
                        builder.AddMarkupContent(70, PersonIcon);
                    }
                    builder.AddMarkupContent(71, "                                    Sleeps\r\n                                ");
                    builder.CloseElement();
                    builder.AddMarkupContent(72, "\r\n                                ");
                    // The cancellation and prepayment lines are static text and appear the same
                    // for every variant.
                    builder.AddMarkupContent(73, "<p><i><img src=\"/assets-web/images/rooms/icon/check.png\" class=\" uni-icon\"></i> Costs 1st night to cancel\r\n                                </p>\r\n                                ");
                    builder.AddMarkupContent(74, "<p><i><img src=\"/assets-web/images/rooms/icon/check.png\" class=\" uni-icon\"></i> <span class=\"red-font\">\r\n                                        NO PREPAYMENT NEEDED\r\n                                    </span> –\r\n                                </p>\r\n                                ");
                    builder.AddMarkupContent(75, "<p class=\"ml-4\">pay at the property</p>");
                    builder.CloseElement();
                    builder.AddMarkupContent(76, "\r\n                            ");

                    builder.OpenElement(77, "div");
                    builder.AddAttribute(78, "class", "col-md-4 room-inclusions");
                    builder.OpenElement(79, "p");
                    // Picks the inclusion icons from the variant's numeric MealID cast to
                    // MealTypes. Breakfast shows one item, HalfBoard shows breakfast plus lunch
                    // "Or" dinner, and FullBoard shows all three. Any other value matches no case
                    // and leaves the paragraph empty.
                    switch ((MealTypes)roomVariant.MealID)
                    {
                        case MealTypes.Breakfast:
                            builder.AddMarkupContent(80, "<i><img src=\"/assets-web/images/rooms/icon/cup.png\" class=\" uni-icon\"></i>");
                            builder.AddMarkupContent(81, "<span style=\"margin-left:4px\">Breakfast</span>");
                            break;
                        case MealTypes.HalfBoard:
                            builder.AddMarkupContent(82, "<i><img src=\"/assets-web/images/rooms/icon/cup.png\" class=\" uni-icon\"></i>");
                            builder.AddMarkupContent(83, "<span style=\"margin-left:4px\">Breakfast</span><br>\r\n                                            ");
                            builder.AddMarkupContent(84, "<i><img src=\"/assets-web/images/rooms/icon/lunch.png\" class=\" uni-icon\"></i>");
                            builder.AddMarkupContent(85, "<span style=\"margin-left:4px\">Lunch</span><br>\r\n                                            ");
                            builder.AddMarkupContent(86, "<span>Or</span>\r\n                                            ");
                            builder.AddMarkupContent(87, "<i><img src=\"/assets-web/images/rooms/icon/dinner.png\" class=\" uni-icon\"></i>");
                            builder.AddMarkupContent(88, "<span style=\"margin-left:4px\">Dinner</span>");
                            break;
                        case MealTypes.FullBoard:
                            builder.AddMarkupContent(89, "<i><img src=\"/assets-web/images/rooms/icon/cup.png\" class=\" uni-icon\"></i>");
                            builder.AddMarkupContent(90, "<span style=\"margin-left:4px\">Breakfast</span><br>\r\n                                            ");
                            builder.AddMarkupContent(91, "<i><img src=\"/assets-web/images/rooms/icon/lunch.png\" class=\" uni-icon\"></i>");
                            builder.AddMarkupContent(92, "<span style=\"margin-left:4px\">Lunch</span><br>\r\n                                            ");
                            builder.AddMarkupContent(93, "<i><img src=\"/assets-web/images/rooms/icon/dinner.png\" class=\" uni-icon\"></i>");
                            builder.AddMarkupContent(94, "<span style=\"margin-left:4px\">Dinner</span>");
                            break;
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(95, "\r\n                            ");

                    builder.OpenElement(96, "div");
                    builder.AddAttribute(97, "class", "col-md-4  room-price");
                    // The discount badge and the struck-out original price appear only when
                    // DiscountPercentage is above zero. For example, 15 renders a "15 % Off"
                    // button followed by "USD" and the variant's Price. With 0 or less, only the
                    // offer price appears.
                    if (roomVariant.DiscountPercentage > 0)
                    {
                        builder.OpenElement(98, "button");
                        builder.AddAttribute(99, "type", "button");
                        builder.AddAttribute(100, "class", "btn button-offer-room");
                        builder.AddContent(101, roomVariant.DiscountPercentage);
                        builder.AddMarkupContent(102, " % Off\r\n                                    ");
                        builder.CloseElement();
                        builder.AddMarkupContent(103, "\r\n                                    ");
                        builder.OpenElement(104, "p");
                        builder.AddAttribute(105, "class", "old-price room-price-text");
                        builder.AddMarkupContent(106, "\r\n                                        USD ");
                        builder.AddContent(107, roomVariant.Price);
                        builder.CloseElement();
                    }
                    builder.OpenElement(108, "p");
                    builder.AddAttribute(109, "class", "new-price");
                    // The offer price is shown for every variant, with or without a discount. In
                    // this desktop view it has no currency prefix.
                    builder.AddContent(110, roomVariant.OfferPrice);
                    builder.CloseElement();
                    builder.AddMarkupContent(111, "\r\n\r\n                                ");
                    builder.AddMarkupContent(112, "<p class=\"room-price-text\">\r\n                                    Excluding taxes and fees\r\n                                </p>\r\n\r\n                                ");
                    builder.OpenElement(113, "p");
                    builder.AddAttribute(114, "class", "room-price-text");
                    // Renders as "<Rooms> room /<Days> night". For example, Rooms 1 and Days 3
                    // gives "1 room /3 night".
                    builder.AddContent(115, roomVariant.Rooms);
                    builder.AddContent(116, " room /");
                    builder.AddContent(117, roomVariant.Days);
                    builder.AddMarkupContent(118, " night\r\n                                ");
                    builder.CloseElement();
                    builder.AddMarkupContent(119, "\r\n                                ");
                    builder.OpenElement(120, "p");
                    builder.AddAttribute(121, "class", "room-price-text");
                    builder.AddContent(122, roomVariant.Adults);
                    builder.AddContent(123, " adults and ");
                    builder.AddContent(124, roomVariant.Children);
                    builder.AddMarkupContent(125, " childs\r\n                                ");
                    builder.CloseElement();
                    builder.AddMarkupContent(126, "\r\n\r\n\r\n\r\n                                ");
                    builder.OpenElement(127, "button");
                    builder.AddAttribute(128, "type", "button");
                    builder.AddAttribute(129, "class", "btn btn-select-room");
                    // Each foreach iteration has its own roomVariant variable, so each lambda
                    // captures the variant of its own row. Clicking passes that exact variant to
                    // AddToCart.
                    builder.AddAttribute(130, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddToCart(roomVariant)));
                    builder.AddMarkupContent(131, "\r\n                                    Select Room\r\n                                ");
                    builder.CloseElement();
                    builder.AddMarkupContent(132, "\r\n                                ");
                    builder.OpenElement(133, "p");
                    builder.AddAttribute(134, "class", "rooms-left");
                    builder.AddMarkupContent(135, "\r\n                                    Only ");
                    // The availability count belongs to the room type, so every variant of the
                    // same room shows the same "Only N rooms left" figure.
                    builder.AddContent(136, room.Availability);
                    builder.AddMarkupContent(137, " rooms left on our site\r\n                                ");
                    builder.CloseElement();
                    builder.CloseElement();

                    // Closes the variant row. The next Close ends the right column, and the one
                    // after ends the room's outer row.
                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.CloseElement();
            }
            // Closes the desktop container opened before the loop over rooms.
            builder.CloseElement();
            builder.AddMarkupContent(138, "\r\n\r\n\r\n    ");

            // Mobile list
            builder.OpenElement(139, "section");
            builder.AddAttribute(140, "class", "reservation-mobile-view");
            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "class", "container-fluid p-0 ");
            builder.OpenElement(143, "div");
            builder.AddAttribute(144, "class", "row");
            // The mobile header shows the stored check-in and check-out dates in "MMM d" form, an
            // abbreviated month followed by the day. When PM is null, both interpolated parts
            // become empty and only the dash remains. This string is inserted as raw HTML.
            builder.AddMarkupContent(145, $"<div class=\"col-md-12\"><div class=\"room-list-header my-3 \"><h4> Rooms Available  <span> {PM?.CheckinDate:MMM d} - {PM?.CheckoutDate:MMM d}</span></h4></div></div>");
            // The mobile view flattens rooms and variants into one card per variant. For example,
            // a room type with three variants yields three cards, each repeating that room's image
            // and name.
            foreach (RoomHeaderModel room in Model.Rooms)
            {
                foreach (RoomDetailsModel roomVariant in room.RoomDetails)
                {
                    builder.OpenElement(146, "div");
                    builder.AddAttribute(147, "class", "col-md-12 available-room-list mb-5");
                    builder.OpenElement(148, "div");
                    builder.AddAttribute(149, "class", "card Available-room");
                    builder.OpenElement(150, "h5");
                    builder.AddAttribute(151, "class", "card-header Available-room-header");
                    builder.OpenElement(152, "img");
                    builder.AddAttribute(153, "src", room.FileName);
                    // Adding an attribute with a name and no value renders a bare alt attribute on
                    // the image.
                    builder.AddAttribute(154, "alt");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(155, "\r\n                                ");
                    builder.OpenElement(156, "div");
                    builder.AddAttribute(157, "class", "card-body Available-room-body");
                    builder.OpenElement(158, "div");
                    builder.AddAttribute(159, "class", "row");

                    builder.OpenElement(160, "div");
                    builder.AddAttribute(161, "class", "col-8 Available-room-body-left");
                    builder.OpenElement(162, "h4");
                    builder.AddContent(163, room.RoomName);
                    // The heading is the room name followed by " With " and the meal type joined
                    // as one string. A null meal type leaves just " With ".
                    builder.AddContent(164, " With " + roomVariant.MealType);
                    builder.CloseElement();
                    builder.AddMarkupContent(165, "\r\n                                            ");
                    builder.OpenElement(166, "p");
                    for (int i = 0; i < room.Adults; i++)
                    {
                        builder.AddMarkupContent(167, PersonIcon);
                    }
                    builder.AddMarkupContent(168, " Sleeps\r\n                                            ");
                    builder.CloseElement();
                    builder.AddMarkupContent(169, "\r\n\r\n                                            ");
                    builder.OpenElement(170, "div");
                    builder.AddAttribute(171, "class", "Available-room-inclusions");
                    builder.OpenElement(172, "p");
                    builder.AddMarkupContent(173, "<span>Inclusions </span>");
                    // Same MealID mapping as the desktop view. Here each icon carries Bootstrap
                    // popover data attributes holding the meal name. HalfBoard joins lunch and
                    // dinner with "or" and FullBoard with "&". Unmatched values leave only the
                    // "Inclusions" label.
                    switch ((MealTypes)roomVariant.MealID)
                    {
                        case MealTypes.Breakfast:
                            builder.AddMarkupContent(174, "<i data-container=\"body\" data-toggle=\"popover\" data-placement=\"top\" data-content=\"Breakfast\"><img src=\"/assets-web/images/rooms/icon/cup.png\" class=\"uni-icon\"></i>");
                            break;
                        case MealTypes.HalfBoard:
                            builder.AddMarkupContent(175, "<i data-container=\"body\" data-toggle=\"popover\" data-placement=\"top\" data-content=\"Breakfast\"><img src=\"/assets-web/images/rooms/icon/cup.png\" class=\"uni-icon\"></i>\r\n                                                            ");
                            builder.AddMarkupContent(176, "<i data-container=\"body\" data-toggle=\"popover\" data-placement=\"top\" data-content=\"Lunch\"><img src=\"/assets-web/images/rooms/icon/lunch.png\" class=\"uni-icon\"></i> or\r\n                                                            ");
                            builder.AddMarkupContent(177, "<i data-container=\"body\" data-toggle=\"popover\" data-placement=\"top\" data-content=\"Dinner\"><img src=\"/assets-web/images/rooms/icon/dinner.png\" class=\"uni-icon\"></i>");
                            break;
                        case MealTypes.FullBoard:
                            builder.AddMarkupContent(178, "<i data-container=\"body\" data-toggle=\"popover\" data-placement=\"top\" data-content=\"Breakfast\"><img src=\"/assets-web/images/rooms/icon/cup.png\" class=\"uni-icon\"></i>\r\n                                                            ");
                            builder.AddMarkupContent(179, "<i data-container=\"body\" data-toggle=\"popover\" data-placement=\"top\" data-content=\"Lunch\"><img src=\"/assets-web/images/rooms/icon/lunch.png\" class=\"uni-icon\"></i> &\r\n                                                            ");
                            builder.AddMarkupContent(180, "<i data-container=\"body\" data-toggle=\"popover\" data-placement=\"top\" data-content=\"Dinner\"><img src=\"/assets-web/images/rooms/icon/dinner.png\" class=\"uni-icon\"></i>");
                            break;
                    }
                    builder.CloseElement();
                    builder.AddMarkupContent(181, "\r\n\r\n                                                ");
                    builder.AddMarkupContent(182, "<p><a class=\"btn\" href=\"#\" data-toggle=\"modal\" data-target=\".bd-example-modal-lg\"> View More details</a> <i><img src=\"/assets-web/images/rooms/icon/room-fec/info.png\" class=\" uni-icon\"></i></p>");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(183, "\r\n                                        ");

                    builder.OpenElement(184, "div");
                    builder.AddAttribute(185, "class", "col-4 Available-room-body-right");
                    // Same discount rule as the desktop column. The old price appears only for a
                    // positive DiscountPercentage, and here there is no badge.
                    if (roomVariant.DiscountPercentage > 0)
                    {
                        builder.OpenElement(186, "p");
                        builder.AddAttribute(187, "class", "old-price-mob");
                        builder.AddMarkupContent(188, "\r\n                                                    USD ");
                        builder.AddContent(189, roomVariant.Price);
                        builder.CloseElement();
                    }
                    builder.OpenElement(190, "p");
                    builder.AddAttribute(191, "class", "new-price-mob");
                    builder.AddMarkupContent(192, "\r\n                                                USD ");
                    // In the mobile card the offer price is prefixed with "USD".
                    builder.AddContent(193, roomVariant.OfferPrice);
                    builder.CloseElement();
                    builder.AddMarkupContent(194, "\r\n                                            ");
                    builder.AddMarkupContent(195, "<p class=\"tax-mob\">\r\n                                                Excluding taxes and fees\r\n                                            </p>\r\n\r\n                                            ");
                    builder.OpenElement(196, "p");
                    builder.AddAttribute(197, "class", "per-mob");
                    builder.AddContent(198, roomVariant.Rooms);
                    builder.AddContent(199, " room /");
                    builder.AddContent(200, roomVariant.Days);
                    builder.AddMarkupContent(201, " night\r\n                                            ");
                    builder.CloseElement();
                    builder.AddMarkupContent(202, "\r\n                                            ");
                    builder.OpenElement(203, "p");
                    builder.AddAttribute(204, "class", "per-mob");
                    builder.AddContent(205, roomVariant.Adults);
                    builder.AddContent(206, " adults and ");
                    builder.AddContent(207, roomVariant.Children);
                    builder.AddMarkupContent(208, " childs\r\n                                            ");
                    builder.CloseElement();
                    builder.AddMarkupContent(209, "\r\n\r\n\r\n                                            ");
                    builder.OpenElement(210, "button");
                    builder.AddAttribute(211, "type", "button");
                    builder.AddAttribute(212, "class", "btn btn-select-room-mob mt-2 p-0");
                    // Same capture rule as the desktop button. Both buttons for a given variant
                    // store the same cart entry.
                    builder.AddAttribute(213, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddToCart(roomVariant)));
                    builder.AddMarkupContent(214, "\r\n                                                Select Room\r\n                                            ");
                    builder.CloseElement();
                    builder.AddMarkupContent(215, "\r\n                                            ");
                    builder.OpenElement(216, "p");
                    builder.AddAttribute(217, "class", "rooms-left-mob mt-2");
                    builder.AddMarkupContent(218, "\r\n                                                Only ");
                    // Again the room type's Availability, shared by all of its variant cards.
                    builder.AddContent(219, room.Availability);
                    builder.AddMarkupContent(220, " rooms left\r\n                                            ");
                    builder.CloseElement();
                    builder.CloseElement();

                    // These four Closes end, in order, the right column, the body row, the card
                    // body, and the card. The next Close, outside this run, ends the outer list
                    // item div.
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            // Closes the mobile row, the fluid container and the section, in that order. After
            // this comes the static gallery dialog that both lists' View More details links open.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(221, "\r\n\r\n\r\n\r\n    ");

            // Room gallery dialog
            builder.AddMarkupContent(222, "<div class=\"modal fade bd-example-modal-lg\" style=\"max-width: 100%;\" tabindex=\"-1\" role=\"dialog\" aria-labelledby=\"myLargeModalLabel\" aria-hidden=\"true\"><div class=\"modal-dialog modal-lg \"><div class=\"modal-content p-0\"><div class=\"modal-header room-modal-header\"><h5 class=\"modal-title \" id=\"exampleModalLabel\">Gallery</h5>\r\n                    <button type=\"button\" class=\"close\" data-dismiss=\"modal\" aria-label=\"Close\"><span aria-hidden=\"true\">&times;</span></button></div>\r\n                <div class=\"modal-body p-0 m-0\"><div class=\"owl-carousel owl-theme \" id=\"rooms-gallery\"><div class=\"item\" data-hash=\"zero\"><img class=\"room-slider\" src=\"/assets-web/images/rooms/std-room/bedroom.jpg\" alt></div>\r\n                        <div class=\"item\" data-hash=\"one\"><img class=\"room-slider\" src=\"/assets-web/images/rooms/std-room/bathroom.jpg\" alt></div>\r\n                        <div class=\"item\" data-hash=\"two\"><img class=\"room-slider\" src=\"/assets-web/images/rooms/std-room/sitting.jpg\" alt></div>\r\n                        <div class=\"item\" data-hash=\"three\"><img class=\"room-slider\" src=\"/assets-web/images/rooms/std-room/washroom-1.jpg\" alt></div>\r\n                        <div class=\"item\" data-hash=\"four\"><img class=\"room-slider\" src=\"/assets-web/images/rooms/std-room/dining.jpg\" alt></div></div>\r\n                    <div class=\"text-body p-3\"><h3>Standard Room</h3>\r\n                        <p>\r\n                            Lorem ipsum dolor sit amet, consectetur adipiscing elit ut aliquam, purus sit amet luctus\r\n                            venenatis, lectus magna fringilla urna, porttitor rhoncus dolor purus non enim praesent\r\n                            elementum facilisis leo, vel fringilla est ullamcorper eget nulla facilisi etiam dignissim\r\n                            diam quis enim lobortis scelerisque fermentum dui faucibus in ornare quam viverra\r\n                        </p>\r\n\r\n\r\n                        <h4>Room features</h4>\r\n\r\n                        <div class=\"list-facilities row\"><div class=\"col-4\"><ul class=\"fa-ul m-0\"><li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span> Hot tub </li>\r\n                                    <li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>Toilet</li>\r\n                                    <li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>Bathtub</li>\r\n                                    <li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>shower</li>\r\n                                    <li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>Towels</li>\r\n                                    <li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>Linens</li></ul></div>\r\n                            <div class=\"col-4\"><ul class=\"fa-ul m-0\"><li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>Satellite channels</li>\r\n                                    <li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>Carpeted </li>\r\n                                    <li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>Clothes rack</li>\r\n                                    <li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>Toilet paper</li>\r\n                                    <li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>Desk </li>\r\n                                    <li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>Sitting area</li></ul></div>\r\n                            <div class=\"col-4\"><ul class=\"fa-ul m-0\"><li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>TV </li>\r\n                                    <li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>Telephone</li>\r\n                                    <li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>Ironing facilities</li>\r\n                                    <li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>Hand sanitize</li>\r\n                                    <li><span class=\"fa-li\"><i class=\"fas fa-check-square\"></i></span>Free Toiletries</li></ul></div></div></div></div>\r\n                <div class=\"modal-footer\"><a href=\"#\" class=\"btn red-btn order-now\">Book Now </a></div></div></div></div>");
        }
        #endregion
    }
}
