// Stand-in for the hotel's back-end API: the public booking flow, the customer's bookings and
// the bookings back office.
using Galvelin.CommonModel;
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;
using System.Security.Claims;

namespace Galvelin.Api
{
    public static class BookingEndpoints
    {
        public static void Map(RouteGroupBuilder api)
        {
            // Open to everyone; the authentication middleware still reads a token that is sent, so
            // save-booking knows a signed-in caller.
            var booking = api.MapGroup("/booking");

            booking.MapGet("/get-promocode-id", (string promocode, Store store) =>
            {
                lock (store)
                {
                    var code = store.ValidPromocode(promocode);
                    return new PromocodeDiscountModel
                    {
                        PromocodeID = code?.PromocodeID ?? 0,
                        PromocodeDiscountPercentage = code?.DiscountPercentage ?? 0,
                    };
                }
            });

            booking.MapPost("/search-rooms", (SearchRoomPostModel search, HttpRequest request, Store store) =>
            {
                var answer = new ReservationModel();
                var nights = Store.Nights(search?.CheckinDate, search?.CheckoutDate);
                if (nights.Count == 0)
                    return answer;
                lock (store)
                {
                    var percentage = store.ValidPromocode(search.Promocode)?.DiscountPercentage ?? 0;
                    foreach (var room in store.Rooms.Where(r => search.RoomID <= 0 || r.RoomID == search.RoomID))
                    {
                        var free = store.FreeRooms(room, nights);
                        if (free < search.Rooms)
                            continue;
                        answer.Rooms.Add(new RoomHeaderModel
                        {
                            RoomName = room.RoomName,
                            FileName = MediaEndpoints.Url(request, room.MediaID),
                            BedTypeName = store.BedTypes.FirstOrDefault(b => b.ID == room.BedTypeID)?.Value,
                            Adults = room.Adults,
                            Availability = free,
                            Factilities = store.Facilities
                                .Where(f => store.RoomFacilities.Any(r => r.RoomID == room.RoomID && r.FacilityID == f.FacilityID))
                                .Select(f => new RoomFacilityModel { FacilityName = f.FacilityName, FileName = MediaEndpoints.Url(request, f.MediaID), IsAvailable = true })
                                .ToList(),
                            RoomDetails = store.RoomPrices.Where(p => p.RoomID == room.RoomID).Select(p => new RoomDetailsModel
                            {
                                RoomPriceID = p.ID,
                                MealID = p.MealTypeID ?? 0,
                                MealType = store.MealTypes.FirstOrDefault(m => m.ID == p.MealTypeID)?.Value,
                                Price = p.Price ?? 0,
                                DiscountPercentage = percentage,
                                OfferPrice = (p.Price ?? 0) - (p.Price ?? 0) * percentage / 100,
                                Rooms = search.Rooms,
                                Days = nights.Count,
                                Adults = search.Adults,
                                Children = search.Childs,
                            }).ToList(),
                        });
                    }
                }
                return answer;
            });

            booking.MapPost("/get-cart-item-details", (CartModel cart, Store store) =>
            {
                lock (store)
                {
                    var price = store.RoomPrices.FirstOrDefault(p => p.ID == cart?.RoomPriceID);
                    return price == null ? Reply.Fail("Booking", "The chosen room is no longer offered", StatusCodes.Status404NotFound) : Results.Json(Cart(store, price, cart.Carted));
                }
            });

            booking.MapPost("/resent-otp", (ResentOTPPostModel model, Store store) =>
            {
                if (string.IsNullOrWhiteSpace(model?.EmailAddress))
                    return Reply.Fail("One-time code", "Please enter your e-mail address");
                lock (store)
                    SendOtp(store, model.EmailAddress);
                return Results.Json(Reply.Ok("One-time code", "A new code has been sent"));
            });

            booking.MapPost("/save-booking", (BookingPaymentScreenModel model, ClaimsPrincipal user, Store store) =>
            {
                if (model?.Booking == null || model.BookedRoom == null)
                    return Reply.Fail("Booking", "The booking is incomplete");
                lock (store)
                {
                    var account = Tokens.Caller(store, user);
                    if (account == null && (string.IsNullOrWhiteSpace(model.Email) || string.IsNullOrWhiteSpace(model.Mobile)))
                        return Reply.Fail("Booking", "Please enter your e-mail address and mobile number");

                    // The page posts the cart as get-cart-item-details priced it, which carries no
                    // price ID: the price is the one of that room whose net price for the quantity
                    // is the one posted.
                    var quantity = model.BookedRoom.Quantity;
                    var price = store.RoomPrices.FirstOrDefault(p =>
                    {
                        var cart = Cart(store, p, quantity);
                        return cart.RoomName == model.BookedRoom.RoomName && cart.NetPrice == model.BookedRoom.NetPrice;
                    });
                    if (price == null || quantity < 1)
                        return Reply.Fail("Booking", "The chosen room is no longer offered");
                    var room = store.Rooms.First(r => r.RoomID == price.RoomID);

                    var nights = Store.Nights(model.Booking.CheckIn, model.Booking.CheckOut);
                    if (nights.Count == 0)
                        return Reply.Fail("Booking", "Please enter valid check-in and check-out dates");

                    Promocodes promocode = null;
                    if (model.Booking.PromocodeID > 0)
                    {
                        promocode = store.Promocodes.FirstOrDefault(p => p.PromocodeID == model.Booking.PromocodeID);
                        if (promocode == null || !store.IsValid(promocode))
                            return Reply.Fail("Promocode Not Valid", "The promocode is no longer valid");
                    }

                    if (store.FreeRooms(room, nights) < quantity)
                        return Reply.Fail("Booking", "Not enough rooms are free for these dates");

                    if (account == null)
                    {
                        var key = model.Email.Trim().ToLowerInvariant();
                        if (string.IsNullOrWhiteSpace(model.OTP) || !store.Otps.TryGetValue(key, out var sent) || sent != model.OTP.Trim())
                        {
                            SendOtp(store, model.Email);
                            return Results.Json(-1);
                        }
                        store.Otps.Remove(key);
                    }

                    var night = Cart(store, price, quantity);
                    var percentage = promocode?.DiscountPercentage ?? 0;
                    night.PromocodeDiscount = night.NetPrice * percentage / 100;
                    night.NetAmount = night.NetPrice - night.PromocodeDiscount;
                    night.TaxAmount = decimal.Round(night.NetAmount * night.TaxPercentage / 100, 2);
                    night.GrossAmount = night.NetAmount + night.TaxAmount;

                    var id = Store.NextId(store.Bookings, b => b.Details.BookingID);
                    var nightId = Store.NextId(store.Bookings.SelectMany(b => b.Nights), n => n.ID);
                    store.Bookings.Add(new BookingRow
                    {
                        Details = new BookingListViewModel
                        {
                            BookingID = id,
                            BookingNo = 1000 + id,
                            Date = DateTime.Now,
                            CheckIn = nights[0],
                            CheckOut = nights[^1].AddDays(1),
                            EmailAddress = account?.Username ?? model.Email.Trim(),
                            Phone = account?.Phone ?? model.Mobile.Trim(),
                            IsCOD = model.Booking.IsCOD,
                        },
                        RoomID = room.RoomID,
                        AccountID = account?.ID,
                        PromocodeID = promocode?.PromocodeID,
                        Adults = model.Booking.Adults,
                        Child = model.Booking.Child,
                        Guests = model.Guests ?? new(),
                        Nights = nights.Select(date => new BookingDateViewModel
                        {
                            ID = nightId++,
                            Name = room.RoomName,
                            BookingDate = date,
                            Price = price.Price ?? 0,
                            Quantity = quantity,
                            NetPrice = night.NetPrice,
                            PromocodeDiscount = night.PromocodeDiscount,
                            NetAmount = night.NetAmount,
                            TaxPercentage = night.TaxPercentage,
                            TaxAmount = night.TaxAmount,
                            GrossAmount = night.GrossAmount,
                        }).ToList(),
                    });
                    return Results.Json(id);
                }
            });

            booking.MapGet("/get-booking-summary", (int id, Store store) =>
            {
                lock (store)
                {
                    var found = store.Bookings.FirstOrDefault(b => b.Details.BookingID == id);
                    if (found == null)
                        return Reply.Fail("Booking", "Booking not found", StatusCodes.Status404NotFound);
                    return Results.Json(new BookingSummaryModel
                    {
                        BookingNo = found.Details.BookingNo,
                        Checkin = found.Details.CheckIn,
                        Checkout = found.Details.CheckOut,
                        Details = Summary(found),
                    });
                }
            });

            var customer = api.MapGroup("/customer").RequireAuthorization(policy => policy.RequireRole("Customer"));

            customer.MapPost("/get-all-bookings", (PagedListPostModel request, ClaimsPrincipal user, Store store) =>
            {
                lock (store)
                {
                    var account = Tokens.Caller(store, user);
                    var rows = store.Bookings.Where(b => account != null && b.AccountID == account.ID)
                        .Where(b => string.IsNullOrEmpty(request.SearchString) || b.Details.BookingNo.ToString() == request.SearchString.Trim())
                        .OrderByDescending(b => b.Details.BookingID)
                        .Select(b => new MyBooking { BookingID = b.Details.BookingID, BookingNo = b.Details.BookingNo, Date = b.Details.Date });
                    return Reply.Page(rows, request);
                }
            });

            customer.MapGet("/get-booking-details", (int id, ClaimsPrincipal user, Store store) =>
            {
                lock (store)
                {
                    var account = Tokens.Caller(store, user);
                    var found = store.Bookings.FirstOrDefault(b => b.Details.BookingID == id && account != null && b.AccountID == account.ID);
                    return found == null ? Reply.Fail("Booking", "Booking not found", StatusCodes.Status404NotFound) : Results.Json(Detail(found));
                }
            });

            var reception = api.MapGroup("/receptionist").RequireAuthorization(policy => policy.RequireRole("Bookings"));

            reception.MapPost("/get-booking-list", (BookingListPostModel request, Store store) =>
            {
                lock (store)
                    return List(store, request, cancelled: false);
            });

            reception.MapPost("/get-cancelled-booking-list", (BookingListPostModel request, Store store) =>
            {
                lock (store)
                    return List(store, request, cancelled: true);
            });

            reception.MapGet("/get", (int id, Store store) =>
            {
                lock (store)
                {
                    var found = store.Bookings.FirstOrDefault(b => b.Details.BookingID == id);
                    return found == null ? Reply.Fail("Booking", "Booking not found", StatusCodes.Status404NotFound) : Results.Json(Detail(found));
                }
            });

            reception.MapDelete("/cancel-single", (int id, Store store) =>
            {
                lock (store)
                {
                    var found = store.Bookings.FirstOrDefault(b => b.Nights.Any(n => n.ID == id && !n.IsCancelled));
                    if (found == null)
                        return false;
                    found.Nights.First(n => n.ID == id).IsCancelled = true;
                    found.IsCancelled = found.Nights.All(n => n.IsCancelled);
                    return true;
                }
            });

            reception.MapDelete("/cancel-booking", (int id, Store store) =>
            {
                lock (store)
                {
                    var found = store.Bookings.FirstOrDefault(b => b.Details.BookingID == id && !b.IsCancelled);
                    if (found == null)
                        return false;
                    found.Nights.ForEach(n => n.IsCancelled = true);
                    found.IsCancelled = true;
                    return true;
                }
            });

            reception.MapPost("/checked-in", (BookingListViewModel model, Store store) =>
            {
                lock (store)
                {
                    var found = store.Bookings.FirstOrDefault(b => b.Details.BookingID == model?.BookingID);
                    if (found == null)
                        return Reply.Fail("Check In", "Booking not found", StatusCodes.Status404NotFound);
                    if (found.IsCancelled)
                        return Reply.Fail("Check In", "A cancelled booking cannot be checked in");
                    found.Details.IsCheckedIn = true;
                    found.Details.PaymentReference = model.PaymentReference;
                    return Results.Json(Reply.Ok("Check In", "The guest has been checked in"));
                }
            });
        }

