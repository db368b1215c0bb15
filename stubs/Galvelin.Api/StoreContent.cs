// Stand-in for the hotel's back-end API: the content the back office keeps.
using Galvelin.Shared.Tables;

namespace Galvelin.Api
{
    public partial class Store
    {
        public List<Hall> Halls { get; } = new();
        public List<Event> Events { get; } = new();
        public List<News> News { get; } = new();
        public List<Offer> Offers { get; } = new();
        public List<Restaurant> Restaurants { get; } = new();
        public List<Service> Services { get; } = new();
        public List<Testimonial> Testimonials { get; } = new();
        public List<FacilityMaster> Facilities { get; } = new();
        public List<Gallery> Galleries { get; } = new();
        public List<ContactUs> Enquiries { get; } = new();
    }
}
