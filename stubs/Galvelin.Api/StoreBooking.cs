// Stand-in for the hotel's back-end API: rooms, promocodes and bookings, kept in memory.
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;

namespace Galvelin.Api
{
    /// <summary>
    /// A stored price of a room; the request and response type RoomPrice carries no ID.
    /// </summary>
    public class RoomPriceRow : RoomPrice
    {
        public int ID { get; set; }
        public int RoomID { get; set; }
    }

    /// <summary>
    /// A facility master that a room has.
    /// </summary>
    public class RoomFacilityRow
    {
        public int RoomID { get; set; }
        public int FacilityID { get; set; }
    }

    /// <summary>
    /// A saved booking of one room type: its details as the lists show them, one row per night
    /// for the booked rooms, and its guests. AccountID is the signed-in account that booked it.
    /// </summary>
    public class BookingRow
    {
        public BookingListViewModel Details { get; set; } = new();
        public int RoomID { get; set; }
        public int? AccountID { get; set; }
        public int? PromocodeID { get; set; }
        public int Adults { get; set; }
        public int Child { get; set; }
        public bool IsCancelled { get; set; }
        public List<BookingGuest> Guests { get; set; } = new();
        public List<BookingDateViewModel> Nights { get; set; } = new();
    }

    public partial class Store
    {
        public List<Room> Rooms { get; } = new();
        public List<RoomPriceRow> RoomPrices { get; } = new();
        public List<RoomFacilityRow> RoomFacilities { get; } = new();
        public List<Promocodes> Promocodes { get; } = new();
        public List<BookingRow> Bookings { get; } = new();

        /// <summary>
        /// The one-time code last sent to each e-mail address (lower case).
        /// </summary>
        public Dictionary<string, string> Otps { get; } = new();

        /// <summary>
        /// Valid while active, today lies between its start and end dates, and it has been used
        /// (by bookings) fewer times than its maximum allowed.
        /// </summary>
        public bool IsValid(Promocodes code) =>
            code.IsActive && code.StartDate?.Date <= DateTime.Today && DateTime.Today <= code.EndDate?.Date
            && Bookings.Count(b => b.PromocodeID == code.PromocodeID) < code.MaximumAllowed;

        /// <summary>
        /// The valid promocode of that code, or null.
        /// </summary>
        public Promocodes ValidPromocode(string code) =>
            Promocodes.FirstOrDefault(p => string.Equals(p.Promocode?.Trim(), code?.Trim(), StringComparison.OrdinalIgnoreCase) && IsValid(p));

        public decimal TaxPercentage(RoomPrice price) =>
            TaxCategories.FirstOrDefault(t => t.ID == price.TaxCategoryID)?.Percentage ?? 0;

        /// <summary>
        /// A room's nightly price without tax: a price that includes tax is Price × 100 / (100 +
        /// tax %), rounded to cents.
        /// </summary>
        public decimal NetPrice(RoomPrice price) =>
            price.IncTax ? decimal.Round((price.Price ?? 0) * 100 / (100 + TaxPercentage(price)), 2) : price.Price ?? 0;

        /// <summary>
        /// The nights of a stay: every day from check-in up to the day before check-out.
        /// </summary>
        public static List<DateTime> Nights(DateTime? checkIn, DateTime? checkOut)
        {
            var nights = new List<DateTime>();
            for (var night = checkIn?.Date; night < checkOut?.Date; night = night.Value.AddDays(1))
                nights.Add(night.Value);
            return nights;
        }

        /// <summary>
        /// The rooms of that room type still free on every one of the nights: its Availability
        /// less what nights of bookings not cancelled hold.
        /// </summary>
        public int FreeRooms(Room room, List<DateTime> nights) =>
            nights.Select(night => room.Availability - Bookings.Where(b => b.RoomID == room.RoomID)
                    .SelectMany(b => b.Nights).Where(n => !n.IsCancelled && n.BookingDate.Date == night).Sum(n => n.Quantity))
                .DefaultIfEmpty(0).Min();
    }
}
