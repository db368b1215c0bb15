/*
 * Renders the back office's sidebar as a list of navigation links. Home is shown to everyone,
 * followed by every entry of a fixed table whose role the current user holds. The user is read
 * from the cascading authentication state each time parameters are set. Until then, and whenever
 * no state cascades, an empty principal holds no roles, so only Home shows. Each label passes
 * through the localizer before display.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Galvelin.Shared.Resources;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Galvelin.Client.Shared
{
    /// <summary>
    /// The back office's side menu: Home, then each list page, shown only to the role its page
    /// demands.
    /// </summary>
    public class NavMenu : ComponentBase
    {
        /// <summary>
        /// The order of this table is the menu order. Each entry is tested on its own, so a user
        /// with several roles sees every matching link.
        /// </summary>
        private static readonly (string Label, string Url, string Role)[] Links =
        {
            ("My Bookings", "my-bookings", "Customer"),
            ("Bookings", "bookings", "Bookings"),
            ("Cancelled Bookings", "cancelled-bookings", "Bookings"),
            ("Enquiries", "enquiries", "ContactUs"),
            ("Halls", "hall-master", "Halls"),
            ("Events", "event-master", "Events"),
            ("News", "news-master", "News"),
            ("Offers", "offer-master", "Offers"),
            ("Restaurants", "restaurant-master", "Restaurants"),
            ("Facility", "service-master", "Services"),
            ("Facility Masters", "facility-masters", "FacilityMaster"),
            ("Gallery", "gallery-master", "Gallery"),
            ("Testimonials", "testimonial-master", "Testimonial"),
            ("Rooms", "room-master", "Rooms"),
            ("Promocodes", "promocode-master", "Promocodes"),
        };

        [CascadingParameter]
        private Task<AuthenticationState> AuthenticationState { get; set; }

        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }

        private ClaimsPrincipal User = new ClaimsPrincipal();

        protected override async Task OnParametersSetAsync()
        {
            if (AuthenticationState != null)
                User = (await AuthenticationState).User;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "sidebar");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "sidebar-wrapper scrollbar-inner");
            builder.OpenElement(4, "ul");
            builder.AddAttribute(5, "class", "nav");
            AddLink(builder, 6, "Home", "home");
            // Every link in the loop takes sequence 7. Blazor expects this for items emitted in a
            // loop and matches them up by their order.
            foreach (var link in Links)
            {
                if (User.IsInRole(link.Role))
                    AddLink(builder, 7, link.Label, link.Url);
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void AddLink(RenderTreeBuilder builder, int sequence, string label, string url)
        {
            // The region gives each link its own sequence numbers, so the fixed numbers 0 to 6
            // inside it can repeat for every link without clashing with the caller's.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", "nav-item");
            builder.OpenComponent<NavLink>(2);
            builder.AddAttribute(3, "class", "nav-link");
            builder.AddAttribute(4, "href", url);
            // NavLink takes its content as a RenderFragment. When the current culture has no entry
            // for a label, the localizer returns the label itself, so English text still appears.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(6, Localizer[label].Value)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
