/*
 * Renders a login form and, once data-annotation validation passes, posts the entered credentials
 * to the auth/login endpoint through IRestService. A non-null response is handed to the local
 * authentication state provider to mark the user as signed in. The page then navigates to the
 * optional RedirectURL route segment. IsLocalUrl checks that redirect first: a target that cannot
 * be parsed, or whose scheme and server differ from the app's base URI, is replaced by the root
 * path. LoginModel is the one object read by the form, its two input bindings and the login
 * request.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.Component;
using Galvelin.Component.Services;
using Galvelin.CommonModel;
using Galvelin.Shared.Resources;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Web
{
    [Layout(typeof(WebLayout))]
    [Route("/login")]
    [Route("/login/{RedirectURL}")]
    public class Login : ComponentBase
    {
        /// <summary>
        /// The EditForm model, both input binders, both validation expressions and the POST in
        /// HandleLogin all read this same instance.
        /// </summary>
        private LoginRequestModel LoginModel = new LoginRequestModel();

        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private IRestService RestService { get; set; }

        /// <summary>
        /// Filled from the single path segment after /login; null when the page is reached through
        /// the plain /login route.
        /// </summary>
        [Parameter] public string RedirectURL { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so the renderer can match output between renders
            // by source position; keep them constant and unique within this method when editing.
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", LoginModel);
            // EditForm calls HandleLogin only when validation of LoginModel succeeds; invalid
            // input shows messages and never reaches the POST.
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleLogin));
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // Checks LoginModel against its data-annotation attributes and feeds the results
                // to the ValidationMessage components below.
                form.OpenComponent<DataAnnotationsValidator>(4);
                form.CloseComponent();
                form.AddMarkupContent(5, "\r\n\t");
                form.OpenElement(6, "div");
                form.AddAttribute(7, "class", "simple-login-container");
                form.AddMarkupContent(8, "<h2 class=\"login-text text-center\"> Log in to enjoy your member rates</h2>\r\n\t\t");

                form.OpenElement(9, "div");
                form.AddAttribute(10, "class", "row login-container");
                form.OpenElement(11, "div");
                form.AddAttribute(12, "class", "col-md-12 form-group login-group");
                form.OpenElement(13, "input");
                form.AddAttribute(14, "type", "text");
                form.AddAttribute(15, "class", "form-control");
                form.AddAttribute(16, "placeholder", "Email Address");
                form.AddAttribute(17, "value", BindConverter.FormatValue(LoginModel.Username));
                // The binder writes the input's text into LoginModel.Username on the browser's
                // change event rather than on each keystroke.
                form.AddAttribute(18, "onchange", EventCallback.Factory.CreateBinder(this, value => LoginModel.Username = value, LoginModel.Username));
                // Tells the renderer that this change event updates the value attribute, so its
                // tracked copy stays in step with what the user typed.
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.AddMarkupContent(19, "\r\n\t\t\t\t");
                form.OpenElement(20, "div");
                form.AddAttribute(21, "class", "form-control-validation");
                form.OpenComponent<ValidationMessage<string>>(22);
                // The expression picks which field's messages appear; it must point at the same
                // property the input above binds.
                form.AddAttribute(23, "For", (Expression<Func<string>>)(() => LoginModel.Username));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
                form.AddMarkupContent(24, "\r\n\t\t");

                form.OpenElement(25, "div");
                form.AddAttribute(26, "class", "row");
                form.OpenElement(27, "div");
                form.AddAttribute(28, "class", "col-md-12 form-group login-group");
                form.OpenElement(29, "input");
                form.AddAttribute(30, "type", "password");
                form.AddAttribute(31, "placeholder", "Password");
                form.AddAttribute(32, "class", "form-control");
                form.AddAttribute(33, "value", BindConverter.FormatValue(LoginModel.Password));
                // Same change-event binding as the username field, writing into
                // LoginModel.Password.
                form.AddAttribute(34, "onchange", EventCallback.Factory.CreateBinder(this, value => LoginModel.Password = value, LoginModel.Password));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.AddMarkupContent(35, "\r\n\t\t\t\t");
                form.OpenElement(36, "div");
                form.AddAttribute(37, "class", "form-control-validation");
                form.OpenComponent<ValidationMessage<string>>(38);
                form.AddAttribute(39, "For", (Expression<Func<string>>)(() => LoginModel.Password));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
                form.AddMarkupContent(40, "\r\n\r\n\t\t");

                form.AddMarkupContent(41, "<div class=\"custom-control custom-checkbox ml-3\"><input type=\"checkbox\" class=\"custom-control-input \" id=\"defaultUnchecked\">\r\n\t\t\t<label class=\"custom-control-label \" for=\"defaultUnchecked\">Save Password</label>\r\n\t\t\t<span class=\"mr-3\" style=\"float: right;\">Forgot Password</span></div>\r\n\r\n\t\t");
                // This submit input triggers EditForm's validation and, on success, HandleLogin.
                form.AddMarkupContent(42, "<div class=\"row\"><div class=\"col-md-12 form-group mb-0\"><input type=\"submit\" class=\" btn-block btn-login my-3\" value=\"Login\"></div></div>\r\n\t\t");
                form.AddMarkupContent(43, "<a href=\"sign-up\"><hr class=\"hr-text hr-text-reg\" data-content=\"Don’t have an account?\"></a>\r\n\r\n\t\t");

                form.OpenElement(44, "div");
                form.AddAttribute(45, "class", "row login-end");
                form.OpenElement(46, "div");
                form.AddAttribute(47, "class", "col-md-12");
                form.OpenElement(48, "input");
                form.AddAttribute(49, "type", "button");
                form.AddAttribute(50, "class", "btn-block btn-signup");
                form.AddAttribute(51, "value", "Sign Up Now");
                // The input is of type button, not submit, so it navigates to sign-up, resolved
                // against the base URI, without validating or submitting the form.
                form.AddAttribute(52, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("sign-up")));
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs only after validation passes. A null response from PostAsync ends the method with
        /// the user still on the page and nothing changed.
        /// </summary>
        private async Task HandleLogin()
        {
            var response = await RestService.PostAsync<LoginResponseModel, LoginRequestModel>("auth/login", LoginModel, true);
            if (response != null)
            {
                // The cast requires the registered AuthenticationStateProvider to be a
                // LocalAuthenticationStateProvider; any other type throws InvalidCastException
                // here. The call is awaited before navigating, so marking finishes before the page
                // changes.
                await ((LocalAuthenticationStateProvider)AuthenticationStateProvider).MarkUserAsAuthenticated(response);
                // A null RedirectURL is first set to "/" and then checked. For example, a segment
                // "account" resolves to the app's own host and is followed, while an absolute
                // address on another host fails the check and the user goes to "/".
                Nav.NavigateTo(IsLocalUrl(RedirectURL ?? (RedirectURL = "/")) ? RedirectURL : "/");
            }
        }

        /// <summary>
        /// Resolves url against the base URI with ToAbsoluteUri, so relative paths become absolute
        /// on the app's host. Returns true only when the scheme, host and port of the result equal
        /// those of Nav.BaseUri, compared without regard to case.
        /// </summary>
        private bool IsLocalUrl(string url)
        {
            Uri target;
            try
            {
                target = Nav.ToAbsoluteUri(url);
            }
            catch (UriFormatException)
            {
                // A string that cannot form a URI counts as not local, so the caller falls back to
                // "/".
                return false;
            }
            var baseUri = new Uri(Nav.BaseUri);
            return Uri.Compare(target, baseUri, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0;
        }
    }
}
