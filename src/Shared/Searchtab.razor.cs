/*
 * Renders one room-search form twice, as a header panel and as a bar that starts above the
 * viewport, and both feed a single SearchRoomPostModel. Dates and guest counts live in page-script
 * widgets. On submit, the component hands script a reference to itself, and script calls
 * GetBookingDate and GetMemberCount to copy those values into the model. Dates and promocode are
 * then validated, the model is stored in local storage under "SearchData", the reservation page is
 * opened and OnSearch is raised. On initialization a stored search is reloaded and pushed back
 * into the script widgets.
 */
using System;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using Galvelin.Component.Helpers;

namespace Galvelin.Client.Shared
{
	public class BookingTab : ComponentBase
	{
		/// <summary>
		/// Holds the last accepted search under "SearchData". It is read in OnInitializedAsync and
		/// written only by a Submit that passed both checks.
		/// </summary>
		[Inject] private ILocalStorageService _localStorage { get; set; }
		[Inject] private IJSRuntime JS { get; set; }
		[Inject] private IStringLocalizer<Resource> Localizer { get; set; }
		[Inject] private NavigationManager Nav { get; set; }
		[Inject] private IRestService RestService { get; set; }

		/// <summary>
		/// Raised last in Submit, after the model is stored and navigation is requested, and only
		/// when validation passed.
		/// </summary>
		[Parameter]
		public EventCallback OnSearch { get; set; }

