using System;
using System.ComponentModel.DataAnnotations;

namespace Galvelin.Shared.Tables
{
    /// <summary>
    /// A room type; Availability is how many rooms of it the hotel has.
    /// </summary>
    public class Room
    {
        public int RoomID { get; set; }
        [Required]
        public string RoomName { get; set; }
        [Required]
        public int Availability { get; set; }
        [Required]
        public int BedTypeID { get; set; }
        [Required]
        public int Adults { get; set; }
        [Required]
        public int Children { get; set; }
        public string Description { get; set; }
        public int? MediaID { get; set; }
    }

    /// <summary>
    /// One meal plan's nightly price of a room. IncTax tells whether Price already holds the tax.
    /// </summary>
    public class RoomPrice
    {
        [Required]
        public int? MealTypeID { get; set; }
        [Required]
        public decimal? Price { get; set; }
        public int? TaxCategoryID { get; set; }
        public bool IncTax { get; set; }
    }

    public class Promocodes
    {
        public int? PromocodeID { get; set; }
        public string Promocode { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int MaximumAllowed { get; set; }
        public decimal DiscountPercentage { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>
    /// The stay part of a booking as the confirmation page sends it.
    /// </summary>
    public class Booking
    {
        public DateTime? CheckIn { get; set; }
        public DateTime? CheckOut { get; set; }
        public int Adults { get; set; }
        public int Child { get; set; }
        public bool IsCOD { get; set; }
        public int? PromocodeID { get; set; }
        public decimal PromocodeDiscountPercentage { get; set; }
    }
}