        /// <summary>
        /// The cart priced per night: the room's name, its adults and net price (without tax) for
        /// the booked quantity, and the tax category's percentage.
        /// </summary>
        private static CartedItemViewModel Cart(Store store, RoomPriceRow price, int quantity)
        {
            var room = store.Rooms.First(r => r.RoomID == price.RoomID);
            return new CartedItemViewModel
            {
                RoomName = room.RoomName,
                Adults = room.Adults * quantity,
                Quantity = quantity,
                NetPrice = store.NetPrice(price) * quantity,
                TaxPercentage = store.TaxPercentage(price),
            };
        }

        /// <summary>
        /// Makes a new one-time code for the address and sends it. There is no mail server: the
        /// message it would send is written to the console, as the mail server's stand-in.
        /// </summary>
        private static void SendOtp(Store store, string email)
        {
            var code = Random.Shared.Next(100000, 1000000).ToString();
            store.Otps[email.Trim().ToLowerInvariant()] = code;
            Console.WriteLine($"To: {email.Trim()}\nSubject: Your Galvelin booking code\n\nYour one-time code is {code}.\n");
        }

        /// <summary>
        /// Room charges, promocode discount, taxes and total of the nights not cancelled.
        /// </summary>
        private static List<BookingSummaryDetails> Summary(BookingRow booking)
        {
            var nights = booking.Nights.Where(n => !n.IsCancelled).ToList();
            return new List<BookingSummaryDetails>
            {
                new() { Description = "Room Charges", Amount = nights.Sum(n => n.NetPrice) },
                new() { Description = "Promocode Discount", Amount = nights.Sum(n => n.PromocodeDiscount) },
                new() { Description = "Taxes", Amount = nights.Sum(n => n.TaxAmount) },
                new() { Description = "Total", Amount = nights.Sum(n => n.GrossAmount) },
            };
        }

        private static BookingDetailViewModel Detail(BookingRow booking) => new()
        {
            Details = booking.Details,
            BookingDates = booking.Nights,
            Summary = Summary(booking),
        };

        /// <summary>
        /// Bookings cancelled or not, filtered by a stay date (from check-in to check-out), the
        /// booking date and SearchString on booking number, e-mail or phone, newest first.
        /// </summary>
        private static PagedList<BookingListViewModel> List(Store store, BookingListPostModel request, bool cancelled)
        {
            var search = request.SearchString?.Trim();
            var rows = store.Bookings.Where(b => b.IsCancelled == cancelled).Select(b => b.Details)
                .Where(d => request.Date == null || (d.CheckIn.Date <= request.Date.Value.Date && request.Date.Value.Date <= d.CheckOut.Date))
                .Where(d => request.BookingDate == null || d.Date.Date == request.BookingDate.Value.Date)
                .Where(d => string.IsNullOrEmpty(search) || d.BookingNo.ToString() == search
                    || (d.EmailAddress ?? "").Contains(search, StringComparison.OrdinalIgnoreCase)
                    || (d.Phone ?? "").Contains(search))
                .OrderByDescending(d => d.BookingID);
            return Reply.Page(rows, request);
        }
    }
}
