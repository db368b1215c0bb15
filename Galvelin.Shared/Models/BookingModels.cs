/*
 * Shapes of the booking data exchanged with the server: a paged filter for the bookings lists, one
 * row per booking, a booking's detail built from that row with its nights and a summary of
 * amounts, the short summary shown after booking, and the entries of a customer's own list. The
 * detail and summary models create their row and lists when constructed, so reading them before
 * they are filled gives empty values rather than null.
 */
using Galvelin.CommonModel;
using System;
using System.Collections.Generic;

namespace Galvelin.Shared.Models
{
    /// <summary>
    /// Filters and paging of the bookings lists. Date is a stay date.
    /// </summary>
    public class BookingListPostModel : PagedListPostModel
    {
        /// <summary>
        /// Both dates are nullable, so either filter can be left unset while the paging fields of
        /// the base model still apply.
        /// </summary>
        public DateTime? Date { get; set; }
        public DateTime? BookingDate { get; set; }
    }

    public class BookingListViewModel
    {
        public int BookingID { get; set; }
        public int BookingNo { get; set; }
        public DateTime Date { get; set; }
        public DateTime CheckIn { get; set; }
        public DateTime CheckOut { get; set; }
        public string EmailAddress { get; set; }
        public string Phone { get; set; }
        public bool IsCOD { get; set; }
        public decimal PaidAmount { get; set; }
        public string PaymentReference { get; set; }
        public bool IsCheckedIn { get; set; }
    }

    public class BookingDetailViewModel
    {
        /// <summary>
        /// Created with every new detail model, so its three members are not null unless something
        /// assigns null to them.
        /// </summary>
        public BookingListViewModel Details { get; set; } = new BookingListViewModel();
        public List<BookingDateViewModel> BookingDates { get; set; } = new List<BookingDateViewModel>();
        public List<BookingSummaryDetails> Summary { get; set; } = new List<BookingSummaryDetails>();
    }

    /// <summary>
    /// One night of a booking for its booked rooms.
    /// </summary>
    public class BookingDateViewModel
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public DateTime BookingDate { get; set; }
        public decimal Price { get; set; }
        public int Quantity { get; set; }
        public decimal NetPrice { get; set; }
        public decimal Discount { get; set; }
        public decimal PromocodeDiscount { get; set; }
        public decimal NetAmount { get; set; }
        public decimal TaxPercentage { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal GrossAmount { get; set; }
        public bool IsCancelled { get; set; }
    }

    public class BookingSummaryDetails
    {
        public string Description { get; set; }
        public decimal Amount { get; set; }
    }

    public class BookingSummaryModel
    {
        public int BookingNo { get; set; }
        public DateTime Checkin { get; set; }
        public DateTime Checkout { get; set; }
        /// <summary>
        /// Starts empty, so a summary with no lines reads as a list of zero items rather than null.
        /// </summary>
        public List<BookingSummaryDetails> Details { get; set; } = new List<BookingSummaryDetails>();
    }

    public class MyBooking
    {
        public int BookingID { get; set; }
        public int BookingNo { get; set; }
        public DateTime Date { get; set; }
    }
}
