/*
 * Renders a sign-up page by building its render tree in code: promotional header markup, then an
 * EditForm whose child content lays out title, name, email, phone, country and password fields
 * bound to one SignupModel. Countries are fetched from the REST service during initialization, so
 * the first render shows the country select with only its placeholder. Data annotations on the
 * model drive validation, with a message beneath each field. On a valid submit the model is posted
 * for registration, and a non-null response signs the user in locally, navigates home and shows a
 * success message.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.CommonModel;
using Galvelin.Component;
using Galvelin.Component.Helpers;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Web
{
	[Route("/sign-up")]
	[Layout(typeof(WebLayout))]
	public class Registration : ComponentBase
	{
		[Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
		[Inject] private IJSRuntime JS { get; set; }
		[Inject] private IStringLocalizer<Resource> Localizer { get; set; }
		[Inject] private NavigationManager Nav { get; set; }
		[Inject] private IRestService RestService { get; set; }

		string CountryCode = "";

		/// <summary>
		/// Starts as an empty list so the first render, which can happen before the initialization
		/// fetch finishes, has something to iterate.
		/// </summary>
		List<IdnValuePair> Countries = new List<IdnValuePair>();

		/// <summary>
		/// Every binder closure reads and writes this one instance, and the EditForm builds its
		/// EditContext from it.
		/// </summary>
		SignupModel Model = new SignupModel();

		/// <summary>
		/// The first entry is the placeholder shown before any choice.
		/// </summary>
		static readonly string[] Titles = { "-Select-", "Mr", "Mrs", "Miss" };

		const string HeaderMarkup =
			"<div class=\"reg-header d-flex justify-content-between my-5\">" +
			"<div class=\"banner text-center\"><img src=\"/assets-web/images/icons/registration-best-price.png\" class=\"mb-3\">" +
			"<div class=\"ad-title\">BEST PRICE GUARANTEED</div>" +
			"<div class=\"ad-subtitle\">Up to 10% off all year round</div></div>" +
			"<div class=\"banner text-center\"><img src=\"/assets-web/images/icons/registration-offers.png\" class=\"mb-3\">" +
			"<div class=\"ad-title\">IRRESISTIBLE OFFERS</div>" +
			"<div class=\"ad-subtitle\">A discount of up to 30% that can be <br> combained with your member rate</div></div>" +
			"</div>";

		/// <summary>
		/// Sequence numbers are fixed literals so the renderer can match frames between renders and
		/// patch only what changed.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "container registration-section");
			builder.AddMarkupContent(2, HeaderMarkup);
			builder.AddMarkupContent(3, "<h2 class=\"reg-title text-center mb-5\"> Sign up to enjoy your member rate when booking</h2>");

			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "registration-form container-fluid");
			builder.OpenComponent<EditForm>(6);
			builder.AddAttribute(7, "class", "form");
			builder.AddAttribute(8, "Model", Model);
			builder.AddAttribute(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveAsync));
			// The EditContext argument is ignored; BuildFormContent reads Model directly, so each
			// render shows the current field values.
			builder.AddAttribute(10, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
			builder.CloseComponent();
			builder.CloseElement();

			builder.CloseElement();
		}

		void BuildFormContent(RenderTreeBuilder builder)
		{
			// Registers with the cascading EditContext, so both OnValidSubmit and the
			// ValidationMessage components depend on the model's annotations.
			builder.OpenComponent<DataAnnotationsValidator>(0);
			builder.CloseComponent();

			// Title
			builder.OpenRegion(1);
			// The region gives this field its own sequence space, so numbering restarts at 0
			// without clashing with the regions around it.
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "form-group");
			builder.AddMarkupContent(2, "<label for=\"inputState\">Title</label>");
			builder.OpenElement(3, "select");
			builder.AddAttribute(4, "id", "inputState");
			builder.AddAttribute(5, "class", "form-control");
			builder.AddAttribute(6, "value", BindConverter.FormatValue(Model.Title));
			builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, value => Model.Title = value, Model.Title));
			// Tells the renderer the browser already changes "value" when the user picks an
			// option, so it is not fought on the next diff.
			builder.SetUpdatesAttributeName("value");
			// Every option reuses sequences 8 to 10.
			foreach (var title in Titles)
			{
				// Each option's value is its text, but "-Select-" has an empty value, so choosing
				// it again leaves Title empty and the required check refuses it.
				builder.OpenElement(8, "option");
				builder.AddAttribute(9, "value", title == Titles[0] ? "" : title);
				builder.AddContent(10, title);
				builder.CloseElement();
			}
			builder.CloseElement();
			// Occupies sequences 10 to 13, one for each frame the helper adds.
			AddValidationMessage(builder, 10, () => Model.Title);
			builder.CloseElement();
			builder.CloseRegion();

			// Each group gets its own region sequence, 2 to 5 here, so fields appear in call
			// order.
			AddInputGroup(builder, 2, "First Name", "first-name", "text", "first-name", Model.FirstName, value => Model.FirstName = value, () => Model.FirstName);
			AddInputGroup(builder, 3, "Last Name", "Last-name", "text", "Last-name", Model.LastName, value => Model.LastName = value, () => Model.LastName);
			AddInputGroup(builder, 4, "Email Address", "inputEmail4", "email", "inputEmail4", Model.EmailAddress, value => Model.EmailAddress = value, () => Model.EmailAddress);
			AddInputGroup(builder, 5, "Phone Number", "inputZip", "text", "inputZip", Model.Phone, value => Model.Phone = value, () => Model.Phone);

			// Country
			builder.OpenRegion(6);
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "form-group ");
			builder.AddMarkupContent(2, "<label for=\"inputState\">Country</label>");
			builder.OpenElement(3, "select");
			builder.AddAttribute(4, "class", "form-control");
			builder.AddAttribute(5, "value", BindConverter.FormatValue(Model.CountryID));
			builder.AddAttribute(6, "onchange", EventCallback.Factory.CreateBinder(this, (int? value) => Model.CountryID = value, Model.CountryID));
			builder.SetUpdatesAttributeName("value");
			builder.OpenElement(7, "option");
			builder.AddContent(8, "--Select Country--");
			builder.CloseElement();
			foreach (IdnValuePair c in Countries)
			{
				builder.OpenElement(9, "option");
				// The option value is the country ID, which the int? binder parses back into
				// CountryID when selected.
				builder.AddAttribute(10, "value", c.ID);
				builder.AddContent(11, c.Value);
				builder.CloseElement();
			}
			builder.CloseElement();
			AddValidationMessage(builder, 12, () => Model.CountryID);
			builder.CloseElement();
			builder.CloseRegion();

			// "new-password" asks the browser to offer a new password instead of filling a saved
			// one.
			AddInputGroup(builder, 7, "Password", "inputAddress2", "password", "inputAddress2", Model.Password, value => Model.Password = value, () => Model.Password, autocomplete: "new-password");
			// An empty placeholder still adds the attribute, whereas the default null omits it.
			AddInputGroup(builder, 8, "Confirm Password", "inputAddress2", "password", "inputAddress2", Model.ConfirmPassword, value => Model.ConfirmPassword = value, () => Model.ConfirmPassword, placeholder: "");

			builder.AddMarkupContent(9, "<button type=\"submit\" class=\"btn  registration-btn mb-3\">Sign Up </button>");
		}

		/// <summary>
		/// Builds a label, an input bound through value and setValue, and a validation message for
		/// field, all inside a region at the given sequence. The optional attributes keep fixed
		/// sequences 7 and 8, so leaving one out does not shift the numbers of the frames after it.
		/// </summary>
		void AddInputGroup(RenderTreeBuilder builder, int sequence, string label, string labelFor, string type, string id,
			string value, Action<string> setValue, Expression<Func<string>> field, string autocomplete = null, string placeholder = null)
		{
			builder.OpenRegion(sequence);
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "form-group");
			builder.AddMarkupContent(2, $"<label for=\"{labelFor}\">{label}</label>");
			builder.OpenElement(3, "input");
			builder.AddAttribute(4, "type", type);
			builder.AddAttribute(5, "class", "form-control");
			builder.AddAttribute(6, "id", id);
			if (autocomplete != null)
				builder.AddAttribute(7, "autocomplete", autocomplete);
			if (placeholder != null)
				builder.AddAttribute(8, "placeholder", placeholder);
			builder.AddAttribute(9, "value", BindConverter.FormatValue(value));
			builder.AddAttribute(10, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
			builder.SetUpdatesAttributeName("value");
			builder.CloseElement();
			AddValidationMessage(builder, 11, field);
			builder.CloseElement();
			builder.CloseRegion();
		}

		/// <summary>
		/// Uses four consecutive sequences starting at sequence, e.g. 11 to 14 from AddInputGroup.
		/// TValue must match the field's type, such as string or int?, for ValidationMessage to
		/// locate it.
		/// </summary>
		static void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field)
		{
			builder.OpenElement(sequence, "div");
			builder.AddAttribute(sequence + 1, "class", "form-control-validation");
			builder.OpenComponent<ValidationMessage<TValue>>(sequence + 2);
			builder.AddAttribute(sequence + 3, "For", field);
			builder.CloseComponent();
			builder.CloseElement();
		}

		/// <summary>
		/// Once this completes the component renders again, filling the country select.
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
			Countries = await RestService.GetAsync<List<IdnValuePair>>("auth/get-countries", "", false);
		}

		/// <summary>
		/// Runs only after DataAnnotationsValidator finds no errors; a null response leaves the
		/// user on the form with their input intact.
		/// </summary>
		async Task SaveAsync()
		{
			var response = await RestService.PostAsync<LoginResponseModel, SignupModel>("auth/register", Model, true);

			if (response != null)
			{
				// The cast needs the registered provider to be a LocalAuthenticationStateProvider,
				// or it throws InvalidCastException. Marking the user first means the home page
				// renders as signed in.
				await ((LocalAuthenticationStateProvider)AuthenticationStateProvider).MarkUserAsAuthenticated(response);
				Nav.NavigateTo("/", false);

				// Shown after navigation has been requested, so the message appears over the home
				// page.
				await JS.SuccessMessage("Succeesfully Registered", " ", "");
			}
		}
	}
}
