/*
 * View models of the site's content lists, namely news, events, offers, facilities, testimonials,
 * gallery images and halls. Each one inherits FileName from ImageFile, so every item carries its
 * image in the same property and code that needs only the image can take any of them as an
 * ImageFile.
 */
using System;

namespace Galvelin.Shared.Models
{
    /// <summary>
    /// Something shown with an image; FileName is the image's address.
    /// </summary>
    public class ImageFile
    {
        public string FileName { get; set; }
    }

    public class NewsListModel : ImageFile
    {
        public int ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ShortNews { get; set; }
        public string VideoURL { get; set; }
        public DateTime Date { get; set; }
        public bool ReadMore { get; set; }
    }

    public class EventListModel : ImageFile
    {
        public string EventName { get; set; }
        public string Description { get; set; }
    }

    public class OfferModel : ImageFile
    {
        public string OfferName { get; set; }
        public string Description { get; set; }
    }

    public class FacilityListModel : ImageFile
    {
        public string FacilityName { get; set; }
    }

    public class TestimonialListModel : ImageFile
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Name is the image's category, Title its own title.
    /// </summary>
    public class GalleryListModel : ImageFile
    {
        public string Name { get; set; }
        public string Title { get; set; }
    }

    public class HallListModel : ImageFile
    {
        public string HallName { get; set; }
        public string HallDescription { get; set; }
    }

    /// <summary>
    /// It has no members and no base type, so an instance carries no data.
    /// </summary>
    public class ServiceModel
    {
    }
}
