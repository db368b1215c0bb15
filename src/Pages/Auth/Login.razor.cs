/*
 * Builds the login page's markup directly with a RenderTreeBuilder. An EditForm is bound to
 * loginModel, checks data annotations and calls HandleLogin only on a valid submit. Which fields
 * appear depends on state that HandleLogin sets. While hasBranch is false the form shows username
 * and password inputs. Afterwards it shows a client selector plus a branch selector filtered by
 * the chosen client when Clients is set, or a single unfiltered branch selector otherwise.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Galvelin.CommonModel;
using Galvelin.Component;

namespace Galvelin.Client.Pages.Auth
{
	/// <summary>
	/// Login component
	/// </summary>
	public partial class Login
	{
		/// <summary>
		/// Each sequence number identifies its call site, and the renderer diffs frames by them, so
		/// every literal must stay the same across renders and unique within its builder.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "container container-login animated fadeIn");
			builder.AddAttribute(2, "style", "display: block;");
			builder.OpenElement(3, "div");
			builder.AddAttribute(4, "class", "row no-gutters");
			builder.OpenElement(5, "div");
			builder.AddAttribute(6, "class", "col-lg-4 col-md-8 mx-auto offset-lg-4 mt-5  clearfix d-flex align-items-top justify-content-top justify-content-lg-end text-center");
			builder.OpenElement(7, "div");
			builder.AddAttribute(8, "class", "w-100 pt-lg-5 pt-3");

			builder.OpenElement(9, "img");
			builder.AddAttribute(10, "src", "assets/img/logo-1.png");
			builder.AddAttribute(11, "alt", "Logo");
			// Clicking the logo navigates to the root route.
			builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("/")));
			builder.AddAttribute(13, "class", "d-block mx-auto   w-100 logo-1");
			builder.CloseElement();
			builder.AddMarkupContent(14, "\n\t\t\t\t");
			builder.AddMarkupContent(15, "<h3 class=\"text-center  login-title mt-lg-4 mt-3\">Sign in to your account</h3>\n\n\t\t\t\t");

			// EditForm runs validation on submit and invokes HandleLogin only when the model
			// passes; an invalid submit just shows the summary and field messages.
			builder.OpenComponent<EditForm>(16);
			builder.AddAttribute(17, "Model", loginModel);
			builder.AddAttribute(18, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleLogin));
			// This fragment is evaluated again on every render, so the branch taken below always
			// follows the current hasBranch and Clients values.
			builder.AddAttribute(19, "ChildContent", (RenderFragment<EditContext>)(context => form =>
			{
				// Without this validator the data-annotation attributes on LoginRequestModel would
				// not be checked.
				form.OpenComponent<DataAnnotationsValidator>(20);
				form.CloseComponent();
				form.AddMarkupContent(21, "\n\t\t\t\t\t");
				form.OpenComponent<ValidationSummary>(22);
				form.CloseComponent();
				form.AddMarkupContent(23, "\n\t\t\t\t\t");

				form.OpenElement(24, "div");
				form.AddAttribute(25, "class", "login-form mt-5");
				// Credential step. Once hasBranch is set these inputs are no longer rendered, but
				// the typed values stay in loginModel and are posted again with the selection.
				if (!hasBranch)
				{
					form.OpenElement(26, "div");
					form.AddAttribute(27, "class", "input-group");
					form.AddMarkupContent(28, "<div class=\"input-group-prepend border\"><span class=\"input-group-text bg-white border-0 rounded-cu pr-3 pl-4\"><img src=\"assets/img/icon-user.png\" class=\"d-block w-100\" alt=\"Icon\"></span></div>\n\t\t\t\t\t\t\t\t");
					form.OpenComponent<InputText>(29);
					form.AddAttribute(30, "Class", "form-control  large-text  border-left-0");
					form.AddAttribute(31, "placeholder", "Username or email");
					form.AddAttribute(32, "Value", loginModel.Username);
					// Value, ValueChanged and ValueExpression together form the two-way binding;
					// ValueExpression tells the EditContext which field a validation message
					// belongs to.
					form.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => loginModel.Username = value));
					form.AddAttribute(34, "ValueExpression", (Expression<Func<string>>)(() => loginModel.Username));
					form.CloseComponent();
					form.AddMarkupContent(35, "\n\t\t\t\t\t\t\t\t");
					form.OpenElement(36, "div");
					form.AddAttribute(37, "class", "form-control-validation");
					form.OpenComponent<ValidationMessage<string>>(38);
					form.AddAttribute(39, "For", (Expression<Func<string>>)(() => loginModel.Username));
					form.CloseComponent();
					form.CloseElement();
					form.CloseElement();
					form.AddMarkupContent(40, "\n\t\t\t\t\t\t\t");

					form.OpenElement(41, "div");
					form.AddAttribute(42, "class", "input-group mt-4");
					form.AddMarkupContent(43, "<div class=\"input-group-prepend border\"><span class=\"input-group-text bg-white border-0 rounded-cu pr-3 pl-4\"><img src=\"assets/img/icon-lock.png\" class=\"d-block w-100\" alt=\"Icon\"></span></div>\n\t\t\t\t\t\t\t\t");
					form.OpenComponent<InputText>(44);
					form.AddAttribute(45, "Id", "password");
					// type is not an InputText parameter, so it passes through as an HTML
					// attribute and masks the typed password.
					form.AddAttribute(46, "type", "password");
					form.AddAttribute(47, "placeholder", "Password");
					form.AddAttribute(48, "Class", "form-control large-text border-left-0");
					form.AddAttribute(49, "Value", loginModel.Password);
					form.AddAttribute(50, "ValueChanged", EventCallback.Factory.Create<string>(this, value => loginModel.Password = value));
					form.AddAttribute(51, "ValueExpression", (Expression<Func<string>>)(() => loginModel.Password));
					form.CloseComponent();
					form.AddMarkupContent(52, "\n\t\t\t\t\t\t\t\t");
					form.OpenElement(53, "div");
					form.AddAttribute(54, "class", "form-control-validation");
					form.OpenComponent<ValidationMessage<string>>(55);
					form.AddAttribute(56, "For", (Expression<Func<string>>)(() => loginModel.Password));
					form.CloseComponent();
					form.CloseElement();
					form.CloseElement();
				}
				else if (Clients != null)
				{
					form.OpenElement(57, "div");
					form.AddAttribute(58, "class", "form-group form-floating-label");
					form.AddMarkupContent(59, "<label for=\"ClientID\" class=\"placeholder\">Client</label>\n\t\t\t\t\t\t\t\t\t");
					form.OpenComponent<CustomSelect<int>>(60);
					form.AddAttribute(61, "Id", "ClientID");
					form.AddAttribute(62, "Class", "form-control");
					form.AddAttribute(63, "Value", loginModel.ClientID);
					// Picking a client updates ClientID; the callback re-renders the component,
					// which re-filters the branch options below.
					form.AddAttribute(64, "ValueChanged", EventCallback.Factory.Create<int>(this, value => loginModel.ClientID = value));
					form.AddAttribute(65, "ValueExpression", (Expression<Func<int>>)(() => loginModel.ClientID));
					form.AddAttribute(66, "ChildContent", (RenderFragment)(options =>
					{
						// Every iteration reuses the same sequence numbers, which is allowed;
						// without keys the diff matches options by position.
						foreach (var client in Clients)
						{
							options.OpenElement(67, "option");
							options.AddAttribute(68, "value", client.ID);
							options.AddContent(69, client.Value);
							options.CloseElement();
						}
					}));
					form.CloseComponent();
					form.CloseElement();
					form.AddMarkupContent(70, "\n\t\t\t\t\t\t\t\t");

					form.OpenElement(71, "div");
					form.AddAttribute(72, "class", "form-group form-floating-label");
					form.AddMarkupContent(73, "<label for=\"BranchID\" class=\"placeholder\">Branch</label>\n\t\t\t\t\t\t\t\t\t");
					form.OpenComponent<CustomSelect<int>>(74);
					form.AddAttribute(75, "Id", "BranchID");
					form.AddAttribute(76, "Class", "form-control");
					form.AddAttribute(77, "Value", loginModel.BranchID);
					form.AddAttribute(78, "ValueChanged", EventCallback.Factory.Create<int>(this, value => loginModel.BranchID = value));
					form.AddAttribute(79, "ValueExpression", (Expression<Func<int>>)(() => loginModel.BranchID));
					form.AddAttribute(80, "ChildContent", (RenderFragment)(options =>
					{
						// Only branches whose ParentID equals the selected ClientID are offered;
						// e.g. with ClientID 3 a branch with ParentID 3 appears and one with
						// ParentID 4 does not.
						foreach (var branch in Branches.Where(b => b.ParentID == loginModel.ClientID))
						{
							options.OpenElement(81, "option");
							options.AddAttribute(82, "value", branch.ID);
							options.AddContent(83, branch.Value);
							options.CloseElement();
						}
					}));
					form.CloseComponent();
					form.CloseElement();
				}
				else
				{
					// Reached when hasBranch is set but the reply listed no clients; every branch
					// is offered unfiltered.
					form.OpenElement(84, "div");
					form.AddAttribute(85, "class", "form-group form-floating-label");
					form.AddMarkupContent(86, "<label for=\"BranchID\" class=\"placeholder\">Branch</label>\n\t\t\t\t\t\t\t\t\t");
					form.OpenComponent<CustomSelect<int>>(87);
					form.AddAttribute(88, "Id", "BranchID");
					form.AddAttribute(89, "Class", "form-control");
					form.AddAttribute(90, "Value", loginModel.BranchID);
					form.AddAttribute(91, "ValueChanged", EventCallback.Factory.Create<int>(this, value => loginModel.BranchID = value));
					form.AddAttribute(92, "ValueExpression", (Expression<Func<int>>)(() => loginModel.BranchID));
					form.AddAttribute(93, "ChildContent", (RenderFragment)(options =>
					{
						foreach (var branch in Branches)
						{
							options.OpenElement(94, "option");
							options.AddAttribute(95, "value", branch.ID);
							options.AddContent(96, branch.Value);
							options.CloseElement();
						}
					}));
					form.CloseComponent();
					form.CloseElement();
				}
				// The one submit button sits outside the conditional, so the same form submits
				// both the credential step and the selection step.
				form.AddMarkupContent(97, "<div class=\"row form-sub mt-4\"><div class=\"col-md-6 clearfix d-flex align-items-center justify-content-start\"></div>\n\t\t\t\t\t\t\t<div class=\"col-md-6 clearfix d-flex align-items-center justify-content-end mt-4 mt-md-0\"><button type=\"submit\" class=\"btn rounded btn-secondary pt-3 pb-3 pl-5 pr-5 w-100 w-md-auto\">Sign In</button></div></div>");
				form.CloseElement();
			}));
			builder.CloseComponent();

			// Closes the four nested divs opened at the top, innermost first.
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
		}
	}
}