		/// <summary>
		/// One instance is shared by both forms, so the two promocode boxes bind to the same
		/// property. Dates and counts arrive only through the script callbacks, never from the
		/// inputs directly.
		/// </summary>
		SearchRoomPostModel Model = new SearchRoomPostModel();

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Booking panel shown in the page header
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "col-lg-4 col-sm-12 py-4 header-booking text-center white-font font-header");
			builder.AddMarkupContent(2, "<h2 class=\"my-lg-3\"> Book Now</h2>\r\n\t");
			builder.OpenElement(3, "div");
			builder.AddAttribute(4, "class", "mt-4 w-100");
			builder.OpenElement(5, "div");
			builder.AddAttribute(6, "class", "row mb-4");
			builder.OpenElement(7, "div");
			builder.AddAttribute(8, "class", "col-6 px-0 check-in-data position-relative");
			// Keypresses are refused, so the date text can only come from the script calendar. The
			// value reaches the model through GetBookingDate, not by binding.
			builder.AddMarkupContent(9, "<input class=\"form-control pl-3 checkindate\" type=\"text\" placeholder=\"Check In\" id=\"textRangeFrom-1\" autocomplete=\"off\" onkeypress=\"return false;\">\r\n\t\t\t\t");
			builder.OpenElement(10, "span");
			builder.AddAttribute(11, "class", "two-inputs pl-1");
			builder.OpenElement(12, "i");
			builder.AddAttribute(13, "class", "fa fa-sign-in ");
			// Element ids ending in "-1" belong to the header panel. The scroll bar uses the same
			// ids without the suffix.
			builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowCalender("textRangeFrom-1")));
			builder.AddAttribute(15, "aria-hidden", "true");
			builder.AddAttribute(16, "style", "color:#666666;");
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(17, "\r\n\t\t\t");
			builder.OpenElement(18, "div");
			builder.AddAttribute(19, "class", "col-6 pl-2 pr-0 check-out-data");
			builder.AddMarkupContent(20, "<input class=\"form-control pl-3 checkoutdate\" type=\"text\" placeholder=\"Check-Out\" id=\"textRangeTo-1\" autocomplete=\"off\" onkeypress=\"return false;\">\r\n\t\t\t\t");
			builder.OpenElement(21, "span");
			builder.AddAttribute(22, "class", "two-inputs pl-1");
			builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowCalender("textRangeTo-1")));
			builder.AddAttribute(24, "id", "btnRangeTo-1");
			builder.AddMarkupContent(25, "<i class=\"fa fa-sign-out\" aria-hidden=\"true\" style=\"color:#666666;\"></i>");
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(26, "\r\n\t\t");
			builder.OpenElement(27, "div");
			builder.AddAttribute(28, "class", "col-12 px-0 mb-4 position-relative");
			builder.OpenElement(29, "input");
			builder.AddAttribute(30, "type", "button");
			builder.AddAttribute(31, "class", "form-control pl-3 popupReturn");
			builder.AddAttribute(32, "value", "Guests");
			builder.AddAttribute(33, "id", "popupReturn");
			// The guests button opens a script popup. The counts chosen there are not bound here
			// and are read back in Submit.
			builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowPopup));
			builder.AddAttribute(35, "style", "text-align: left");
			builder.AddAttribute(36, "autocomplete", "off");
			builder.CloseElement();
			builder.AddMarkupContent(37, "\r\n\t\t\t");
			builder.OpenElement(38, "span");
			builder.AddAttribute(39, "class", "two-inputs pl-1 popupReturn");
			builder.OpenElement(40, "i");
			builder.AddAttribute(41, "class", "fa fa-user-o");
			builder.AddAttribute(42, "aria-hidden", "true");
			builder.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowPopup));
			builder.AddAttribute(44, "style", "color:#666666;");
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(45, "\r\n\t\t");
			builder.OpenElement(46, "div");
			builder.AddAttribute(47, "class", "col-12 px-0 mb-4 position-relative");
			builder.OpenElement(48, "input");
			builder.AddAttribute(49, "type", "text");
			builder.AddAttribute(50, "class", "form-control pl-3");
			builder.AddAttribute(51, "placeholder", "Promocode");
			builder.AddAttribute(52, "autocomplete", "off");
			builder.AddAttribute(53, "value", BindConverter.FormatValue(Model.Promocode));
			// The binder writes the changed text into Model.Promocode. SetUpdatesAttributeName
			// marks "value" as updated by the element, which makes the binding two-way.
			builder.AddAttribute(54, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Promocode = value, Model.Promocode));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.AddMarkupContent(55, "\r\n\t\t\t");
			builder.AddMarkupContent(56, "<span class=\"two-inputs pl-1\"><i class=\"fa fa-gift\" aria-hidden=\"true\" style=\"color:#666666;\"></i></span>");
			builder.CloseElement();
			builder.AddMarkupContent(57, "\r\n\t\t");
			builder.OpenElement(58, "button");
			builder.AddAttribute(59, "type", "button");
			builder.AddAttribute(60, "class", " btn-find-room btn-lg btn-block");
			// Type 1 tells Submit to read dates from the header panel's "-1" fields.
			builder.AddAttribute(61, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await Submit(1)));
			builder.AddMarkupContent(62, "\r\n\t\t\tFind Room\r\n\t\t");
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(63, "\r\n\r\n\r\n\r\n");

			// Booking bar shown while scrolling
			builder.OpenElement(64, "div");
			builder.AddAttribute(65, "class", "scroll-navbar  mx-auto");
			builder.AddAttribute(66, "id", "booking-bar");
			// The bar starts positioned 200px above the top of the viewport.
			builder.AddAttribute(67, "style", "top:-200px");
			builder.OpenElement(68, "div");
			builder.AddAttribute(69, "class", "navbar-booking  w-100");
			builder.OpenElement(70, "div");
			builder.AddAttribute(71, "class", " py-4 header-booking-onscroll  text-center white-font font-header");
			builder.OpenElement(72, "form");
			builder.AddAttribute(73, "class", "mt-1  w-100 row ");
			builder.AddMarkupContent(74, "<h2 class=\"my-auto\"> Book Now</h2>\r\n\t\t\t\t");
			builder.OpenElement(75, "div");
			builder.AddAttribute(76, "class", "px-0 check-in-data position-relative ml-3");
			builder.AddMarkupContent(77, "<input type=\"text\" class=\"form-control pl-3 checkindate\" placeholder=\"Check In\" id=\"textRangeFrom\" autocomplete=\"off\">\r\n\t\t\t\t\t");
			builder.OpenElement(78, "span");
			builder.AddAttribute(79, "class", "two-inputs pl-1");
			builder.AddAttribute(80, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowCalender("textRangeFrom")));
			builder.AddMarkupContent(81, "<i class=\"fa fa-sign-in \" aria-hidden=\"true\"></i>");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(82, "\r\n\t\t\t\t");
			builder.OpenElement(83, "div");
			builder.AddAttribute(84, "class", " pr-0 check-out-data position-relative ml-3");
			builder.AddMarkupContent(85, "<input type=\"text\" class=\"form-control pl-3 checkoutdate\" placeholder=\"Check-Out\" id=\"textRangeTo\" autocomplete=\"off\">\r\n\t\t\t\t\t");
			builder.OpenElement(86, "span");
			builder.AddAttribute(87, "class", "two-inputs pl-1");
			builder.AddAttribute(88, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowCalender("textRangeTo")));
			builder.AddMarkupContent(89, "<i class=\"fa fa-sign-out\" aria-hidden=\"true\"></i>");
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(90, "\r\n\r\n\t\t\t\t");
			builder.OpenElement(91, "div");
			builder.AddAttribute(92, "class", " px-0 mb-1 position-relative ml-3");
			builder.OpenElement(93, "input");
			builder.AddAttribute(94, "type", "button");
			builder.AddAttribute(95, "class", "form-control pl-3 popupReturn");
			builder.AddAttribute(96, "value", "Guests");
			builder.AddAttribute(97, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowPopup));
			builder.AddAttribute(98, "style", "text-align: left");
			builder.AddAttribute(99, "placeholder", "Guest");
			builder.AddAttribute(100, "id", "popupReturn1");
			builder.CloseElement();
			builder.AddMarkupContent(101, "\r\n\t\t\t\t\t");
			builder.OpenElement(102, "span");
			builder.AddAttribute(103, "class", "two-inputs pl-1 popupReturn");
			builder.OpenElement(104, "i");
			builder.AddAttribute(105, "class", "fa fa-user-o");
			builder.AddAttribute(106, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowPopup));
			builder.AddAttribute(107, "aria-hidden", "true");
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(108, "\r\n\t\t\t\t");
			builder.OpenElement(109, "div");
			builder.AddAttribute(110, "class", " px-0 mb-1 position-relative ml-3");
			builder.OpenElement(111, "input");
			builder.AddAttribute(112, "type", "text");
			builder.AddAttribute(113, "class", "form-control pl-3");
			builder.AddAttribute(114, "placeholder", "Promocode");
			builder.AddAttribute(115, "value", BindConverter.FormatValue(Model.Promocode));
			builder.AddAttribute(116, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Promocode = value, Model.Promocode));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			builder.AddMarkupContent(117, "\r\n\t\t\t\t\t");
			builder.AddMarkupContent(118, "<span class=\"two-inputs pl-1\"><i class=\"fa fa-gift\" aria-hidden=\"true\"></i></span>");
			builder.CloseElement();
			builder.AddMarkupContent(119, "\r\n\t\t\t\t");
			builder.OpenElement(120, "div");
			builder.AddAttribute(121, "class", " px-0 mb-1 position-relative ml-3");
			builder.OpenElement(122, "button");
			builder.AddAttribute(123, "type", "button");
			builder.AddAttribute(124, "class", "btn btn-find-room btn-lg btn-block");
			// Type 0 makes Submit read dates from this bar's own fields.
			builder.AddAttribute(125, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await Submit(0)));
			builder.AddMarkupContent(126, "\r\n\t\t\t\t\t\tFind Room\r\n\t\t\t\t\t");
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
		}

		/// <summary>
		/// The calendar script is started once, after the first render, because the date inputs it
		/// works on exist in the page only after rendering.
		/// </summary>
		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			if (firstRender)
			{
				await JS.InvokeVoidAsync("activeCalender");
			}
		}

		protected override async Task OnInitializedAsync()
		{
			// Returns null when nothing has been stored. In that case the model keeps its defaults
			// and the widgets are left untouched.
			var data = await _localStorage.GetItemAsync<SearchRoomPostModel>("SearchData");
			if (data is not null)
			{
				Model = data;
				// Using .Value is safe because Submit stores the model only after
				// CheckinValidityCheck has confirmed both dates. .Date passes both values at
				// midnight.
				await JS.InvokeVoidAsync("setCalenderValue", Model.CheckinDate.Value.Date, Model.CheckoutDate.Value.Date);
				await JS.InvokeVoidAsync("setMemberData", Model.Rooms, Model.Adults, Model.Childs);
			}
		}

		/// <summary>
		/// Called back from script with the picked dates as text. A date that cannot be read
		/// clears both, so validation refuses the search rather than sending earlier dates.
		/// </summary>
		[JSInvokable("GetBookingDate")]
		public void GetBookingDate(string checkin, string checkout)
		{
			try
			{
				// If checkin parses but checkout throws, checkin is already assigned, and the
				// catch clears it again. StateHasChanged runs only when both dates parse.
				Model.CheckinDate = Convert.ToDateTime(checkin);
				Model.CheckoutDate = Convert.ToDateTime(checkout);
				this.StateHasChanged();
			}
			catch
			{
				Model.CheckinDate = null;
				Model.CheckoutDate = null;
			}

		}
		/// <summary>
		/// Called back from script with the three counts as text. A failed parse is swallowed.
		/// </summary>
		[JSInvokable("GetMemberCount")]
		public void GetMemberCount(string rooms, string adults, string childs)
		{
			try
			{
				// Assignment order matters on failure. For example, adults "2" with childs "x"
				// sets Adults to 2, while Childs and Rooms keep their earlier values.
				Model.Adults = Convert.ToInt32(adults);
				Model.Childs = Convert.ToInt32(childs);
				Model.Rooms = Convert.ToInt32(rooms);
				this.StateHasChanged();
			}
			catch { }

		}
		/// <summary>
		/// Type selects which pair of date fields the script reads. It is 1 for the header panel
		/// and any other value for the scroll bar.
		/// </summary>
		private async Task Submit(int type)
		{
			// The script calls back through this reference before each call returns, so it is
			// released when the submit ends.
			using var self = DotNetObjectReference.Create(this);
			if (type == 1)
			{
				// Awaiting the script call means GetBookingDate has already updated Model by the
				// time the next line runs.
				await JS.InvokeVoidAsync("GetBookingDateFromTab", self);
			}
			else
			{
				await JS.InvokeVoidAsync("GetBookingDateFromStripe", self);
			}

			// Guest counts are read the same way for both forms, because both open the same popup.
			await JS.InvokeVoidAsync("GetMemberCountFromTab", self);

			// Dates are checked before the promocode, so the server lookup happens only for a
			// valid stay. Any failure shows its own message and returns before anything is stored
			// or navigated.
			var checkValidity = await CheckinValidityCheck();
			if (!checkValidity) return;
			var promocodeValidity = await PromocodeValidityCheck(Model.Promocode);
			if (!promocodeValidity) return;

			await _localStorage.SetItemAsync("SearchData", Model);
			// Passing false gives client-side navigation without reloading the application.
			Nav.NavigateTo("reservation", false);
			await OnSearch.InvokeAsync();
		}
		private async Task ShowPopup()
		{
			// Opens the guest-count popup handled entirely by script.
			await JS.InvokeVoidAsync("openHunterPopup");
		}
		private async Task ShowCalender(string id)
		{
			// Asks script to focus the given date input, which lets the calendar open for that
			// field.
			await JS.InvokeVoidAsync("AutoFocus", id);
		}
		/// <summary>
		/// Shows the count reduced by one, but never below zero for a positive input. For example,
		/// 3 shows "2" and 0 shows "0".
		/// </summary>
		private async Task Decrement(int decrement)
		{
			if (decrement > 0)
				decrement = decrement - 1;

			await JS.SuccessMessage(decrement.ToString(), "", "");
		}
		/// <summary>
		/// An empty or null code is normalized to "" and accepted. Otherwise the server is asked
		/// for the code's id.
		/// </summary>
		private async Task<bool> PromocodeValidityCheck(string promocode)
		{
			if (!string.IsNullOrEmpty(promocode))
			{
				var promocodeId = (await RestService.GetAsync<PromocodeDiscountModel>("booking/get-promocode-id", $"promocode={promocode}", false))?.PromocodeID;
				// A null response or a missing id yields null, which fails this test in the same
				// way as an id of zero or below.
				if (promocodeId is not null && promocodeId > 0)
					return true;

				await JS.ErrorMessage("Please check your promocode", "Promocode Not Valid");
				return false;
			}
			Model.Promocode = "";
			return true;
		}
		private async Task<bool> CheckinValidityCheck()
		{
			if (!Model.CheckinDate.HasValue || !Model.CheckoutDate.HasValue)
			{
				await JS.ErrorMessage("Please Fill Checkin and Checkout", "Required");
				return false;
			}

			// Both values may carry times of day, because they are parsed from script text.
			var stay = Model.CheckoutDate.Value - Model.CheckinDate.Value;
			// Days counts only whole days. Check-in on the 10th and check-out on the 11th gives 1
			// and is accepted. A stay of the same date, or one of 23 hours, gives 0 and is
			// rejected.
			if (stay.Days <= 0)
			{
				await JS.ErrorMessage("Please Enter Valid Checkin and Checkout date", "");
				return false;
			}
			return true;

		}


	}
}
