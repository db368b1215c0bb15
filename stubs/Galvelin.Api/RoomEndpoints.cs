// Stand-in for the hotel's back-end API: the rooms and promocodes back office.
using Galvelin.CommonModel;
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;

namespace Galvelin.Api
{
    public static class RoomEndpoints
    {
        public static void Map(RouteGroupBuilder api)
        {
            var room = api.MapGroup("/room").RequireAuthorization(policy => policy.RequireRole("Rooms"));

            room.MapPost("/get-all", (PagedListPostModel request, Store store) =>
            {
                lock (store)
                    return Reply.Page(Reply.Search(store.Rooms, request, r => r.RoomName), request);
            });

            room.MapGet("/get", (int id, HttpRequest request, Store store) =>
            {
                lock (store)
                {
                    var found = store.Rooms.FirstOrDefault(r => r.RoomID == id);
                    if (found == null)
                        return Reply.Fail("Room", "Room not found", StatusCodes.Status404NotFound);
                    return Results.Json(new RoomModel
                    {
                        Room = found,
                        Prices = store.RoomPrices.Where(p => p.RoomID == id).Select(p => new RoomPrice
                        {
                            MealTypeID = p.MealTypeID,
                            Price = p.Price,
                            TaxCategoryID = p.TaxCategoryID,
                            IncTax = p.IncTax,
                        }).ToList(),
                        Factilities = Facilities(store, request, id),
                    });
                }
            });

            room.MapPost("/save", (RoomModel model, Store store) =>
            {
                if (model?.Room == null || string.IsNullOrWhiteSpace(model.Room.RoomName))
                    return Reply.Fail("Room", "Please enter the room name");
                lock (store)
                {
                    var saved = model.Room;
                    if (saved.RoomID == 0)
                    {
                        // Not the ID of a deleted room that bookings still hold.
                        saved.RoomID = Math.Max(Store.NextId(store.Rooms, r => r.RoomID), Store.NextId(store.Bookings, b => b.RoomID));
                    }
                    else
                    {
                        var index = store.Rooms.FindIndex(r => r.RoomID == saved.RoomID);
                        if (index < 0)
                            return Reply.Fail("Room", "Room not found", StatusCodes.Status404NotFound);
                        store.Rooms.RemoveAt(index);
                    }
                    store.Rooms.Add(saved);

                    // A price whose meal type the room already had keeps that row's ID.
                    var old = store.RoomPrices.Where(p => p.RoomID == saved.RoomID).ToList();
                    var nextId = Store.NextId(store.RoomPrices, p => p.ID);
                    store.RoomPrices.RemoveAll(p => p.RoomID == saved.RoomID);
                    foreach (var price in model.Prices ?? new())
                    {
                        var kept = old.FirstOrDefault(p => p.MealTypeID == price.MealTypeID);
                        old.Remove(kept);
                        store.RoomPrices.Add(new RoomPriceRow
                        {
                            ID = kept?.ID ?? nextId++,
                            RoomID = saved.RoomID,
                            MealTypeID = price.MealTypeID,
                            Price = price.Price,
                            TaxCategoryID = price.TaxCategoryID,
                            IncTax = price.IncTax,
                        });
                    }

                    store.RoomFacilities.RemoveAll(f => f.RoomID == saved.RoomID);
                    var marked = (model.Factilities ?? new()).Where(f => f.IsAvailable).Select(f => f.FacilityName).ToList();
                    store.RoomFacilities.AddRange(store.Facilities.Where(f => marked.Contains(f.FacilityName))
                        .Select(f => new RoomFacilityRow { RoomID = saved.RoomID, FacilityID = f.FacilityID }));
                    return Results.Json(Reply.Ok("Room", "Room saved"));
                }
            });

            room.MapDelete("/delete", (int id, Store store) =>
            {
                lock (store)
                {
                    store.RoomPrices.RemoveAll(p => p.RoomID == id);
                    store.RoomFacilities.RemoveAll(f => f.RoomID == id);
                    return store.Rooms.RemoveAll(r => r.RoomID == id) > 0;
                }
            });

            room.MapGet("/get-bed-types", (Store store) => store.BedTypes);
            room.MapGet("/get-meal-types", (Store store) => store.MealTypes);
            room.MapGet("/get-tax-categories", (Store store) =>
                store.TaxCategories.Select(t => new IdnValuePair { ID = t.ID, Value = t.Value }).ToList());

            room.MapGet("/get-room-facility", (int roomid, HttpRequest request, Store store) =>
            {
                lock (store)
                    return Facilities(store, request, roomid);
            });

            var promocode = api.MapGroup("/promocode").RequireAuthorization(policy => policy.RequireRole("Promocodes"));

            promocode.MapPost("/get-all", (PagedListPostModel request, Store store) =>
            {
                lock (store)
                    return Reply.Page(Reply.Search(store.Promocodes, request, p => p.Promocode), request);
            });

            promocode.MapGet("/get", (int id, Store store) =>
            {
                lock (store)
                {
                    var found = store.Promocodes.FirstOrDefault(p => p.PromocodeID == id);
                    return found == null ? Reply.Fail("Promocode", "Promocode not found", StatusCodes.Status404NotFound) : Results.Json(found);
                }
            });

            promocode.MapPost("/save", (Promocodes model, Store store) =>
            {
                if (string.IsNullOrWhiteSpace(model?.Promocode))
                    return Reply.Fail("Promocode", "Please enter the promocode");
                lock (store)
                {
                    model.Promocode = model.Promocode.Trim();
                    if (store.Promocodes.Any(p => p.PromocodeID != model.PromocodeID && string.Equals(p.Promocode, model.Promocode, StringComparison.OrdinalIgnoreCase)))
                        return Reply.Fail("Promocode", "This promocode already exists");
                    if ((model.PromocodeID ?? 0) == 0)
                    {
                        model.PromocodeID = Store.NextId(store.Promocodes, p => p.PromocodeID.Value);
                    }
                    else if (store.Promocodes.RemoveAll(p => p.PromocodeID == model.PromocodeID) == 0)
                    {
                        return Reply.Fail("Promocode", "Promocode not found", StatusCodes.Status404NotFound);
                    }
                    store.Promocodes.Add(model);
                    return Results.Json(Reply.Ok("Promocode", "Promocode saved"));
                }
            });

            promocode.MapDelete("/delete", (int id, Store store) =>
            {
                lock (store)
                    return store.Promocodes.RemoveAll(p => p.PromocodeID == id) > 0;
            });
        }

        /// <summary>
        /// Every facility master, with IsAvailable set for those the room has.
        /// </summary>
        private static List<RoomFacilityModel> Facilities(Store store, HttpRequest request, int roomId) =>
            store.Facilities.Select(f => new RoomFacilityModel
            {
                FacilityName = f.FacilityName,
                FileName = MediaEndpoints.Url(request, f.MediaID),
                IsAvailable = store.RoomFacilities.Any(r => r.RoomID == roomId && r.FacilityID == f.FacilityID),
            }).ToList();
    }
}
