// Stand-in for the hotel's back-end API: the back office's enquiries and content groups.
using Galvelin.CommonModel;
using Galvelin.Shared.Enum;
using Galvelin.Shared.Tables;

namespace Galvelin.Api
{
    public static class ContentEndpoints
    {
        public static void Map(RouteGroupBuilder api)
        {
            var enquiries = api.MapGroup("/contact-us").RequireAuthorization(policy => policy.RequireRole("ContactUs"));

            enquiries.MapPost("/get-all", (PagedListPostModel request, Store store) =>
            {
                lock (store)
                    return Reply.Page(store.Enquiries.OrderByDescending(e => e.Date), request);
            });

            enquiries.MapGet("/get", (int id, Store store) =>
            {
                lock (store)
                {
                    var enquiry = store.Enquiries.FirstOrDefault(e => e.ID == id);
                    return enquiry == null ? Reply.Fail("Not found", "The record was not found", StatusCodes.Status404NotFound) : Results.Json(enquiry);
                }
            });

            // The back office saves an enquiry once it has been answered.
            enquiries.MapPost("/save", (ContactUs enquiry, Store store) =>
            {
                lock (store)
                {
                    var index = store.Enquiries.FindIndex(e => e.ID == enquiry.ID);
                    if (index < 0)
                        return Reply.Fail("Not found", "The record was not found", StatusCodes.Status404NotFound);
                    enquiry.Date ??= store.Enquiries[index].Date;
                    enquiry.Status = (int)ContactUsStatus.Replied;
                    store.Enquiries[index] = enquiry;
                }
                return Results.Json(Reply.Ok("Enquiry", "Marked as replied"));
            });

            enquiries.MapDelete("/delete", (int id, Store store) =>
            {
                lock (store)
                    return store.Enquiries.RemoveAll(e => e.ID == id) > 0;
            });

            MapContent(api, "hall", "Halls", s => s.Halls, r => r.HallID, (r, id) => r.HallID = id, r => r.HallName);
            MapContent(api, "event", "Events", s => s.Events, r => r.EventID, (r, id) => r.EventID = id, r => r.EventName);
            MapContent(api, "news", "News", s => s.News, r => r.ID, (r, id) => r.ID = id, r => r.Title);
            MapContent(api, "offer", "Offers", s => s.Offers, r => r.OfferID, (r, id) => r.OfferID = id, r => r.OfferName);
            MapContent(api, "restaurant", "Restaurants", s => s.Restaurants, r => r.RestaurantID, (r, id) => r.RestaurantID = id, r => r.RestaurantName);
            MapContent(api, "service", "Services", s => s.Services, r => r.ServiceID, (r, id) => r.ServiceID = id, r => r.ServiceName);
            MapContent(api, "testimonial", "Testimonial", s => s.Testimonials, r => r.ID, (r, id) => r.ID = id, r => r.Title);
            MapContent(api, "facility", "FacilityMaster", s => s.Facilities, r => r.FacilityID, (r, id) => r.FacilityID = id, r => r.FacilityName);
            var gallery = MapContent(api, "gallery", "Gallery", s => s.Galleries, r => r.ID, (r, id) => r.ID = id, r => r.Title);

            gallery.MapGet("/get-gallery-categories", (Store store) =>
            {
                lock (store)
                    return store.GalleryCategories.ToList();
            });
        }

        /// <summary>
        /// get-all, get, save and delete of one content table, for callers holding the role. The
        /// rows carry their ID (read by idOf, written by setId), and name is what a search matches.
        /// </summary>
        private static RouteGroupBuilder MapContent<T>(RouteGroupBuilder api, string path, string role, Func<Store, List<T>> table,
            Func<T, int> idOf, Action<T, int> setId, Func<T, string> name)
        {
            var group = api.MapGroup("/" + path).RequireAuthorization(policy => policy.RequireRole(role));

            group.MapPost("/get-all", (PagedListPostModel request, Store store) =>
            {
                lock (store)
                {
                    var rows = table(store).AsEnumerable();
                    if (!string.IsNullOrWhiteSpace(request.SearchString))
                        rows = rows.Where(r => name(r)?.Contains(request.SearchString.Trim(), StringComparison.OrdinalIgnoreCase) == true);
                    return Reply.Page(rows, request);
                }
            });

            group.MapGet("/get", (int id, Store store) =>
            {
                lock (store)
                {
                    var row = table(store).FirstOrDefault(r => idOf(r) == id);
                    return row == null ? Reply.Fail("Not found", "The record was not found", StatusCodes.Status404NotFound) : Results.Json(row);
                }
            });

            // A row with ID 0 is new; any other replaces the row of that ID. Declared as a Func because
            // ASP.NET's route-handler analyzer fails on a lambda taking the generic row directly.
            Func<T, Store, IResult> save = (row, store) =>
            {
                lock (store)
                {
                    var rows = table(store);
                    if (idOf(row) == 0)
                    {
                        setId(row, Store.NextId(rows, idOf));
                        rows.Add(row);
                    }
                    else
                    {
                        var index = rows.FindIndex(r => idOf(r) == idOf(row));
                        if (index < 0)
                            return Reply.Fail("Not found", "The record was not found", StatusCodes.Status404NotFound);
                        rows[index] = row;
                    }
                }
                return Results.Json(Reply.Ok("Saved", "Saved successfully"));
            };
            group.MapPost("/save", save);

            group.MapDelete("/delete", (int id, Store store) =>
            {
                lock (store)
                    return table(store).RemoveAll(r => idOf(r) == id) > 0;
            });

            return group;
        }
    }
}
