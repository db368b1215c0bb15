/*
 * Renders the meetings page: a card for each hall, a carousel of events and an enquiry modal that
 * holds a contact form. OnInitializedAsync loads the hall and event lists through RestService,
 * asks for a render, and then calls the JavaScript function ActiveEventSlider. The form edits the
 * shared Model instance through change-event binders. EditForm runs DataAnnotationsValidator and
 * calls SaveAsync only when validation passes. SaveAsync posts the model, shows a confirmation
 * through JS and swaps in a fresh Model, so the next render shows empty fields.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using Galvelin.Shared.Tables;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using Galvelin.Component.Helpers;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Web
{
    /// <summary>
    /// Served at /meetings inside WebLayout; all of the page's markup comes from BuildRenderTree
    /// below.
    /// </summary>
    [Layout(typeof(WebLayout))]
    [Route("/meetings")]
    public class HallsWeb : ComponentBase
    {
        #region Dependency injections
        /// <summary>
        /// Called twice: to start the event carousel once the data has loaded, and to show the
        /// confirmation after an enquiry is posted.
        /// </summary>
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<Galvelin.Shared.Resources.Resource> Localizer { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        /// <summary>
        /// Every server call goes through this service: the two list fetches and the enquiry post.
        /// </summary>
        [Inject] private IRestService RestService { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Both lists start empty rather than null. The first render can run while
        /// OnInitializedAsync is still awaiting, and the foreach loops then have nothing to
        /// iterate. Each list is later replaced whole by the fetched result, not filled in place.
        /// </summary>
        public List<HallListModel> Hall = new List<HallListModel>();
        public List<EventListModel> Events = new List<EventListModel>();
        /// <summary>
        /// The single object behind the enquiry form. Each input's change binder writes one
        /// property here, EditForm validates it, and SaveAsync replaces it after a successful post.
        /// </summary>
        private ContactUs Model { get; set; } = new ContactUs();

        #endregion

        /// <summary>
        /// Emits three blocks in order: hall cards, the event carousel and the enquiry modal.
        /// Sequence numbers are tied to source position, so the same numbers repeat on every loop
        /// iteration. The diff matches old and new frames by these numbers, so they must stay
        /// constant and in source order when this method is edited.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Static banner with a heading and breadcrumb. It is added as one markup string
            // because none of it depends on data.
            builder.AddMarkupContent(0, "<div class=\"container my-4\"><div class=\"row justify-content-center\"><div class=\"col-lg-12 col-sm-12 header-banner-meetings text-center font-header w-100 \"><h1 class=\"white-font background-hotelName\"> MEETINGS & EVENTS </h1>\r\n\t\t\t<nav aria-label=\"breadcrumb\"><ol class=\"breadcrumb\"><li class=\"breadcrumb-item\"><a href=\"#\">Home</a></li>\r\n\t\t\t\t\t<li class=\"breadcrumb-item active\" aria-current=\"page\">Meetings</li></ol></nav></div></div></div>\r\n\r\n\r\n");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "meetings-card  container ");
            // One card per hall, in list order. An empty list leaves the meetings-card container
            // with no children.
            foreach (var hall in Hall)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "card my-5 mx-auto meeting-card");
                builder.AddAttribute(5, "style", "max-width: 58rem;");

                builder.OpenElement(6, "img");
                builder.AddAttribute(7, "class", "card-img-top");
                // FileName goes into src unchanged, so it must already be a usable URL or path.
                builder.AddAttribute(8, "src", hall.FileName);
                builder.AddAttribute(9, "alt", "Card image cap");
                builder.CloseElement();
                builder.AddMarkupContent(10, "\r\n            ");

                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "card-body meeting-card-body");
                builder.OpenElement(13, "h4");
                builder.AddContent(14, hall.HallName);
                builder.CloseElement();
                builder.AddMarkupContent(15, "\r\n                ");
                builder.OpenElement(16, "p");
                builder.AddAttribute(17, "class", "card-text meeting-card-text");
                // HallDescription is wrapped in MarkupString, so any HTML tags in it become real
                // elements instead of visible text.
                builder.AddContent(18, new MarkupString(hall.HallDescription));
                builder.CloseElement();
                builder.AddMarkupContent(19, "\r\n              ");
                // Every card gets an identical button. Through data-toggle and data-target it
                // opens the one modal whose class is bd-example-modal-lg, and it passes nothing
                // about which hall was clicked.
                builder.AddMarkupContent(20, "<button type=\"button\" data-toggle=\"modal\" class=\"btn-meeting\" data-target=\".bd-example-modal-lg\">ENQUIRY</button>");
                // Closes the card body; the CloseElement after it closes the card div opened at
                // sequence 3.
                builder.CloseElement();

                builder.CloseElement();
            }
            // Closes the meetings-card container opened before the loop.
            builder.CloseElement();
            builder.AddMarkupContent(21, "\r\n\r\n");

            builder.OpenElement(22, "section");
            builder.AddAttribute(23, "class", "container-fluid testimonial-section font-header pb-5 w-100");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "container w-100 p-0");
            builder.AddMarkupContent(26, "<div class=\"row flex-column align-items-center py-5\"><h2 class=\"sub-head mx-auto mb-2\">Events</h2>\r\n\t\t\t<span><img src=\"assets-web/images/img/sub-head-undrline.png\" alt class=\"mx-auto\"></span></div>\r\n\t\t");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", " owl-carousel owl-theme");
            // Container for the event slides. OnInitializedAsync calls ActiveEventSlider only
            // after the lists have been assigned and a render has been requested.
            builder.AddAttribute(29, "id", "event-slide");
            // One slide per event. It reuses sequence numbers 30 to 49 each time, as the hall loop
            // does with 3 to 20.
            foreach (var item in Events)
            {
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "item event-slider");
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "card events-card ");

                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "events-card-img");
                builder.OpenElement(36, "img");
                builder.AddAttribute(37, "class", "img-fluid");
                builder.AddAttribute(38, "alt", "100%x280");
                builder.AddAttribute(39, "src", item.FileName);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(40, "\r\n\t\t\t\t\t\t");

                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "card-body");
                builder.OpenElement(43, "h4");
                builder.AddAttribute(44, "class", "card-title");
                builder.AddContent(45, item.EventName);
                builder.CloseElement();
                builder.AddMarkupContent(46, "\r\n\t\t\t\t\t\t\t");
                builder.OpenElement(47, "p");
                builder.AddAttribute(48, "class", "card-text");
                // Description is rendered as raw HTML, the same as the hall description.
                builder.AddContent(49, new MarkupString(item.Description));
                builder.CloseElement();
                // Three closes in a row: the card body, the card and the slide item.
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes the carousel div, the inner container and then the section, matching the
            // three opens above.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(50, "\r\n\r\n\r\n");

            // Bootstrap-style modal, hidden until a hall card's ENQUIRY button targets it by its
            // bd-example-modal-lg class.
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "modal fade bd-example-modal-lg");
            builder.AddAttribute(53, "style", "max-width: 100%;");
            builder.AddAttribute(54, "tabindex", "-1");
            builder.AddAttribute(55, "role", "dialog");
            builder.AddAttribute(56, "aria-labelledby", "myLargeModalLabel");
            builder.AddAttribute(57, "aria-hidden", "true");
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "modal-dialog modal-lg ");
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "modal-content p-0");
            builder.AddMarkupContent(62, "<div class=\"modal-header room-modal-header  \"><h5 class=\"modal-title ml-auto \" id=\"exampleModalLabel\">Reach Out To Us</h5>\r\n                <button type=\"button\" class=\"close\" data-dismiss=\"modal\" aria-label=\"Close\"><span aria-hidden=\"true\">&times;</span></button></div>\r\n            ");

            // EditForm builds its EditContext from Model. The submit button triggers validation,
            // and OnValidSubmit calls SaveAsync only when no errors remain.
            builder.OpenComponent<EditForm>(63);
            builder.AddAttribute(64, "Model", Model);
            builder.AddAttribute(65, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveAsync));
            // The form body is built into its own builder, form, whose frames belong to EditForm's
            // child content. Its sequence numbers only need to stay fixed and ordered within this
            // lambda.
            builder.AddAttribute(66, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // Hooks data-annotation validation into the EditContext. Whatever validation
                // attributes ContactUs declares then decide whether submit reaches SaveAsync and
                // what each ValidationMessage shows.
                form.OpenComponent<DataAnnotationsValidator>(67);
                form.CloseComponent();
                form.AddMarkupContent(68, "\r\n                ");

                form.OpenElement(69, "div");
                form.AddAttribute(70, "class", "modal-body p-0 m-0");
                form.OpenElement(71, "div");
                form.AddAttribute(72, "class", "container mt-5 w-100");
                form.OpenElement(73, "div");
                form.AddAttribute(74, "class", "mb-4 mb-lg-0 contact-us");

                form.OpenElement(75, "div");
                form.AddAttribute(76, "class", "form-row");

                form.OpenElement(77, "div");
                form.AddAttribute(78, "class", "col-md-6 form-group ");
                form.OpenElement(79, "input");
                form.AddAttribute(80, "type", "text");
                form.AddAttribute(81, "name", "first-name");
                form.AddAttribute(82, "class", "form-control");
                form.AddAttribute(83, "id", "first-name");
                form.AddAttribute(84, "placeholder", "Your First Name");
                // The value/onchange pair is a two-way binding. value shows Model.FirstName, and
                // the binder writes the typed text back when the browser fires change, usually on
                // blur or Enter. SetUpdatesAttributeName tells the renderer that the browser
                // updates value through this event, which keeps its copy of the attribute in step
                // with what the user typed.
                form.AddAttribute(85, "value", BindConverter.FormatValue(Model.FirstName));
                form.AddAttribute(86, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.FirstName = value, Model.FirstName));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.AddMarkupContent(87, "\r\n                                    ");
                form.OpenComponent<ValidationMessage<string>>(88);
                // For names the field whose errors are listed here. It must point at the same
                // property as the binder above, or the messages will not match the input.
                form.AddAttribute(89, "For", (Expression<Func<string>>)(() => Model.FirstName));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(90, "\r\n                                ");

                form.OpenElement(91, "div");
                form.AddAttribute(92, "class", "col-md-6 form-group");
                form.OpenElement(93, "input");
                form.AddAttribute(94, "type", "text");
                form.AddAttribute(95, "class", "form-control");
                form.AddAttribute(96, "name", "last-name");
                form.AddAttribute(97, "id", "last-name");
                form.AddAttribute(98, "placeholder", "Your Last Name");
                // Same binding pattern as the first name, applied to LastName.
                form.AddAttribute(99, "value", BindConverter.FormatValue(Model.LastName));
                form.AddAttribute(100, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.LastName = value, Model.LastName));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.AddMarkupContent(101, "\r\n                                    ");
                form.OpenComponent<ValidationMessage<string>>(102);
                form.AddAttribute(103, "For", (Expression<Func<string>>)(() => Model.LastName));
                form.CloseComponent();
                form.CloseElement();

                form.CloseElement();
                form.AddMarkupContent(104, "\r\n                            ");

                form.OpenElement(105, "div");
                form.AddAttribute(106, "class", "form-row");

                form.OpenElement(107, "div");
                form.AddAttribute(108, "class", "col-md-6 form-group");
                form.OpenElement(109, "input");
                form.AddAttribute(110, "type", "number");
                form.AddAttribute(111, "name", "name");
                form.AddAttribute(112, "class", "form-control");
                form.AddAttribute(113, "id", "phone");
                form.AddAttribute(114, "placeholder", "Your Mobile");
                // The number input still hands the binder text, and the binder stores it in the
                // string Mobile property.
                form.AddAttribute(115, "value", BindConverter.FormatValue(Model.Mobile, CultureInfo.InvariantCulture));
                form.AddAttribute(116, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.Mobile = value, Model.Mobile, CultureInfo.InvariantCulture));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.AddMarkupContent(117, "\r\n                                    ");
                form.OpenComponent<ValidationMessage<string>>(118);
                form.AddAttribute(119, "For", (Expression<Func<string>>)(() => Model.Mobile));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(120, "\r\n                                ");

                form.OpenElement(121, "div");
                form.AddAttribute(122, "class", "col-md-6 form-group");
                form.OpenElement(123, "input");
                form.AddAttribute(124, "type", "email");
                form.AddAttribute(125, "class", "form-control");
                form.AddAttribute(126, "name", "email");
                form.AddAttribute(127, "id", "email");
                form.AddAttribute(128, "placeholder", "Your Email");
                // Email binds like the name fields. Beyond whatever ContactUs declares, type email
                // only adds the browser's own input hints.
                form.AddAttribute(129, "value", BindConverter.FormatValue(Model.Email));
                form.AddAttribute(130, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.Email = value, Model.Email));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.AddMarkupContent(131, "\r\n                                    ");
                form.OpenComponent<ValidationMessage<string>>(132);
                form.AddAttribute(133, "For", (Expression<Func<string>>)(() => Model.Email));
                form.CloseComponent();
                form.CloseElement();

                form.CloseElement();
                form.AddMarkupContent(134, "\r\n                            ");

                form.OpenElement(135, "div");
                form.AddAttribute(136, "class", "form-group");
                form.OpenElement(137, "textarea");
                form.AddAttribute(138, "class", "form-control");
                form.AddAttribute(139, "name", "message");
                form.AddAttribute(140, "placeholder", "Type Message");
                // The textarea binds the same way. Its change event fires when it loses focus, not
                // on each keystroke.
                form.AddAttribute(141, "value", BindConverter.FormatValue(Model.Message));
                form.AddAttribute(142, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.Message = value, Model.Message));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();
                form.AddMarkupContent(143, "\r\n                                ");
                form.OpenComponent<ValidationMessage<string>>(144);
                form.AddAttribute(145, "For", (Expression<Func<string>>)(() => Model.Message));
                form.CloseComponent();
                form.CloseElement();

                form.CloseElement();
                form.CloseElement();
                form.CloseElement();
                form.AddMarkupContent(146, "\r\n                ");
                // The only submit button. Because it is inside the EditForm, clicking it runs
                // validation first and OnValidSubmit only after that.
                form.AddMarkupContent(147, "<div class=\"modal-footer bg-light\"><button type=\"submit\" class=\"red-btn \" style=\"border: none; cursor: pointer;\">Submit</button></div>");
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs once when the page initializes. The hall request completes before the event request
        /// starts. StateHasChanged asks for a render with both loaded lists before
        /// ActiveEventSlider is invoked, and if either fetch throws, neither the render request nor
        /// the JS call is reached.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            Hall = await RestService.GetAsync<List<HallListModel>>("cms/get-hall", "", false);
            Events = await RestService.GetAsync<List<EventListModel>>("cms/get-event", "", false);
            StateHasChanged();
            await JS.InvokeVoidAsync("ActiveEventSlider");
        }

        /// <summary>
        /// Called by EditForm only after validation passes. The post's response is not read. If
        /// PostAsync throws, no confirmation appears and Model keeps what the user typed.
        /// </summary>
        private async Task SaveAsync()
        {
            await RestService.PostAsync<SuccessResponse, ContactUs>("cms/save-contact-us", Model, true);
            await JS.SuccessMessage("Your enquiry has been submitted.We will contact you shortly!!", "Thank you for contacting us", "");
            // A new instance clears the form. On the re-render after this handler, EditForm
            // receives a different Model and builds a fresh EditContext, which also drops the old
            // validation messages.
            Model = new ContactUs();
        }
    }
}
