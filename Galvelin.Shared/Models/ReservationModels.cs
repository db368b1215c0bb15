using Galvelin.Shared.Tables;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Galvelin.Shared.Models
{
    /// <summary>
    /// A stay search. RoomID above 0 asks for that room only.
    /// </summary>
    public class SearchRoomPostModel
    {
        public DateTime? CheckinDate { get; set; }
        public DateTime? CheckoutDate { get; set; }
        public int Rooms { get; set; }
        public int Adults { get; set; }
        public int Childs { get; set; }
        public string Promocode { get; set; }
        public int RoomID { get; set; }
    }

    /// <summary>
    /// An unknown or invalid code comes back as ID 0 and 0 %.
    /// </summary>
    public class PromocodeDiscountModel
    {
        public int? PromocodeID { get; set; }
        public decimal PromocodeDiscountPercentage { get; set; }
    }

    public class ReservationModel
    {
        public List<RoomHeaderModel> Rooms { get; set; } = new List<RoomHeaderModel>();
    }

    /// <summary>
    /// A room offered for the stay, with one RoomDetailsModel per meal plan price.
    /// </summary>
    public class RoomHeaderModel
    {
        public string RoomName { get; set; }
        public string FileName { get; set; }
        public string BedTypeName { get; set; }
        public int Adults { get; set; }
        public int Availability { get; set; }
        public List<RoomFacilityModel> Factilities { get; set; } = new List<RoomFacilityModel>();
        public List<RoomDetailsModel> RoomDetails { get; set; } = new List<RoomDetailsModel>();
    }

    public class RoomDetailsModel
    {
        public int RoomPriceID { get; set; }
        public string MealType { get; set; }
        public int MealID { get; set; }
        public decimal DiscountPercentage { get; set; }
        public decimal Price { get; set; }
        public decimal OfferPrice { get; set; }
        public int Rooms { get; set; }
        public int Days { get; set; }
        public int Adults { get; set; }
        public int Children { get; set; }
    }

    /// <summary>
    /// The picked price, with how many rooms and nights.
    /// </summary>
    public class CartModel
    {
        public int RoomPriceID { get; set; }
        public int Carted { get; set; }
        public int Days { get; set; }
    }

    /// <summary>
    /// The cart priced per night: NetPrice is without tax, and the amounts below it are per night.
    /// </summary>
    public class CartedItemViewModel
    {
        public string RoomName { get; set; }
        public int Adults { get; set; }
        public int Quantity { get; set; }
        public decimal NetPrice { get; set; }
        public decimal PromocodeDiscount { get; set; }
        public decimal NetAmount { get; set; }
        public decimal TaxPercentage { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal GrossAmount { get; set; }
    }

    public class BookingGuest
    {
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    /// <summary>
    /// Everything the confirmation page posts to save a booking.
    /// </summary>
    public class BookingPaymentScreenModel
    {
        public Booking Booking { get; set; } = new Booking();
        public CartedItemViewModel BookedRoom { get; set; } = new CartedItemViewModel();
        public List<BookingGuest> Guests { get; set; } = new List<BookingGuest>();
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string OTP { get; set; }
        public string Promocode { get; set; }
    }

    public class ResentOTPPostModel
    {
        public string EmailAddress { get; set; }
    }

    public class SignupModel
    {
        [Required]
        public string Title { get; set; }
        [Required]
        public string FirstName { get; set; }
        [Required]
        public string LastName { get; set; }
        [Required, EmailAddress]
        public string EmailAddress { get; set; }
        [Required]
        public string Phone { get; set; }
        [Required]
        public int? CountryID { get; set; }
        [Required]
        public string Password { get; set; }
        [Required, Compare(nameof(Password))]
        public string ConfirmPassword { get; set; }
    }
}
