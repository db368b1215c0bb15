/*
 * Storable records of the site's content and enquiries, one class per table, each with an integer
 * key and data annotations that a validator checks before saving. Images are linked by a nullable
 * MediaID, so a record can exist without one. By default, [Required] on a string rejects null,
 * empty and whitespace-only text.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Galvelin.Shared.Tables
{
    /// <summary>
    /// An enquiry. Subject is left optional: the meetings enquiry sends none, and the contact
    /// page checks it itself. Date is set by the server when the enquiry is stored.
    /// </summary>
    public class ContactUs
    {
        public int ID { get; set; }
        public DateTime? Date { get; set; }
        [Required]
        public string FirstName { get; set; }
        [Required]
        public string LastName { get; set; }
        /// <summary>
        /// [EmailAddress] only checks the form of the text and lets null pass, so [Required] is
        /// what makes the address mandatory.
        /// </summary>
        [Required, EmailAddress]
        public string Email { get; set; }
        [Required]
        public string Mobile { get; set; }
        public string Subject { get; set; }
        [Required]
        public string Message { get; set; }
        /// <summary>
        /// An int left at its default of 0 is the value ContactUsStatus calls Pending, so an
        /// enquiry built without setting Status counts as unreplied.
        /// </summary>
        public int Status { get; set; }
    }

    public class Event
    {
        public int EventID { get; set; }
        [Required]
        public string EventName { get; set; }
        public string Description { get; set; }
        public DateTime? EventDate { get; set; }
        public int? MediaID { get; set; }
    }

    public class FacilityMaster
    {
        public int FacilityID { get; set; }
        [Required]
        public string FacilityName { get; set; }
        public bool IsHotelFacility { get; set; }
        public int? MediaID { get; set; }
    }

    public class Gallery
    {
        public int ID { get; set; }
        [Required]
        public string Title { get; set; }
        /// <summary>
        /// Not nullable, so [Required] would never fail on it. An unset category is simply 0 and
        /// gets no validation error.
        /// </summary>
        public int GalleryCategoryID { get; set; }
        public int? MediaID { get; set; }
    }

    public class Hall
    {
        public int HallID { get; set; }
        [Required]
        public string HallName { get; set; }
        [Required]
        public string HallDescription { get; set; }
        public int? MediaID { get; set; }
    }

    public class News
    {
        public int ID { get; set; }
        [Required]
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime? Date { get; set; }
        public bool ReadMore { get; set; }
        public int? MediaID { get; set; }
    }

    public class Offer
    {
        public int OfferID { get; set; }
        [Required]
        public string OfferName { get; set; }
        [Required]
        public string OfferDescription { get; set; }
        public int? MediaID { get; set; }
    }

    public class Restaurant
    {
        public int RestaurantID { get; set; }
        [Required]
        public string RestaurantName { get; set; }
        [Required]
        public string WorkingHour { get; set; }
        [Required]
        public string ContactNo { get; set; }
        [Required]
        public string Description { get; set; }
        public int? MediaID { get; set; }
    }

    public class Service
    {
        public int ServiceID { get; set; }
        [Required]
        public string ServiceName { get; set; }
        [Required]
        public string Description { get; set; }
    }

    public class Testimonial
    {
        public int ID { get; set; }
        [Required]
        public string Title { get; set; }
        [Required]
        public string Description { get; set; }
        public int? MediaID { get; set; }
    }
}
