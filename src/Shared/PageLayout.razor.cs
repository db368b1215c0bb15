/*
 * Renders the shared page frame as a hand-built render tree: a mobile header with a menu toggler,
 * the NavMenu, a logo that links home, a title row with notification, language and optional search
 * controls, an optional add button, then the caller's ChildContent and a version footer. The
 * hosting page's parameters set the title, whether search and the add button appear, and which URL
 * and callback they use. Click handlers either navigate, pass the search text back to the parent,
 * or store a culture and direction through JavaScript and reload. After the first render, two
 * JavaScript functions run once, in order.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Galvelin.Component.Services;
using Galvelin.Shared.Helpers;
using Galvelin.Shared.Resources;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.Extensions.Localization;

namespace Galvelin.Client.Shared
{
    /// <summary>
    /// Builds its markup in code rather than from a template, so every element, attribute and
    /// handler below appears in the order it is rendered.
    /// </summary>
    public class PageLayout : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }
        [Parameter]
        public string Title { get; set; }
        [Parameter]
        public string AddPageURL { get; set; }
        [Parameter]
        public bool ShowSearch { get; set; } = false;
        /// <summary>
        /// Acts as both an input and the search box's bound value: the box's change binder
        /// overwrites it, and the search button sends whatever it holds at click time.
        /// </summary>
        [Parameter]
        public string SearchString { get; set; }
        /// <summary>
        /// Invoked only by the search button, never on typing or on the box's change event.
        /// </summary>
        [Parameter]
        public EventCallback<string> OnSearch { get; set; }
        [Inject]
        private NavigationManager Nav { get; set; }
        /// <summary>
        /// Used only by ChangeLanguage, which casts it to the synchronous in-process runtime.
        /// </summary>
        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        /// <summary>
        /// Used only by OnAfterRenderAsync for the awaited startup calls.
        /// </summary>
        [Inject]
        private IJSRuntime JS { get; set; }
        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject]
        private IRestService RestService { get; set; }

        /// <summary>
        /// Sequence numbers are literal and increase in source order, including inside the
        /// conditional blocks, so the renderer's diff can match elements between renders; computing
        /// them, or reusing one for a different element, would make it patch the wrong nodes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "wrapper");
            // Static markup: no .NET handler is attached, so the toggler and NavMenu collapse only
            // through the data- attributes and page script.
            builder.AddMarkupContent(2, "<div class=\"main-header d-lg-none\"><div class=\"container-fluid\"><div class=\"row\"><div class=\"col-12\"><div class=\"logo-header\"><button class=\"navbar-toggler sidenav-toggler ml-auto\" type=\"button\" data-toggle=\"collapse\" data-target=\"collapse\" aria-expanded=\"false\" aria-label=\"Toggle navigation\"><span class=\"navbar-toggler-icon\"><i class=\"fa fa-bars\"></i></span></button></div></div></div></div></div>\r\n\t\t");
            builder.OpenComponent<NavMenu>(3);
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\r\n\t\t");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "main-panel");

            // Header with logo
            builder.OpenElement(7, "header");
            builder.AddAttribute(8, "class", "p-3 login-header bg-white border-left");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "container");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "row");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-sm-12 col-12 clearfix d-flex align-items-center  justify-content-end");
            builder.OpenElement(15, "img");
            builder.AddAttribute(16, "src", "assets/img/logo-1.png");
            builder.AddAttribute(17, "alt", "Logo");
            // Navigating to "/" is a client-side route change, not a page reload.
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("/")));
            builder.AddAttribute(19, "class", "d-block  m-md-0 w-100 logo-1 cursor");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(20, "\r\n\t\t\t");

            // Content
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "content mt-0");
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "page-inner pb-0");
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "page-header");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "container-fluid p-lg-0");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "row no-gutters");
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "col-8");
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "w-100");
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "row");
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "col-md-12  clearfix d-flex align-items-center   justify-content-start");

            builder.OpenElement(39, "h4");
            builder.AddAttribute(40, "class", "page-title");
            builder.AddContent(41, Title);
            builder.CloseElement();
            builder.AddMarkupContent(42, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t");

            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "btn-group btn-group-rounded ml-5");

            // Notifications
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "dropdown");
            builder.OpenElement(47, "button");
            builder.AddAttribute(48, "class", "btn btn-quick btn-default no-arrow  dropdown-toggle");
            builder.AddAttribute(49, "type", "button");
            builder.AddAttribute(50, "id", "dropdownMenuButton");
            builder.AddAttribute(51, "data-toggle", "dropdown");
            builder.AddAttribute(52, "aria-haspopup", "true");
            builder.AddAttribute(53, "aria-expanded", "false");
            // The bell button opens the notifications page by relative URL instead of filling the
            // dropdown.
            builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GetNotifications));
            builder.AddMarkupContent(55, "<img src=\"assets/img/icon-bell.png\" alt class=\"d-inline-block\">\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
            builder.AddMarkupContent(56, "<span class=\"notification2 notification-count\">0</span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(57, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t");

            // Language selection
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "dropdown ml-3");
            builder.AddMarkupContent(60, "<button class=\"btn btn-quick btn-default no-arrow  dropdown-toggle\" type=\"button\" id=\"dropdownMenuButton\" data-toggle=\"dropdown\" aria-haspopup=\"true\" aria-expanded=\"false\"><img src=\"assets/img/icon-language.png\" alt class=\"d-inline-block\"></button>\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "dropdown-menu");
            builder.AddAttribute(63, "aria-labelledby", "dropdownMenuButton");
            builder.AddAttribute(64, "x-placement", "bottom-start");
            builder.AddAttribute(65, "style", "position: absolute; transform: translate3d(0px, 53px, 0px); top: 0px; left: 0px; will-change: transform;");
            builder.OpenElement(66, "a");
            // GetActiveStatus adds "active" only on an exact culture-name match; with a current
            // culture of "en-US", for example, "en-US" is not equal to "en", so neither item is
            // marked.
            builder.AddAttribute(67, "class", "dropdown-item " + GetActiveStatus("en"));
            builder.AddAttribute(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => ChangeLanguage("en", "ltr")));
            builder.AddContent(69, "English");
            builder.CloseElement();
            builder.AddMarkupContent(70, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
            builder.OpenElement(71, "a");
            builder.AddAttribute(72, "class", "dropdown-item " + GetActiveStatus(PDV.Language2Code));
            // The second language's code, direction and label all come from PDV, so changing it
            // there changes the menu with no markup edit.
            builder.AddAttribute(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => ChangeLanguage(PDV.Language2Code, PDV.Language2Direction)));
            builder.AddContent(74, PDV.Language2);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Search
            if (ShowSearch)
            {
                builder.OpenElement(75, "div");
                builder.AddAttribute(76, "class", "input-group ml-3 search-wrpr d-none d-lg-flex");
                builder.OpenElement(77, "input");
                builder.AddAttribute(78, "type", "text");
                builder.AddAttribute(79, "class", "form-control font-weight-normal  pt-3 pb-3 pl-4 pr-4 rounded-cu");
                builder.AddAttribute(80, "style", "padding: 25px !important;");
                builder.AddAttribute(81, "placeholder", Localizer["Search"].Value);
                builder.AddAttribute(82, "value", BindConverter.FormatValue(SearchString));
                // The binder fires on the input's change event, which the browser raises when the
                // box loses focus or Enter is pressed, not on each keystroke.
                builder.AddAttribute(83, "onchange", EventCallback.Factory.CreateBinder(this, value => SearchString = value, SearchString));
                // Marks "value" as updated by the browser through the onchange binder, so the
                // renderer keeps the DOM value and the bound field in step.
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.AddMarkupContent(84, "\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t");
                builder.OpenElement(85, "button");
                builder.AddAttribute(86, "class", "btn btn-quick border btn-default pl-4 pr-4 search-button-top");
                builder.AddAttribute(87, "type", "button");
                // Awaits the parent's callback; InvokeAsync on an unassigned EventCallback
                // completes without doing anything.
                builder.AddAttribute(88, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await OnSearch.InvokeAsync(SearchString)));
                builder.AddAttribute(89, "style", "border-radius: 0 10px 10px 0 !important;border-left: 0 !important;");
                builder.AddMarkupContent(90, "<img src=\"assets/img/icon-search.png\" alt class=\"d-inline-block\">");
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes the search's parent column, the inner row, the w-100 wrapper and the col-8
            // column; the count is the same whether or not the search block was emitted.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(91, "\r\n\t\t\t\t\t\t\t\t");

            // Add button
            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", "col-4  clearfix d-flex align-items-center justify-content-center justify-content-md-end");
            builder.OpenElement(94, "div");
            builder.AddAttribute(95, "class", "btn-group btn-group-rounded");
            // A null or empty AddPageURL leaves the button group empty, so pages without an add
            // target show no plus button.
            if (!string.IsNullOrEmpty(AddPageURL))
            {
                builder.OpenElement(96, "div");
                builder.AddAttribute(97, "class", "dropdown");
                builder.OpenElement(98, "button");
                builder.AddAttribute(99, "class", "btn pt-3 pb-3 pl-4 pr-4 btn-primary ml-3 dropdown-toggle dropdown-toggle2");
                builder.AddAttribute(100, "type", "button");
                builder.AddAttribute(101, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RedirectToItemPage));
                builder.AddMarkupContent(102, "<img src=\"assets/img/icon-plus.png\" alt class=\"d-inline-block  icon-plus\">");
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes the button group, col-4, the no-gutters row, container-fluid and page-header,
            // so the body below sits directly in page-inner.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(103, "\r\n\t\t\t\t\t");

            // Page body and footer
            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "mt-3 mt-lg-4 position-relative");
            // The hosting page's own content is inserted here, between the title row and the
            // footer.
            builder.AddContent(106, ChildContent);
            builder.AddMarkupContent(107, "\r\n\t\t\t\t\t\t");
            builder.OpenElement(108, "footer");
            builder.AddAttribute(109, "class", "footer-login pb-5 pl-lg-1 w-100");
            builder.OpenElement(110, "div");
            builder.AddAttribute(111, "class", "clearfix d-flex align-items-center justify-content-center justify-content-lg-start");
            builder.OpenElement(112, "small");
            builder.AddAttribute(113, "class", "m-0 text-muted d-block");
            builder.AddMarkupContent(114, "© Panorama ");
            builder.AddMarkupContent(115, "<span class=\"text-dim pl-2 pr-2\">|</span>Version ");
            builder.AddContent(116, PDV.Version);
            // The last eight closes end small, its div, footer, the body div, page-inner, content,
            // main-panel and wrapper, matching the opens above in reverse.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// JavaScript interop is only usable once the component has rendered into the DOM, so both
        /// calls wait for the first render and never run again; "ready" is awaited before
        /// "setDirection".
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await JS.InvokeVoidAsync("ready");
                await JS.InvokeVoidAsync("setDirection");
            }
        }

        private void RedirectToItemPage()
        {
            // The string goes to NavigateTo unchanged; a relative value resolves against the app's
            // base URI.
            Nav.NavigateTo($"{AddPageURL}");
        }

        /// <summary>
        /// The cast needs a runtime that implements IJSInProcessRuntime, as Blazor WebAssembly's
        /// does; under another hosting model it throws InvalidCastException before anything is
        /// stored. Both calls run synchronously, so the culture and direction are set before the
        /// reload starts.
        /// </summary>
        private void ChangeLanguage(string lang = "en", string dir = "ltr")
        {
            var inProcessRuntime = (IJSInProcessRuntime)JSRuntime;
            inProcessRuntime.InvokeVoid("blazorCulture.set", lang);
            inProcessRuntime.InvokeVoid("blazorDirection.set", dir);
            // forceLoad reloads the current address from the server and restarts the app, so no
            // component is left running with the old culture.
            Nav.NavigateTo(Nav.Uri, true);
        }

        private void GetNotifications()
        {
            Nav.NavigateTo("notifications");
        }

        /// <summary>
        /// Returns the CSS class marking the menu item for the current culture;
        /// CultureInfo.CurrentCulture.ToString() gives the full culture name, and anything other
        /// than an exact match yields an empty class.
        /// </summary>
        private string GetActiveStatus(string lang)
        {
            if (CultureInfo.CurrentCulture.ToString() == lang)
            {
                return "active";
            }
            return "";
        }
    }
}
