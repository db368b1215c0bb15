/*
 * Checks that the public pages show what the back office saved. The home page lists events and
 * news, offers, hotel facilities and testimonials. The gallery builds one filter per image
 * category, and the meetings page shows halls and events. For the home page, the stored sign-in is
 * removed before rendering so the page loads as a visitor.
 */
using Bunit;
using Galvelin.Client.Pages.Dashboard.ContentManagment;
using Galvelin.Client.Pages.Web;
using Galvelin.Component.Services;
using Galvelin.Shared.Tables;
using Microsoft.AspNetCore.Components.Forms;

namespace Galvelin.Client.Tests;

public class PublicPagesTests
{
    [Fact]
    public async Task HomePageShowsWhatTheBackOfficeSaved()
    {
        using var ctx = new ClientContext();
        await ctx.SignInStaff();
        var add = ctx.Render<NewsSingle>();
        await add.Find("input.form-control").ChangeAsync("Rooftop opens");
        await add.Find("textarea#Description").ChangeAsync("<p>Drinks at sunset.</p>");
        // The date input takes yyyy-MM-dd, and the home page shows the same day as 01/03/2025.
        await add.Find("input[type=date]").ChangeAsync("2025-03-01");
        add.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(new byte[] { 1, 2, 3 }, "rooftop.png", contentType: "image/png"));
        await add.Find("form").SubmitAsync();
        add.WaitForAssertion(() => Assert.Equal("news-master", ctx.LastNavigation()));
        await ctx.Save("event", new Event { EventName = "Jazz Night", Description = "<p>Live band.</p>" });
        await ctx.Save("offer", new Offer { OfferName = "Long Stay", OfferDescription = "<p>Seven nights for six.</p>" });
        await ctx.Save("facility", new FacilityMaster { FacilityName = "Pool", IsHotelFacility = true });
        await ctx.Save("facility", new FacilityMaster { FacilityName = "Room safe" });
        await ctx.Save("testimonial", new Testimonial { Title = "Achol", Description = "<p>Lovely staff.</p>" });
        ctx.Storage.Items.Remove(RestService.UserStorageKey);

        var home = ctx.Render<Pages.Index>();

        home.WaitForAssertion(() => Assert.Equal("Achol", home.Find("#testimonial-slide h5").TextContent));
        // The event and the news item share the .news-card list, with the event first.
        Assert.Equal(new[] { "Jazz Night", "Rooftop opens" }, home.FindAll(".news-card h1").Select(h => h.TextContent));
        Assert.Equal("01/03/2025", home.Find(".news-card h2").TextContent);
        // Index 1 is the news card, whose photo is the uploaded image at media id 1, the only
        // media saved in this test.
        Assert.Equal("background-image: url(http://localhost/api/media/1)", home.FindAll(".news-card .photo")[1].GetAttribute("style"));
        Assert.Equal("Long Stay", home.Find(".offers-title").TextContent);
        // Only Pool, saved with IsHotelFacility, appears in the facility slider, and Room safe is
        // left out.
        Assert.Equal(new[] { "Pool" }, home.FindAll("#dataslider p").Select(p => p.TextContent));
    }

    [Fact]
    public async Task GalleryOffersACategoryFilterPerImageCategory()
    {
        using var ctx = new ClientContext();
        await ctx.SignInStaff();
        await ctx.Save("gallery", new Gallery { Title = "Suite", GalleryCategoryID = 1 });
        await ctx.Save("gallery", new Gallery { Title = "Terrace dinner", GalleryCategoryID = 2 });
        // Two images go in category 1 and one in category 2, added out of category order.
        await ctx.Save("gallery", new Gallery { Title = "Twin room", GalleryCategoryID = 1 });

        var gallery = ctx.Render<GalleryWeb>();

        gallery.WaitForAssertion(() => Assert.Equal(3, gallery.FindAll(".gallery-list img").Count));
        // There is one button per category that has an image, plus "all". Events, which has no
        // image here, gets no button.
        Assert.Equal(new[] { "all", "Rooms", "Restaurant" }, gallery.FindAll("button.filter-button").Select(b => b.GetAttribute("data-filter")));
        // Each image carries its category as the class its filter button shows.
        Assert.Equal(2, gallery.FindAll(".gallery-list a.filter.Rooms").Count);
        Assert.Single(gallery.FindAll(".gallery-list a.filter.Restaurant"));
    }

    [Fact]
    public async Task MeetingsPageShowsHallsAndEvents()
    {
        using var ctx = new ClientContext();
        await ctx.SignInStaff();
        await ctx.Save("hall", new Hall { HallName = "Nile Ballroom", HallDescription = "<p>Seats 300.</p>" });
        await ctx.Save("event", new Event { EventName = "Jazz Night", Description = "<p>Live band.</p>" });

        var meetings = ctx.Render<HallsWeb>();

        // Find takes the first card, and with a single hall its name and description come from the
        // same card.
        meetings.WaitForAssertion(() => Assert.Equal("Nile Ballroom", meetings.Find(".meeting-card h4").TextContent));
        Assert.Contains("Seats 300.", meetings.Find(".meeting-card-body").TextContent);
        Assert.Equal("Jazz Night", meetings.Find("#event-slide .card-title").TextContent);
    }
}
