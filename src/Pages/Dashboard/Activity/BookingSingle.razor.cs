/*
 * Shows one booking, chosen by route id, as three stacked cards written in C# render-tree code: a
 * read-only details form, a table with one row per booked date, and a payment summary.
 * OnInitializedAsync fetches the booking from the receptionist REST endpoint into Model, and every
 * render method reads from Model. Cancelling a single row reloads Model in place. Cancelling the
 * whole booking or checking in returns to the bookings list on success. Each helper opens its own
 * region, so its sequence numbers can restart at 0 without clashing with the caller's.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.Component;
using Galvelin.Component.Helpers;
using Galvelin.Component.Services;
using Galvelin.CommonModel;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Dashboard.Activity
{
	/// <summary>
	/// The int constraint means only a numeric segment matches this route, and only users in the
	/// Bookings role may open the page.
	/// </summary>
	[Route("/booking/{Id:int}")]
	[Authorize(Roles = "Bookings")]
	public class BookingSingle : ComponentBase
	{
		private const string ButtonClass = "btn btn-secondary  pt-3 pb-3 pl-5 pr-5 rounded  mx-auto";
		/// <summary>
		/// The date inputs and the raw payment-mode input both use this class, so they look the
		/// same.
		/// </summary>
		private const string InputClass = "form-control p-3 text-left rounded-cu date-box";

		[Parameter]
		public int Id { get; set; }

		[Inject]
		private IJSRuntime JS { get; set; }

		[Inject]
		private IStringLocalizer<Resource> Localizer { get; set; }

		[Inject]
		private NavigationManager Nav { get; set; }

		[Inject]
		private IRestService RestService { get; set; }


		/// <summary>
		/// Starts as an empty view model so the first render, which happens before the awaited
		/// fetch finishes, has something to read. It is replaced as a whole after loading and after
		/// each row cancel.
		/// </summary>
		private BookingDetailViewModel Model { get; set; } = new BookingDetailViewModel();


		/// <summary>
		/// Sequence numbers 3, 5 and 7 go to the card methods. Each card opens a region at that
		/// number, so its inner numbering is independent.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<PageLayout>(0);
			builder.AddAttribute(1, "Title", Localizer["Bookings Details"].Value);
			builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
			{
				RenderDetailsCard(content, 3);
				content.AddMarkupContent(4, "\r\n");
				RenderRoomsCard(content, 5);
				content.AddMarkupContent(6, "\r\n");
				RenderSummaryCard(content, 7);
			}));
			builder.CloseComponent();
		}


		private void RenderDetailsCard(RenderTreeBuilder builder, int sequence)
		{
			builder.OpenRegion(sequence);
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "col-12 p-0");
			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "card");
			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "card-body mt-5");
			builder.OpenComponent<EditForm>(6);
			builder.AddAttribute(7, "Model", Model);
			// The EditContext argument is ignored. The fragment is the RenderDetailsForm method
			// itself, so the form body binds straight to Model.
			builder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => RenderDetailsForm));
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseRegion();
		}


		/// <summary>
		/// Builds one Bootstrap row whose fields depend on the payment mode. Every bound input is
		/// read-only except a text box given false, which here is only the payment reference.
		/// </summary>
		private void RenderDetailsForm(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "row pl-3 pr-3");

			AddNumberBox(builder, 2, Localizer["Booking No"].Value, "col-3", Model.Details.BookingNo, value => Model.Details.BookingNo = value, () => Model.Details.BookingNo);
			AddDateField(builder, 3, Localizer["Booking Date"].Value, Model.Details.Date, value => Model.Details.Date = value, () => Model.Details.Date);
			AddDateField(builder, 4, Localizer["CheckIn"].Value, Model.Details.CheckIn, value => Model.Details.CheckIn = value, () => Model.Details.CheckIn);
			AddDateField(builder, 5, Localizer["CheckOut"].Value, Model.Details.CheckOut, value => Model.Details.CheckOut = value, () => Model.Details.CheckOut);
			AddTextBox(builder, 6, Localizer["Email Address"].Value, "col-6", true, Model.Details.EmailAddress, value => Model.Details.EmailAddress = value, () => Model.Details.EmailAddress);
			AddTextBox(builder, 7, Localizer["Phone"].Value, "col-6 pl-2", true, Model.Details.Phone, value => Model.Details.Phone = value, () => Model.Details.Phone);

			// The two branches use separate sequence numbers (8 to 10 and 11 to 13), so the diff
			// treats them as different content when IsCOD flips. Each branch fills twelve columns:
			// cash is 3 + 3 plus an empty 6, and online is 4 + 4 + 4.
			if (Model.Details.IsCOD)
			{
				AddPaymentMode(builder, 8, "col-md-3 pl-2", "Cash");
				AddNumberBox(builder, 9, Localizer["Amount Paid"].Value, "col-3 pl-2", Model.Details.PaidAmount, value => Model.Details.PaidAmount = value, () => Model.Details.PaidAmount);
				builder.AddMarkupContent(10, "<div class=\"col-6\"></div>");
			}
			else
			{
				AddPaymentMode(builder, 11, "col-md-4", "Online");
				AddTextBox(builder, 12, Localizer["Payment Reference No"].Value, "col-4 pl-2", false, Model.Details.PaymentReference, value => Model.Details.PaymentReference = value, () => Model.Details.PaymentReference);
				AddNumberBox(builder, 13, Localizer["Amount Paid"].Value, "col-4 pl-2", Model.Details.PaidAmount, value => Model.Details.PaidAmount = value, () => Model.Details.PaidAmount);
			}

			builder.OpenElement(14, "div");
			builder.AddAttribute(15, "class", "form-group p-0 mt-2 text-center mb-4");
			// Actions show only while the booking is not checked in and has at least one dated
			// room line. With an empty BookingDates list, the group renders as an empty div.
			if (!Model.Details.IsCheckedIn && Model.BookingDates.Count > 0)
			{
				AddButton(builder, 16, Localizer["Checked In"].Value, CheckedIn);
				builder.AddMarkupContent(17, "\r\n");
				AddButton(builder, 18, Localizer["Cancel Booking"].Value, CancelBooking);
			}
			builder.CloseElement();

			builder.CloseElement();
		}


		/// <summary>
		/// Renders one table row per booking date. The same sequence numbers repeat on each pass,
		/// which is how Blazor expects loops to be numbered.
		/// </summary>
		private void RenderRoomsCard(RenderTreeBuilder builder, int sequence)
		{
			builder.OpenRegion(sequence);
			OpenTableCard(builder, 0, "Rooms");
			builder.AddMarkupContent(1, "<thead><tr><th scope=\"col\" style=\"width:200px\">Room</th>"
				+ "<th>Date</th><th>Price</th><th>Quantity</th><th>Price</th><th>Discount</th>"
				+ "<th>Net Price</th><th>Tax %</th><th>Tax</th><th>Gross Price</th><th>Action</th></tr></thead>");
			builder.OpenElement(2, "tbody");
			foreach (var item in Model.BookingDates)
			{
				builder.OpenElement(3, "tr");
				AddCell(builder, 4, null, item.Name);
				AddCell(builder, 5, null, item.BookingDate.ToString("dd/MM/yyyy"));
				AddCell(builder, 6, "text-right", item.Price);
				AddCell(builder, 7, "text-center", item.Quantity);
				AddCell(builder, 8, "text-right", item.NetPrice);
				// The discount column shows the regular and promocode discounts added together;
				// for example, 5 + 2.5 shows 7.5.
				AddCell(builder, 9, "text-right", item.Discount + item.PromocodeDiscount);
				AddCell(builder, 10, "text-right", item.NetAmount);
				AddCell(builder, 11, "text-center", item.TaxPercentage);
				AddCell(builder, 12, "text-right", item.TaxAmount);
				AddCell(builder, 13, "text-right", item.GrossAmount);
				// Cancelled rows get a plain label instead of the clickable trash icon, so a row
				// cannot be cancelled again from here.
				if (item.IsCancelled)
				{
					builder.AddMarkupContent(14, "<td>Cancelled</td>");
				}
				else
				{
					builder.OpenElement(15, "td");
					// The lambda captures this pass's item, so each icon cancels its own row ID.
					builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => Cancel(item.ID)));
					builder.AddMarkupContent(17, "<center><i class=\"fa fa-trash\" title=\"Cancel\"></i></center>");
					builder.CloseElement();
				}
				builder.CloseElement();
			}
			builder.CloseElement();
			CloseTableCard(builder);
			builder.CloseRegion();
		}


		private void RenderSummaryCard(RenderTreeBuilder builder, int sequence)
		{
			builder.OpenRegion(sequence);
			OpenTableCard(builder, 0, "Payment Summary");
			builder.AddMarkupContent(1, "<thead><tr><th>Description</th><th>Amount</th></tr></thead>");
			builder.OpenElement(2, "tbody");
			foreach (var summary in Model.Summary)
			{
				builder.OpenElement(3, "tr");
				AddCell(builder, 4, null, summary.Description);
				builder.OpenElement(5, "td");
				builder.AddAttribute(6, "class", "text-right");
				// The dollar sign and the amount go in as two separate text nodes, so the amount
				// keeps its default string format.
				builder.AddContent(7, "$");
				builder.AddContent(8, summary.Amount);
				builder.CloseElement();
				builder.CloseElement();
			}
			builder.CloseElement();
			CloseTableCard(builder);
			builder.CloseRegion();
		}


		/// <summary>
		/// Leaves the region and five elements open, ending with the table, so the caller can add
		/// thead and tbody. Every call must be paired with CloseTableCard.
		/// </summary>
		private static void OpenTableCard(RenderTreeBuilder builder, int sequence, string title)
		{
			builder.OpenRegion(sequence);
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "col-12 p-0");
			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "card");
			builder.AddMarkupContent(4, $"<div class=\"card-header\"><div class=\"card-head-row\"><div class=\"card-title pb-3 pt-3\">{title}</div></div></div>\r\n");
			builder.OpenElement(5, "div");
			builder.AddAttribute(6, "class", "card-body");
			builder.OpenElement(7, "div");
			builder.AddAttribute(8, "class", "col-12");
			builder.OpenElement(9, "table");
			builder.AddAttribute(10, "class", "table table-responsive");
			builder.AddAttribute(11, "style", "overflow-x:auto");
		}


		/// <summary>
		/// This must close exactly the five elements OpenTableCard opens: the col-12 div, the card
		/// div, the card-body div, the inner col-12 div and the table, then the region it opened.
		/// The caller closes tbody before calling this.
		/// </summary>
		private static void CloseTableCard(RenderTreeBuilder builder)
		{
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseRegion();
		}


		/// <summary>
		/// A null cssClass leaves out the class attribute entirely. Content is added as text, so
		/// numbers and strings both render through their string form.
		/// </summary>
		private static void AddCell(RenderTreeBuilder builder, int sequence, string cssClass, object content)
		{
			builder.OpenRegion(sequence);
			builder.OpenElement(0, "td");
			if (cssClass != null) builder.AddAttribute(1, "class", cssClass);
			builder.AddContent(2, content);
			builder.CloseElement();
			builder.CloseRegion();
		}


		/// <summary>
		/// Generic over the bound type so one helper serves both BookingNo and PaidAmount. Unlike
		/// AddTextBox it always sets readonly. Value, ValueChanged and ValueExpression together
		/// form the two-way binding the input component expects.
		/// </summary>
		private void AddNumberBox<TValue>(RenderTreeBuilder builder, int sequence, string label, string formGroupClass, TValue value, Action<TValue> valueChanged, Expression<Func<TValue>> valueExpression)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<NumberBox<TValue>>(0);
			builder.AddAttribute(1, "Label", label);
			builder.AddAttribute(2, "FormGroupClass", formGroupClass);
			builder.AddAttribute(3, "readonly", true);
			builder.AddAttribute(4, "Value", value);
			builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
			builder.AddAttribute(6, "ValueExpression", valueExpression);
			builder.CloseComponent();
			builder.CloseRegion();
		}


		private void AddTextBox(RenderTreeBuilder builder, int sequence, string label, string formGroupClass, bool readOnly, string value, Action<string> valueChanged, Expression<Func<string>> valueExpression)
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<TextBox>(0);
			builder.AddAttribute(1, "Label", label);
			builder.AddAttribute(2, "FormGroupClass", formGroupClass);
			if (readOnly) builder.AddAttribute(3, "readonly", true);
			builder.AddAttribute(4, "Value", value);
			builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
			builder.AddAttribute(6, "ValueExpression", valueExpression);
			builder.CloseComponent();
			builder.CloseRegion();
		}


		/// <summary>
		/// Wraps a read-only InputDate in a col-md-3 column with a label. Together with the col-3
		/// booking number, the three dates fill one twelve-column row.
		/// </summary>
		private void AddDateField(RenderTreeBuilder builder, int sequence, string label, DateTime value, Action<DateTime> valueChanged, Expression<Func<DateTime>> valueExpression)
		{
			builder.OpenRegion(sequence);
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "col-md-3 pl-2");
			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "form-group p-0 mb-4");
			builder.OpenElement(4, "label");
			builder.AddContent(5, label);
			builder.CloseElement();
			builder.OpenComponent<InputDate<DateTime>>(6);
			builder.AddAttribute(7, "class", InputClass);
			builder.AddAttribute(8, "readonly", true);
			builder.AddAttribute(9, "Value", value);
			builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create(this, valueChanged));
			builder.AddAttribute(11, "ValueExpression", valueExpression);
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseRegion();
		}


		/// <summary>
		/// The mode word is written into a static markup input rather than a bound component, so it
		/// only displays the given text and has no binding.
		/// </summary>
		private void AddPaymentMode(RenderTreeBuilder builder, int sequence, string columnClass, string mode)
		{
			builder.OpenRegion(sequence);
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", columnClass);
			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "form-group p-0 mb-4");
			builder.OpenElement(4, "label");
			builder.AddContent(5, Localizer["Payment Mode"].Value);
			builder.CloseElement();
			builder.AddMarkupContent(6, $"<input class=\"{InputClass}\" type=\"text\" value=\"{mode}\" readonly>");
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseRegion();
		}


		/// <summary>
		/// onClick is wrapped in an EventCallback tied to this component, so the component
		/// re-renders after the handler's task completes.
		/// </summary>
		private void AddButton(RenderTreeBuilder builder, int sequence, string text, Func<Task> onClick)
		{
			builder.OpenRegion(sequence);
			builder.OpenElement(0, "button");
			builder.AddAttribute(1, "type", "button");
			builder.AddAttribute(2, "class", ButtonClass);
			builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
			builder.AddContent(4, text);
			builder.CloseElement();
			builder.CloseRegion();
		}


		protected override async Task OnInitializedAsync()
		{
			// An Id of 0 skips the fetch and keeps the empty model. A null response also keeps the
			// current model through the ?? fallback.
			if (Id != 0) Model = await RestService.GetAsync<BookingDetailViewModel>("receptionist/get", $"id={Id}", false) ?? Model;
		}


		private async Task Cancel(int id)
		{
			// After a successful delete the whole booking is fetched again, so the rows and the
			// summary show the cancelled line. On failure, or if the reload returns null, the page
			// keeps what it already shows.
			if (await RestService.DeleteAsync("receptionist/cancel-single", id, true))
			{
				Model = await RestService.GetAsync<BookingDetailViewModel>("receptionist/get", $"id={Id}", false) ?? Model;
			}
		}


		private async Task CancelBooking()
		{
			// Cancels by Model.Details.BookingID rather than the route Id, and leaves the page
			// only if the delete reports success.
			if (await RestService.DeleteAsync("receptionist/cancel-booking", Model.Details.BookingID, true))
			{
				Nav.NavigateTo("bookings");
			}
		}


		private async Task CheckedIn()
		{
			// Posts the current details. A null result means no message and no navigation, so the
			// page stays as it was.
			var result = await RestService.PostAsync<SuccessResponse, BookingListViewModel>("receptionist/checked-in", Model.Details, true);
			if (result != null)
			{
				// The response message is used as a localization key, and the success message is
				// shown before navigating away.
				await JS.SuccessMessage(Localizer[result.ResponseMessage], result.ResponseTitle);
				Nav.NavigateTo("bookings");
			}
		}

	}
}
