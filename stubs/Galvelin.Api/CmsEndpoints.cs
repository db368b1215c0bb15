// Stand-in for the hotel's back-end API: the public site's lists, built from what the back office
// saved, and its enquiry form.
using Galvelin.Shared.Enum;
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;

namespace Galvelin.Api
{
    public static class CmsEndpoints
    {
        public static void Map(RouteGroupBuilder api)
        {
            var cms = api.MapGroup("/cms");

            cms.MapGet("/get-news", (HttpRequest request, Store store) =>
            {
                lock (store)
                    return store.News.OrderByDescending(n => n.Date).Select(n => new NewsListModel
                    {
                        ID = n.ID,
                        Title = n.Title,
                        Description = n.Description,
                        Date = n.Date ?? default,
                        ReadMore = n.ReadMore,
                        FileName = MediaEndpoints.Url(request, n.MediaID),
                    }).ToList();
            });

            cms.MapGet("/get-event", (HttpRequest request, Store store) =>
            {
                lock (store)
                    return store.Events.Select(e => new EventListModel
                    {
                        EventName = e.EventName,
                        Description = e.Description,
                        FileName = MediaEndpoints.Url(request, e.MediaID),
                    }).ToList();
            });

            cms.MapGet("/get-offers", (HttpRequest request, Store store) =>
            {
                lock (store)
                    return store.Offers.Select(o => new OfferModel
                    {
                        OfferName = o.OfferName,
                        Description = o.OfferDescription,
                        FileName = MediaEndpoints.Url(request, o.MediaID),
                    }).ToList();
            });

            cms.MapGet("/get-all-facilities", (HttpRequest request, Store store) =>
            {
                lock (store)
                    return store.Facilities.Where(f => f.IsHotelFacility).Select(f => new FacilityListModel
                    {
                        FacilityName = f.FacilityName,
                        FileName = MediaEndpoints.Url(request, f.MediaID),
                    }).ToList();
            });

            cms.MapGet("/get-testimonials", (HttpRequest request, Store store) =>
            {
                lock (store)
                    return store.Testimonials.Select(t => new TestimonialListModel
                    {
                        Title = t.Title,
                        Description = t.Description,
                        FileName = MediaEndpoints.Url(request, t.MediaID),
                    }).ToList();
            });

            cms.MapGet("/get-gallery", (HttpRequest request, Store store) =>
            {
                lock (store)
                    return store.Galleries.Select(g => new GalleryListModel
                    {
                        Name = store.GalleryCategories.FirstOrDefault(c => c.ID == g.GalleryCategoryID)?.Value,
                        Title = g.Title,
                        FileName = MediaEndpoints.Url(request, g.MediaID),
                    }).ToList();
            });

            cms.MapGet("/get-hall", (HttpRequest request, Store store) =>
            {
                lock (store)
                    return store.Halls.Select(h => new HallListModel
                    {
                        HallName = h.HallName,
                        HallDescription = h.HallDescription,
                        FileName = MediaEndpoints.Url(request, h.MediaID),
                    }).ToList();
            });

            cms.MapGet("/get-services", (Store store) =>
            {
                lock (store)
                    return store.Services.Select(s => new ServiceModel()).ToList();
            });

            // An enquiry from the contact page or the meetings page, dated now and not yet replied.
            cms.MapPost("/save-contact-us", (ContactUs enquiry, Store store) =>
            {
                lock (store)
                {
                    enquiry.ID = Store.NextId(store.Enquiries, e => e.ID);
                    enquiry.Date = DateTime.Now;
                    enquiry.Status = (int)ContactUsStatus.Pending;
                    store.Enquiries.Add(enquiry);
                }
                return Reply.Ok("Thank you", "Your enquiry has been received");
            });
        }
    }
}
