/*
 * Renders and runs the booking confirmation page. It loads the saved search and cart from browser
 * local storage, fetches the carted room's prices from the server, applies any promocode, and then
 * lets the guest enter names, contact details and a payment choice before it posts the booking.
 * OnInitializedAsync fills BookingDetails and TotalDays, and BuildRenderTree reads both on every
 * render to show per-night prices multiplied by the night count. GetPromotionDetails rewrites the
 * room's discount, tax and gross amounts in place, so it has to run after the room details are
 * fetched. SaveAsync and ResentOTP share the NeedOTP flag, which adds the OTP field to the form
 * once the server asks for a code.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components.Web;
using Galvelin.Client.Shared;
using Galvelin.Component.Helpers;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Forms;
namespace Galvelin.Client.Pages.Web
{ 
    /// <summary>
    /// The page answers at /confirm-booking and is drawn inside WebLayout. All of its markup is
    /// built by hand in BuildRenderTree.
    /// </summary>
    [Layout(typeof(WebLayout))]
    [Route("/confirm-booking")]
    public class ConfirmBooking  : ComponentBase
    {
        /// <summary>
        /// The single model for the whole form: EditForm binds to it and SaveAsync posts it whole.
        /// The nested initializer sets IsCOD on the Booking object the model already holds and does
        /// not create a new one, so Pay At Hotel starts selected.
        /// </summary>
        BookingPaymentScreenModel BookingDetails = new BookingPaymentScreenModel { Booking = { IsCOD = true } };

        /// <summary>
        /// Result of the last promocode lookup. An empty model has a percentage of 0, which makes
        /// every discount computed from it 0.
        /// </summary>
        PromocodeDiscountModel promotionDetails = new PromocodeDiscountModel();

        /// <summary>
        /// Nights between check-in and check-out, set once in OnInitializedAsync. Every amount on
        /// the page is a per-night value multiplied by this, so a 0 here shows every total as 0.
        /// </summary>
        int TotalDays = 0;
        /// <summary>
        /// Set when the server asks for an OTP or a new code is sent. While it is true, the
        /// signed-out contact section also shows the OTP input and the resend button. Nothing here
        /// sets it back to false.
        /// </summary>
        bool NeedOTP = false;


        /// <summary>
        /// Read in SaveAsync to decide whether email and mobile are required.
        /// </summary>
        [Inject] private AuthenticationStateProvider Auth { get; set; }

        /// <summary>
        /// Browser local storage that holds the SearchData and cart entries. This page reads them
        /// at start and removes both after a booking is saved.
        /// </summary>
        [Inject] private ILocalStorageService _localstorage { get; set; }
        /// <summary>
        /// The ErrorMessage, ShowMessage and AutoFocus calls go through this runtime.
        /// </summary>
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<Resource> Localizer { get; set; }
        /// <summary>
        /// Used by the sign-in button and for the move to the booking summary page after a save.
        /// </summary>
        [Inject] private NavigationManager Nav { get; set; }


        /// <summary>
        /// Server calls for the cart item details, the promocode lookup, the OTP resend and the
        /// save.
        /// </summary>
        [Inject] private IRestService RestService { get; set; }


        /// <summary>
        /// Sequence numbers are fixed for each source position so the renderer can diff one render
        /// against the next. The numbers inside the guest loop repeat for each guest row. Each
        /// element opened here has to be closed by a matching CloseElement before its parent
        /// closes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Opens a div and sets its class, using up two sequence numbers, which is why the
            // calls step by 2. The caller closes the div later with CloseElement.
            void Div(RenderTreeBuilder b, int sequence, string cssClass)
            {
                b.OpenElement(sequence, "div");
                b.AddAttribute(sequence + 1, "class", cssClass);
            }

            // Two-way binding for a string on the element that is open. FormatValue writes the
            // current value. CreateBinder builds an onchange handler that passes the new text to
            // setter and re-renders. SetUpdatesAttributeName tells the renderer that the event
            // changes value, so typed text is not overwritten. It uses two sequence numbers, and a
            // null culture falls back to the current culture.
            void Bind(RenderTreeBuilder b, int sequence, string value, Action<string> setter, CultureInfo culture)
            {
                b.AddAttribute(sequence, "value", BindConverter.FormatValue(value, culture));
                b.AddAttribute(sequence + 1, "onchange", EventCallback.Factory.CreateBinder(this, setter, value, culture));
                b.SetUpdatesAttributeName("value");
            }

            // With BookingDetails as its model, EditForm supplies the EditContext that
            // DataAnnotationsValidator and ValidationSummary use. The PROCEED button is type
            // button, so saving runs through SaveAsync and not through a form submit.
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", BookingDetails);
            builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => content =>
            {
                Div(content, 3, "container mb-5 w-100 ");
                Div(content, 5, "row p-0");
                Div(content, 7, "col-md-12 pr-0 pl-0");
                Div(content, 9, "row p-0");
                Div(content, 11, "col-lg-8 pt-5 pr-0 pl-0");

                // stay details
                Div(content, 13, "row booking-report ");
                Div(content, 15, "check-in-info ");
                Div(content, 17, "card-body check-in-info-body");
                Div(content, 19, "card-text");
                content.OpenElement(21, "ul");

                // The check-in and check-out times are fixed text. Only the dates come from the
                // booking.
                content.OpenElement(22, "li");
                content.AddMarkupContent(23, "<p> Check-In </p>");
                // A date that is not set leaves its line blank and does not throw. The night count
                // computed at startup is 0 without both dates.
                if (BookingDetails.Booking.CheckIn.HasValue)
                {
                    content.OpenElement(24, "p");
                    content.AddContent(25, BookingDetails.Booking.CheckIn.Value.ToString("ddd, dd MMM yyyy"));
                    content.CloseElement();
                }
                content.AddMarkupContent(26, "<p> 12 PM </p>");
                content.CloseElement();

                content.OpenElement(28, "li");
                content.AddMarkupContent(29, "<p> Check-Out </p>");
                if (BookingDetails.Booking.CheckOut.HasValue)
                {
                    content.OpenElement(30, "p");
                    content.AddContent(31, BookingDetails.Booking.CheckOut.Value.ToString("ddd, dd MMM yyyy"));
                    content.CloseElement();
                }
                content.AddMarkupContent(32, "<p> 11 AM </p>");
                content.CloseElement();

                // The guest and room counts come from the cart item fetched at start, not from the
                // search. The night count shown is TotalDays.
                content.OpenElement(34, "li");
                content.AddMarkupContent(35, "<p> Guests </p>");
                content.OpenElement(36, "p");
                content.AddContent(37, BookingDetails.BookedRoom.Adults);
                content.AddContent(38, " Guests | ");
                content.AddContent(39, BookingDetails.BookedRoom.Quantity);
                content.AddContent(40, " Room ");
                content.CloseElement();
                content.OpenElement(42, "p");
                content.AddContent(43, TotalDays);
                content.AddContent(44, " Night ");
                content.CloseElement();
                content.CloseElement();

                // These four closes end the ul and the card-text, card-body and check-in-info divs.
                // The booking-report row stays open for the booked-room card and closes after it.
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();

                // The booked room card sits inside the booking-report row. A Quantity of 2, for
                // example, shows "2 x " before the room name.
                Div(content, 46, "card booked-room-info");
                Div(content, 48, "card-body");
                content.OpenElement(50, "h4");
                content.AddContent(51, BookingDetails.BookedRoom.Quantity);
                content.AddContent(52, " x  ");
                content.AddContent(53, BookingDetails.BookedRoom.RoomName);
                content.CloseElement();
                content.AddMarkupContent(55, "<p>Cancellation policy</p>");
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();

                // guest information
                Div(content, 57, "row guest-info  ");
                // Signed-in users see a plain heading. Signed-out users get a SIGN IN button that
                // moves to login/confirm-booking without a full page reload.
                content.OpenComponent<AuthorizeView>(59);
                content.AddAttribute(60, "Authorized", (RenderFragment<AuthenticationState>)(state => header =>
                {
                    header.AddMarkupContent(61, "<h3 class=\"my-2\">GUEST INFORMATION</h3>");
                }));
                content.AddAttribute(62, "NotAuthorized", (RenderFragment<AuthenticationState>)(state => header =>
                {
                    header.OpenElement(63, "h3");
                    header.AddAttribute(64, "class", "my-2");
                    header.AddMarkupContent(65, "GUEST INFORMATION  ");
                    header.OpenElement(66, "span");
                    header.OpenElement(67, "button");
                    header.AddAttribute(68, "type", "button");
                    header.AddAttribute(69, "class", "btn btn-primary");
                    header.AddAttribute(70, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("login/confirm-booking", false)));
                    header.AddMarkupContent(71, "SIGN IN");
                    header.CloseElement();
                    header.AddMarkupContent(72, "   TO BOOK FAST");
                    header.CloseElement();
                    header.CloseElement();
                }));
                content.CloseComponent();

                Div(content, 74, "guest-data-form");
                Div(content, 76, "form-row");
                // Draws one row of title, first name and last name for each guest in
                // BookingDetails.Guests. AddGuest appends a guest and the next render draws the
                // new row. Each setter lambda captures its own loop item, so an edit goes to the
                // right guest.
                foreach (var item in BookingDetails.Guests)
                {
                    Div(content, 78, "col-md-2 ");
                    content.AddMarkupContent(80, "<label class=\"mr-sm-2\">Title</label>");
                    // The first option has no value attribute, so choosing it gives its text, Mr.
                    // The other options give 1, 2 or 3. The bound value picks the option whose
                    // value matches item.Title.
                    content.OpenElement(81, "select");
                    content.AddAttribute(82, "class", "custom-select mr-sm-2");
                    content.AddAttribute(83, "id", "inlineFormCustomSelect");
                    Bind(content, 84, item.Title, value => item.Title = value, null);
                    content.OpenElement(86, "option");
                    content.AddAttribute(87, "selected");
                    content.AddContent(88, "Mr");
                    content.CloseElement();
                    content.OpenElement(90, "option");
                    content.AddAttribute(91, "value", "1");
                    content.AddContent(92, "Mr");
                    content.CloseElement();
                    content.OpenElement(94, "option");
                    content.AddAttribute(95, "value", "2");
                    content.AddContent(96, "Mrs");
                    content.CloseElement();
                    content.OpenElement(98, "option");
                    content.AddAttribute(99, "value", "3");
                    content.AddContent(100, "Miss");
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();

                    Div(content, 102, "col-md-5 mb-3 ");
                    content.AddMarkupContent(104, "<label for>First Name</label>");
                    content.OpenElement(105, "input");
                    content.AddAttribute(106, "type", "text");
                    content.AddAttribute(107, "class", "form-control");
                    content.AddAttribute(108, "id", "");
                    content.AddAttribute(109, "placeholder", "First Name");
                    Bind(content, 110, item.FirstName, value => item.FirstName = value, null);
                    content.CloseElement();
                    content.CloseElement();

                    Div(content, 113, "col-md-5 mb-3 ");
                    content.AddMarkupContent(115, "<label for>Last Name</label>");
                    content.OpenElement(116, "input");
                    content.AddAttribute(117, "type", "text");
                    content.AddAttribute(118, "class", "form-control");
                    content.AddAttribute(119, "id", "");
                    content.AddAttribute(120, "placeholder", "Last Name");
                    Bind(content, 121, item.LastName, value => item.LastName = value, null);
                    content.CloseElement();
                    content.CloseElement();
                }

                // Clicking the icon link runs AddGuest, and the click callback re-renders with one
                // more empty row.
                content.OpenElement(123, "p");
                content.AddContent(124, " Add Guest ");
                content.OpenElement(125, "a");
                content.AddAttribute(126, "class", "btn");
                content.AddAttribute(127, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddGuest));
                content.AddMarkupContent(128, "<i><img src=\"/assets-web/images/rooms/icon/add-more.png\"></i>");
                content.CloseElement();
                content.CloseElement();

                // Checks BookingDetails against its data annotations, and failures appear in the
                // ValidationSummary further down. SaveAsync runs its own checks and does not read
                // this context.
                content.OpenComponent<DataAnnotationsValidator>(130);
                content.CloseComponent();

                // The email and mobile inputs appear only for signed-out users. This matches
                // SaveAsync, which requires them only when the user is not authenticated.
                content.OpenComponent<AuthorizeView>(132);
                content.AddAttribute(133, "NotAuthorized", (RenderFragment<AuthenticationState>)(state => contact =>
                {
                    Div(contact, 134, "col-md-12 mb-3 ");
                    contact.AddMarkupContent(136, "<label for>Email </label>");
                    contact.OpenElement(137, "input");
                    contact.AddAttribute(138, "type", "email");
                    contact.AddAttribute(139, "class", "form-control");
                    contact.AddAttribute(140, "id", "");
                    contact.AddAttribute(141, "placeholder", "Email Address");
                    Bind(contact, 142, BookingDetails.Email, value => BookingDetails.Email = value, null);
                    contact.CloseElement();
                    contact.CloseElement();

                    Div(contact, 145, "col-md-12 mb-3 ");
                    contact.AddMarkupContent(147, "<label for>Phone number</label>");
                    contact.OpenElement(148, "input");
                    contact.AddAttribute(149, "type", "number");
                    contact.AddAttribute(150, "class", "form-control");
                    contact.AddAttribute(151, "id", "");
                    contact.AddAttribute(152, "placeholder", "Contact Number");
                    // Mobile is held as a string. The invariant culture keeps its formatting the
                    // same in every locale.
                    Bind(contact, 153, BookingDetails.Mobile, value => BookingDetails.Mobile = value, CultureInfo.InvariantCulture);
                    contact.CloseElement();
                    contact.CloseElement();

                    // Shown after SaveAsync gets -1 or ResentOTP succeeds, and both of them focus
                    // txtOTP after re-rendering. It sits inside the signed-out view, so signed-in
                    // users never see it.
                    if (NeedOTP)
                    {
                        Div(contact, 155, "col-md-9 mb-3 ");
                        contact.AddMarkupContent(157, "<label for>OTP</label>");
                        contact.OpenElement(158, "input");
                        contact.AddAttribute(159, "type", "number");
                        contact.AddAttribute(160, "class", "form-control");
                        contact.AddAttribute(161, "id", "txtOTP");
                        contact.AddAttribute(162, "placeholder", "Enter OTP");
                        Bind(contact, 163, BookingDetails.OTP, value => BookingDetails.OTP = value, CultureInfo.InvariantCulture);
                        contact.CloseElement();
                        contact.CloseElement();

                        Div(contact, 166, "col-md-3 mb-3 ");
                        contact.OpenElement(168, "button");
                        contact.AddAttribute(169, "type", "button");
                        contact.AddAttribute(170, "class", "btn btn-primary mt-2 w-100");
                        contact.AddAttribute(171, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResentOTP));
                        contact.AddContent(172, "Resent OTP");
                        contact.CloseElement();
                        contact.CloseElement();
                    }
                }));
                content.CloseComponent();
                content.CloseElement();

                content.OpenComponent<ValidationSummary>(174);
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();

                // promocode (mobile)
                Div(content, 176, "row promocode-section mb-5");
                // This promocode box and the one in the side column bind the same Promocode, so a
                // code typed in either one shows in both. The gift icon runs GetPromotionDetails.
                content.AddAttribute(178, "id", "mob-view");
                Div(content, 179, "col-md-12");
                content.AddMarkupContent(181, "<h2>Enter Promocode</h2>");
                Div(content, 182, "promocode-fill");
                content.OpenElement(184, "input");
                content.AddAttribute(185, "type", "text");
                content.AddAttribute(186, "class", "form-control");
                content.AddAttribute(187, "placeholder", "Promocode");
                Bind(content, 188, BookingDetails.Promocode, value => BookingDetails.Promocode = value, null);
                content.CloseElement();
                content.OpenElement(191, "i");
                content.AddAttribute(192, "class", "fa fa-gift");
                content.AddAttribute(193, "aria-hidden", "true");
                content.AddAttribute(194, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GetPromotionDetails));
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();

                // price summary (mobile)
                Div(content, 196, "row price-summary");
                content.AddAttribute(198, "id", "mob-view");
                content.OpenElement(199, "table");
                content.AddAttribute(200, "class", "table price-summary-list ");
                content.AddMarkupContent(201, "<thead><tr><th scope=\"col\" colspan=\"2\">Price Summary</th></tr></thead>");
                content.OpenElement(202, "tbody");
                content.OpenElement(203, "tr");
                content.AddAttribute(204, "class", "price-summary-room");
                content.AddMarkupContent(205, "<td>Net Price</td>");
                content.OpenElement(206, "td");
                content.AddAttribute(207, "class", "pr-2");
                content.AddContent(208, "$");
                // The amounts are held per night. For example, a NetPrice of 200 over 3 nights
                // shows 600.
                content.AddContent(209, BookingDetails.BookedRoom.NetPrice * TotalDays);
                content.CloseElement();
                content.CloseElement();
                // The discount row appears only when a promotion gave a nonzero discount.
                if (BookingDetails.BookedRoom.PromocodeDiscount != 0)
                {
                    content.OpenElement(210, "tr");
                    content.AddAttribute(211, "class", "price-summary-promo");
                    content.AddMarkupContent(212, "<td>Promocode Discount</td>");
                    content.OpenElement(213, "td");
                    content.AddContent(214, "- $");
                    content.AddContent(215, BookingDetails.BookedRoom.PromocodeDiscount * TotalDays);
                    content.CloseElement();
                    content.CloseElement();
                }
                content.OpenElement(216, "tr");
                content.AddAttribute(217, "class", "price-summary-tax");
                content.AddMarkupContent(218, "<td>Taxes & Fees</td>");
                content.OpenElement(219, "td");
                content.AddContent(220, "$");
                content.AddContent(221, BookingDetails.BookedRoom.TaxAmount * TotalDays);
                content.AddContent(222, " ");
                content.AddContent(223, TotalDays);
                content.CloseElement();
                content.CloseElement();
                content.OpenElement(225, "tr");
                content.AddAttribute(226, "class", "price-summary-total");
                content.AddMarkupContent(227, "<td>Total</td>");
                content.OpenElement(228, "td");
                content.AddContent(229, "$");
                content.AddContent(230, BookingDetails.BookedRoom.GrossAmount * TotalDays);
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();

                // payment options
                Div(content, 232, "row payment-section mb-5");
                content.AddMarkupContent(234, "<h3>SELECT PAYMENT OPTION</h3>");
                Div(content, 235, "card payment-card");
                Div(content, 237, "card-body");
                content.OpenElement(239, "input");
                content.AddAttribute(240, "class", "Pay-radio");
                content.AddAttribute(241, "type", "radio");
                content.AddAttribute(242, "name", "Payment");
                content.AddAttribute(243, "checked", BookingDetails.Booking.IsCOD);
                // Each radio is checked while Booking.IsCOD is what it stands for and sets it when
                // chosen, so the checked one is what is saved. Pay At Hotel is checked at first.
                content.AddAttribute(244, "value", "true");
                content.AddAttribute(245, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => BookingDetails.Booking.IsCOD = true));
                content.CloseElement();
                content.AddContent(246, " ");
                content.AddMarkupContent(247, "<span>Pay At Hotel</span>");
                content.CloseElement();
                content.CloseElement();

                Div(content, 249, "card payment-card");
                Div(content, 251, "card-body");
                // A region gives its contents their own sequence numbers, so 0 to 7 here do not
                // clash with the numbers used outside it.
                content.OpenRegion(253);
                content.OpenElement(0, "input");
                content.AddAttribute(1, "class", "Pay-radio");
                content.AddAttribute(2, "type", "radio");
                content.AddAttribute(3, "name", "Payment");
                content.AddAttribute(4, "checked", !BookingDetails.Booking.IsCOD);
                content.AddAttribute(5, "value", "false");
                content.AddAttribute(6, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => BookingDetails.Booking.IsCOD = false));
                content.CloseElement();
                content.AddContent(7, " ");
                content.CloseRegion();
                content.AddMarkupContent(254, "<span>Pay Now</span> ");
                content.OpenElement(255, "span");
                content.AddContent(256, "$");
                // Pay Now shows the same figure as the Total row: gross per night times nights.
                content.AddContent(257, BookingDetails.BookedRoom.GrossAmount * TotalDays);
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();

                content.OpenElement(259, "center");
                content.OpenElement(260, "button");
                content.AddAttribute(261, "type", "button");
                content.AddAttribute(262, "class", "btn btn-lg btn-proceed-pay");
                // The lambda returns SaveAsync's task, so the callback awaits it and re-renders
                // when saving ends.
                content.AddAttribute(263, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SaveAsync()));
                content.AddContent(264, "PROCEED");
                content.CloseElement();
                content.AddMarkupContent(265, "<br> <br>");
                content.AddMarkupContent(266, "<small> Lorem ipsum dolor sit amet, consectetur adipiscing elit ut aliquam</small>");
                content.CloseElement();
                content.CloseElement();

                // side column
                Div(content, 268, "col-lg-4 pt-5");
                // The same price summary as the mobile block, read from the same fields, so both
                // change together after a promocode lookup.
                Div(content, 270, "row price-summary");
                content.OpenElement(272, "table");
                content.AddAttribute(273, "class", "table price-summary-list ");
                content.AddMarkupContent(274, "<thead><tr><th scope=\"col\" colspan=\"2\">Price Summary</th></tr></thead>");
                content.OpenElement(275, "tbody");
                content.OpenElement(276, "tr");
                content.AddAttribute(277, "class", "price-summary-room");
                content.AddMarkupContent(278, "<td>Net Price</td>");
                content.OpenElement(279, "td");
                content.AddAttribute(280, "class", "pr-2");
                content.AddContent(281, "$");
                content.AddContent(282, BookingDetails.BookedRoom.NetPrice * TotalDays);
                content.CloseElement();
                content.CloseElement();
                if (BookingDetails.BookedRoom.PromocodeDiscount != 0)
                {
                    content.OpenElement(283, "tr");
                    content.AddAttribute(284, "class", "price-summary-promo");
                    content.AddMarkupContent(285, "<td>Promocode Discount</td>");
                    content.OpenElement(286, "td");
                    content.AddContent(287, "- $");
                    content.AddContent(288, BookingDetails.BookedRoom.PromocodeDiscount * TotalDays);
                    content.CloseElement();
                    content.CloseElement();
                }
                content.OpenElement(289, "tr");
                content.AddAttribute(290, "class", "price-summary-tax");
                content.AddMarkupContent(291, "<td>Taxes & Fees</td>");
                content.OpenElement(292, "td");
                content.AddContent(293, "$");
                content.AddContent(294, BookingDetails.BookedRoom.TaxAmount * TotalDays);
                content.CloseElement();
                content.CloseElement();
                content.OpenElement(296, "tr");
                content.AddAttribute(297, "class", "price-summary-total");
                content.AddMarkupContent(298, "<td>Total</td>");
                content.OpenElement(299, "td");
                content.AddContent(300, "$");
                content.AddContent(301, BookingDetails.BookedRoom.GrossAmount * TotalDays);
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();

                Div(content, 303, "row promocode-section");
                content.AddMarkupContent(305, "<h2>ENTER PROMOCODE</h2>");
                // This box applies its code through GetPromotionDetails, as the mobile box does.
                Div(content, 306, "promocode-fill");
                content.OpenElement(308, "input");
                content.AddAttribute(309, "type", "text");
                content.AddAttribute(310, "class", "form-control");
                content.AddAttribute(311, "placeholder", "Promocode");
                Bind(content, 312, BookingDetails.Promocode, value => BookingDetails.Promocode = value, null);
                content.CloseElement();
                content.OpenElement(315, "i");
                content.AddAttribute(316, "class", "fa fa-gift");
                content.AddAttribute(317, "aria-hidden", "true");
                content.AddAttribute(318, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GetPromotionDetails));
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();

                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }


        /// <summary>
        /// Runs once before the page is first drawn with data, and the order matters. The search
        /// data sets the dates and promocode. The room details must exist before
        /// GetPromotionDetails rewrites their amounts. TotalDays is computed last, from the dates.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Without a saved SearchData entry the dates stay null and no promocode is applied.
            var searchData = await _localstorage.GetItemAsync<SearchRoomPostModel>("SearchData");



            if (searchData != null)
            {
                BookingDetails.Booking.CheckIn = searchData.CheckinDate;
                BookingDetails.Booking.CheckOut = searchData.CheckoutDate;
                BookingDetails.Booking.Adults = searchData.Adults;
                BookingDetails.Booking.Child = searchData.Childs;
                // A promocode from the search carries over and is looked up below, so an invalid
                // one shows its error as the page loads.
                BookingDetails.Promocode = searchData.Promocode;
            }
            // The saved cart is posted as it is, to fetch the prices, room name and counts for the
            // carted room.
            CartModel postModel = await _localstorage.GetItemAsync<CartModel>("cart");

            BookingDetails.BookedRoom = await RestService.PostAsync<CartedItemViewModel, CartModel>("booking/get-cart-item-details", postModel, true);

            // Applies the carried-over code, or clears the discount when there is none. Either way
            // it sets NetAmount, TaxAmount and GrossAmount.
            await GetPromotionDetails();
         
            // Starts the form with one empty guest row. SaveAsync drops the rows left without
            // a first name.
            BookingDetails.Guests.Add(new BookingGuest());

            // A missing date gives 0 nights. Days counts whole days only, so check-in on a Monday
            // and check-out on Thursday gives 3 nights.
            TotalDays = (BookingDetails.Booking.CheckOut - BookingDetails.Booking.CheckIn)?.Days ?? 0;


        }

        /// <summary>
        /// Appends an empty guest, and the click callback re-renders to draw its row. SaveAsync
        /// drops rows that stay empty.
        /// </summary>
        void AddGuest()
        {


            BookingDetails.Guests.Add(new BookingGuest());
        }

        /// <summary>
        /// Asks the server to send an OTP to the email entered. It needs an email first. A null
        /// response shows nothing and leaves NeedOTP as it was.
        /// </summary>
        async Task ResentOTP()
        {
            if (string.IsNullOrEmpty(BookingDetails.Email))
            {
                await JS.ErrorMessage("Please email address", "");
                return;
            }

            var response = await RestService.PostAsync<SuccessResponse, ResentOTPPostModel>("booking/resent-otp",new ResentOTPPostModel()
            {
                EmailAddress = BookingDetails.Email
            },true);

            if(response!=null)
            {
                await JS.ShowMessage("OTP has been sent", "");
                NeedOTP = true;
                // StateHasChanged runs before AutoFocus so the txtOTP input has been rendered when
                // the focus call looks for it.
                StateHasChanged();
                await JS.AutoFocus("txtOTP");
            }

        }

        /// <summary>
        /// Checks the form, posts the booking and handles three kinds of result. A result of -1
        /// asks for an OTP. Any other nonzero value is the new booking ID. A result of 0 leaves the
        /// page as it is with no message.
        /// </summary>
        async Task SaveAsync()
        {



            // Collects the messages joined with </br> so one popup lists them all. For example, no
            // guest name and no email give two lines.
            string error = "";

            // Passes when at least one guest has a first name.
            if (BookingDetails.Guests.All(g => string.IsNullOrEmpty(g.FirstName)))
            {
                error = "Please enter guest details </br>";
            }


            // Email and mobile are required only for signed-out users, who are the only ones shown
            // those inputs.
            var auth = await Auth.GetAuthenticationStateAsync();

            if (!auth.User.Identity.IsAuthenticated)
            {
                    // Each failing check appends its message, so every failing message is shown.
                    if (string.IsNullOrEmpty(BookingDetails.Email))
                    {
                        error += "Please email address </br>";
                    }

                    if (string.IsNullOrEmpty(BookingDetails.Mobile))
                    {
                        error += "Please contact number </br>";
                    }

            }

            if (!string.IsNullOrEmpty(error))
            {
                await JS.ErrorMessage(error, "");
                return;
            }


            // Every row left without a first name is removed before the post.
            BookingDetails.Guests.RemoveAll(g => string.IsNullOrEmpty(g.FirstName));



            // Posts the whole model. That includes any OTP entered, the payment choice, and the
            // promocode ID and percentage that GetPromotionDetails copied into Booking.
            var result = await RestService.PostAsync<int, BookingPaymentScreenModel>("booking/save-booking", BookingDetails,true);


            // A result of -1 means an OTP is needed. The field is shown and focused, and the next
            // PROCEED sends the code with the booking.
            if(result==-1)
            {
                await JS.ShowMessage("Check your email inbox for the OTP verification code and then enter the code", "");
                NeedOTP = true;
                StateHasChanged();

                await JS.AutoFocus("txtOTP");
                return;

            }



            // Any other nonzero result is the booking ID. The cart and search entries are removed
            // so a later visit does not reuse them, and then the page moves to that booking's
            // summary.
            if (result != 0)
            {
                int bookingID = result;

                await _localstorage.RemoveItemAsync("cart");
                await _localstorage.RemoveItemAsync("SearchData");


                Nav.NavigateTo($"booking-summary/{bookingID}", false);
            }

        }


        /// <summary>
        /// Looks up the typed promocode and recomputes the per-night amounts from NetPrice. It is
        /// called at start and from both gift icons.
        /// </summary>
        async Task GetPromotionDetails()
        {
            // An empty code skips the lookup and clears any promotion applied before. A failed
            // lookup counts as an unknown code.
            if (!string.IsNullOrEmpty(BookingDetails.Promocode))
            {
                // A null result becomes an empty model, so its percentage is 0 and the error below
                // shows.
                promotionDetails = await RestService.GetAsync<PromocodeDiscountModel>("booking/get-promocode-id", "promocode=" + BookingDetails.Promocode) ?? new PromocodeDiscountModel();

                // A zero percentage shows the error, yet the model is still applied below. Its 0
                // percentage clears any discount from an earlier code.
                if (promotionDetails.PromocodeDiscountPercentage == 0)
                {
                    await JS.ErrorMessage("Please enter valid Promocode", "Promocode Not Applied");
                }
            }
            else
            {
                promotionDetails = new PromocodeDiscountModel();
            }


            // The promotion is copied into Booking so that SaveAsync posts its ID and percentage.
            BookingDetails.Booking.PromocodeID = promotionDetails.PromocodeID;
            BookingDetails.Booking.PromocodeDiscountPercentage = promotionDetails.PromocodeDiscountPercentage;


            // Worked example: a NetPrice of 200 at 10% gives a discount of 20 and a NetAmount of
            // 180. At 12% tax, TaxAmount is 21.60 after rounding to 2 places and GrossAmount is
            // 201.60, all per night. Each pass recomputes from NetPrice, so applying a code twice
            // does not stack the discount.
            BookingDetails.BookedRoom.PromocodeDiscount = (BookingDetails.BookedRoom.NetPrice * promotionDetails.PromocodeDiscountPercentage / 100);
            BookingDetails.BookedRoom.NetAmount = BookingDetails.BookedRoom.NetPrice - BookingDetails.BookedRoom.PromocodeDiscount;
            BookingDetails.BookedRoom.TaxAmount = decimal.Round((BookingDetails.BookedRoom.NetAmount * BookingDetails.BookedRoom.TaxPercentage / 100), 2);
            BookingDetails.BookedRoom.GrossAmount = BookingDetails.BookedRoom.NetAmount + BookingDetails.BookedRoom.TaxAmount;

        }


    }
}
