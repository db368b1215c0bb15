/*
 * Shows one booking read-only: a form of booking details, a table of booked room dates and a
 * payment summary, all built through RenderTreeBuilder. OnInitializedAsync fetches a
 * BookingDetailViewModel for the route Id and replaces Model, which every render helper reads. The
 * small helpers wrap their output in OpenRegion, so each can number its own sequences from 0 while
 * the caller passes a distinct outer sequence. Input components get value, change callback and
 * expression, as @bind would produce, but are marked readonly.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Galvelin.Client.Shared;
using Galvelin.Component;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Models;
using Galvelin.Component.Services;

namespace Galvelin.Client.Pages.Dashboard.Customer
{
    [Authorize(Roles = "Customer")]
    [Route("/view-booking/{Id:int}")]
    public class ViewBooking : ComponentBase
    { 
        /// <summary>
        /// Shared by the date inputs and the payment mode box so all read-only fields look the
        /// same.
        /// </summary>
        private const string DateBoxClass = "form-control p-3 text-left rounded-cu date-box";

        /// <summary>
        /// Eleven columns in the same order as the eleven AddCell calls in RenderRooms; the second
        /// Price column holds NetPrice and Action holds the Cancelled or Booked status.
        /// </summary>
        private const string RoomsHeader =
            "<thead><tr><th scope=\"col\" style=\"width:200px\">Room</th>" +
            "<th>Date</th><th>Price</th><th>Quantity</th><th>Price</th><th>Discount</th>" +
            "<th>Net Price</th><th>Tax %</th><th>Tax</th><th>Gross Price</th><th>Action</th></tr></thead>";

        private const string SummaryHeader = "<thead><tr><th>Description</th><th>Amount</th></tr></thead>";

        [Inject]
        private IJSRuntime JS { get; set; }
        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject]
        private NavigationManager Nav { get; set; }
        [Inject]
        private IRestService RestService { get; set; }

        /// <summary>
        /// Starts as a new instance and is replaced whole when the fetch returns a result.
        /// </summary>
        private BookingDetailViewModel Model { get; set; } = new BookingDetailViewModel();

        [Parameter]
        public int Id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageLayout>(0);
            builder.AddAttribute(1, "Title", Localizer["View Booking"]);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderPage);
            builder.CloseComponent();
        }

        private void RenderPage(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12 p-0");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-body mt-5");
            builder.OpenComponent<EditForm>(6);
            builder.AddAttribute(7, "Model", Model);
            // InputDate needs the cascading EditContext that an EditForm provides, so the detail
            // fields sit inside one; the lambda ignores the context and returns the same
            // RenderDetails fragment.
            builder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => RenderDetails));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Sequences 9 and 10 are the outer sequences for the regions RenderTableCard opens,
            // keeping the two cards apart when renders are diffed.
            RenderTableCard(builder, 9, "Rooms", RoomsHeader, RenderRooms);
            RenderTableCard(builder, 10, "Payment Summary", SummaryHeader, RenderSummary);
        }

        private void RenderDetails(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row pl-3 pr-3");
            RenderNumberBox(builder, 2, Localizer["Booking No"], "col-3", Model.Details.BookingNo, value => Model.Details.BookingNo = value, () => Model.Details.BookingNo);
            RenderDateField(builder, 3, Localizer["Booking Date"], Model.Details.Date, value => Model.Details.Date = value, () => Model.Details.Date);
            RenderDateField(builder, 4, Localizer["CheckIn"], Model.Details.CheckIn, value => Model.Details.CheckIn = value, () => Model.Details.CheckIn);
            RenderDateField(builder, 5, Localizer["CheckOut"], Model.Details.CheckOut, value => Model.Details.CheckOut = value, () => Model.Details.CheckOut);
            RenderTextBox(builder, 6, Localizer["Email Address"], "col-6", Model.Details.EmailAddress, value => Model.Details.EmailAddress = value, () => Model.Details.EmailAddress);
            RenderTextBox(builder, 7, Localizer["Phone"], "col-6 pl-2", Model.Details.Phone, value => Model.Details.Phone = value, () => Model.Details.Phone);
            // IsCOD picks both the text and the column class: true gives Cash in col-md-3 pl-2,
            // false gives Online in col-md-3.
            RenderPaymentMode(builder, 8, Model.Details.IsCOD ? "col-md-3 pl-2" : "col-md-3", Model.Details.IsCOD ? "Cash" : "Online");
            RenderNumberBox(builder, 9, Localizer["Amount Paid"], "col-3 pl-2", Model.Details.PaidAmount, value => Model.Details.PaidAmount = value, () => Model.Details.PaidAmount);
            // Half-width filler after the two quarter-width fields, payment mode and amount paid,
            // which completes the row.
            builder.AddMarkupContent(10, "<div class=\"col-6\"></div>");
            builder.CloseElement();
        }

        /// <summary>
        /// Generic over the value type so one helper serves both BookingNo and PaidAmount; the
        /// region lets its inner sequences 0 to 6 repeat on each call.
        /// </summary>
        private void RenderNumberBox<TValue>(RenderTreeBuilder builder, int sequence, string label, string formGroupClass, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<NumberBox<TValue>>(0);
            builder.AddAttribute(1, "Label", label);
            builder.AddAttribute(2, "FormGroupClass", formGroupClass);
            builder.AddAttribute(3, "readonly", true);
            builder.AddAttribute(4, "Value", value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            // ValueExpression goes with Value and ValueChanged, the three attributes @bind-Value
            // would generate for a form component.
            builder.AddAttribute(6, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void RenderTextBox(RenderTreeBuilder builder, int sequence, string label, string formGroupClass, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TextBox>(0);
            builder.AddAttribute(1, "Label", label);
            builder.AddAttribute(2, "FormGroupClass", formGroupClass);
            builder.AddAttribute(3, "readonly", true);
            builder.AddAttribute(4, "Value", value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(6, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void RenderDateField(RenderTreeBuilder builder, int sequence, string label, DateTime value, Action<DateTime> setValue, Expression<Func<DateTime>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-md-3 pl-2");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "form-group p-0 mb-4");
            builder.OpenElement(4, "label");
            builder.AddContent(5, label);
            builder.CloseElement();
            // As an InputBase, InputDate requires ValueExpression and a cascading EditContext,
            // which the EditForm around RenderDetails supplies.
            builder.OpenComponent<InputDate<DateTime>>(6);
            builder.AddAttribute(7, "class", DateBoxClass);
            builder.AddAttribute(8, "readonly", true);
            builder.AddAttribute(9, "Value", value);
            builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, setValue));
            builder.AddAttribute(11, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderPaymentMode(RenderTreeBuilder builder, int sequence, string columnClass, string mode)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", columnClass);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "form-group p-0 mb-4");
            builder.OpenElement(4, "label");
            builder.AddContent(5, Localizer["Payment Mode"]);
            builder.CloseElement();
            // Plain markup instead of a bound component because the mode is a derived string with
            // no model property behind it; the value is placed straight into the HTML, and here it
            // is only Cash or Online.
            builder.AddMarkupContent(6, $"<input class=\"{DateBoxClass}\" type=\"text\" value=\"{mode}\" readonly>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderTableCard(RenderTreeBuilder builder, int sequence, string title, string headerMarkup, RenderFragment rows)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12 p-0");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card");
            // Titles are placed into the markup as given and are not passed through Localizer.
            builder.AddMarkupContent(4, $"<div class=\"card-header\"><div class=\"card-head-row\"><div class=\"card-title pb-3 pt-3\">{title}</div></div></div>");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "card-body");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "col-12");
            builder.OpenElement(9, "table");
            builder.AddAttribute(10, "class", "table table-responsive");
            builder.AddAttribute(11, "style", "overflow-x:auto");
            builder.AddMarkupContent(12, headerMarkup);
            builder.OpenElement(13, "tbody");
            // rows is a RenderFragment, so the per-row loop runs inside tbody when the card
            // renders.
            builder.AddContent(14, rows);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderRooms(RenderTreeBuilder builder)
        {
            // Every row reuses sequences 0 to 11; Blazor matches repeated sequences by position,
            // since no key is set per room.
            foreach (BookingDateViewModel room in Model.BookingDates)
            {
                builder.OpenElement(0, "tr");
                AddCell(builder, 1, null, room.Name);
                AddCell(builder, 2, null, room.BookingDate.ToString("dd/MM/yyyy"));
                AddCell(builder, 3, "text-right", room.Price);
                AddCell(builder, 4, "text-center", room.Quantity);
                AddCell(builder, 5, "text-right", room.NetPrice);
                // The Discount column shows both discounts added, e.g. Discount 5 and
                // PromocodeDiscount 3 display 8.
                AddCell(builder, 6, "text-right", room.Discount + room.PromocodeDiscount);
                AddCell(builder, 7, "text-right", room.NetAmount);
                AddCell(builder, 8, "text-center", room.TaxPercentage);
                AddCell(builder, 9, "text-right", room.TaxAmount);
                AddCell(builder, 10, "text-right", room.GrossAmount);
                AddCell(builder, 11, null, room.IsCancelled ? "Cancelled" : "Booked");
                builder.CloseElement();
            }
        }

        private void RenderSummary(RenderTreeBuilder builder)
        {
            foreach (BookingSummaryDetails item in Model.Summary)
            {
                builder.OpenElement(0, "tr");
                AddCell(builder, 1, null, item.Description);
                // Amount is joined with its default ToString, so no fixed decimal places or
                // culture currency format is applied.
                AddCell(builder, 2, "text-right", "$" + item.Amount);
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Static because it only touches the builder; the region lets every cell restart at
        /// sequence 0. A null cssClass leaves out the class attribute, and AddContent with an
        /// object renders its string form.
        /// </summary>
        private static void AddCell(RenderTreeBuilder builder, int sequence, string cssClass, object value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "td");
            if (cssClass != null)
                builder.AddAttribute(1, "class", cssClass);
            builder.AddContent(2, value);
            builder.CloseElement();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {
            // Id 0 means no booking to load, so the request is skipped and the empty model stays;
            // a null response also keeps the current Model.
            if (Id != 0)
                Model = await RestService.GetAsync<BookingDetailViewModel>("customer/get-booking-details", $"id={ Id}", false) ?? Model;
        }

        private void OK()
        {
            // Returns to the MyBookings list route.
            Nav.NavigateTo("my-bookings");
        }
    }
}
