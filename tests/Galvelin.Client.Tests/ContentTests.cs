/*
 * Exercises the back-office content pages against the in-process API under a staff sign-in. The
 * tests cover adding, listing, searching, editing and deleting halls, paging the hall list, filing
 * gallery images and facilities, and pages that still render when their data cannot be fetched.
 * Navigation is checked through the last recorded target rather than followed. Each next page is
 * then rendered directly with the id the previous page navigated to.
 */
using Bunit;
using Bunit.TestDoubles;
using Galvelin.Client.Pages.Dashboard.ContentManagment;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using System.Security.Claims;

namespace Galvelin.Client.Tests;

public class ContentTests
{
    [Fact]
    public async Task StaffAddListSearchEditAndDeleteHalls()
    {
        using var ctx = new ClientContext();
        await ctx.SignInStaff();

        var add = ctx.Render<HallSingle>();
        await add.Find("input.form-control").ChangeAsync("Nile Ballroom");
        await add.Find("textarea#Description").ChangeAsync("<p>Seats 300.</p>");
        // The upload gives the hall an image, which the edit page later shows from the media
        // endpoint at id 1.
        add.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(new byte[] { 1, 2, 3 }, "ballroom.png", contentType: "image/png"));
        await add.Find("form").SubmitAsync();
        // WaitForAssertion retries here because the save awaits the API before navigating back to
        // the list.
        add.WaitForAssertion(() => Assert.Equal("hall-master", ctx.LastNavigation()));
        Assert.Equal(new object[] { "Saved successfully", "Saved" }, ctx.JSInterop.VerifyInvoke("SuccessMessage").Arguments);
        // A second hall gives the search below something to exclude.
        await ctx.Save("hall", new Hall { HallName = "Garden Terrace", HallDescription = "<p>Open air.</p>" });

        var list = ctx.Render<Halls>();
        list.WaitForAssertion(() => Assert.Equal(new[] { "Nile Ballroom", "Garden Terrace" }, Names(list)));
        // The lowercase "ballroom" matches "Nile Ballroom" and drops "Garden Terrace", so the
        // search ignores letter case.
        await list.Find("input[placeholder=Search]").ChangeAsync("ballroom");
        await list.Find("button.search-button-top").ClickAsync();
        list.WaitForAssertion(() => Assert.Equal(new[] { "Nile Ballroom" }, Names(list)));

        // Only one row is left after the search, so Find picks Nile Ballroom's edit button, which
        // leads to id 1.
        await list.Find("button[title=Edit]").ClickAsync();
        list.WaitForAssertion(() => Assert.Equal("hall/1", ctx.LastNavigation()));
        var edit = ctx.Render<HallSingle>(p => p.Add(x => x.Id, 1));
        edit.WaitForAssertion(() => Assert.Equal("Nile Ballroom", edit.Find("input.form-control").GetAttribute("value")));
        Assert.Equal("http://localhost/api/media/1", edit.Find("img[alt='Upload Image']").GetAttribute("src"));
        await edit.Find("input.form-control").ChangeAsync("Nile Grand Ballroom");
        await edit.Find("form").SubmitAsync();
        edit.WaitForAssertion(() => Assert.Equal("hall-master", ctx.LastNavigation()));

        list = ctx.Render<Halls>();
        list.WaitForAssertion(() => Assert.Equal(new[] { "Nile Grand Ballroom", "Garden Terrace" }, Names(list)));
        // Index 1 is the second row, Garden Terrace, because the list keeps the order in which the
        // halls were added.
        await list.FindAll("button[title=Delete]")[1].ClickAsync();
        list.WaitForAssertion(() => Assert.Equal(new[] { "Nile Grand Ballroom" }, Names(list)));
    }

    [Fact]
    public async Task ASearchStartsAtTheFirstPageAndDeletingTheLastPageShowsThePageBefore()
    {
        using var ctx = new ClientContext();
        await ctx.SignInStaff();
        // Eleven halls at ten rows a page make two pages, and the second page holds only Hall 11.
        for (var i = 1; i <= 11; i++)
            await ctx.Save("hall", new Hall { HallName = $"Hall {i}", HallDescription = "<p>Room.</p>" });

        var list = ctx.Render<Halls>();
        list.WaitForAssertion(() => Assert.Equal(10, Names(list).Length));
        Assert.Equal(new[] { "1", "2" }, list.FindAll("button.page-link").Select(b => b.TextContent));
        await list.FindAll("button.page-link")[1].ClickAsync();
        list.WaitForAssertion(() => Assert.Equal(new[] { "Hall 11" }, Names(list)));
        // A search made from page 2 must start again at page 1, so the first name shown is Hall 1
        // rather than Hall 11.
        await list.Find("input[placeholder=Search]").ChangeAsync("hall");
        await list.Find("button.search-button-top").ClickAsync();
        list.WaitForAssertion(() => Assert.Equal("Hall 1", Names(list).First()));

        await list.FindAll("button.page-link")[1].ClickAsync();
        list.WaitForAssertion(() => Assert.Equal(new[] { "Hall 11" }, Names(list)));
        // Deleting the only row of the last page leaves ten halls on a single page. The list then
        // shows page 1 and no pager buttons.
        await list.Find("button[title=Delete]").ClickAsync();

        list.WaitForAssertion(() => Assert.Equal(10, Names(list).Length));
        Assert.Empty(list.FindAll("button.page-link"));
    }

    [Fact]
    public void PagesWhoseDataCannotBeFetchedStillShow()
    {
        // Signed out, every fetch is refused and the REST service answers null.
        using var ctx = new ClientContext();
        // The first render happens before any fetch finishes, so a second render means the page
        // completed loading, whatever the fetch returned.
        void Loaded<T>(IRenderedComponent<T> page) where T : IComponent => page.WaitForAssertion(() => Assert.True(page.RenderCount > 1));

        Loaded(ctx.Render<Events>());
        Loaded(ctx.Render<FacilityMasters>());
        Loaded(ctx.Render<Pages.Dashboard.ContentManagment.News>());
        Loaded(ctx.Render<Offers>());
        Loaded(ctx.Render<Restaurants>());
        Loaded(ctx.Render<Galleries>());
        Loaded(ctx.Render<Services>());
        Loaded(ctx.Render<EventSingle>(p => p.Add(x => x.Id, 1)));
        Loaded(ctx.Render<HallSingle>(p => p.Add(x => x.Id, 1)));

        // This count pins how many ErrorMessage calls the nine renders make together.
        Assert.Equal(7, ctx.JSInterop.Invocations["ErrorMessage"].Count);
    }

    [Fact]
    public async Task StaffFileAnImageUnderACategory()
    {
        using var ctx = new ClientContext();
        await ctx.SignInStaff();

        var add = ctx.Render<GallerySingle>();
        // The categories load from the API, and the empty first option means nothing is chosen.
        // Value 2 below picks Restaurant, as the read-back confirms.
        add.WaitForAssertion(() => Assert.Equal(new[] { "", "Rooms", "Restaurant", "Events" }, add.FindAll("select option").Select(o => o.TextContent)));
        await add.Find("input.form-control").ChangeAsync("Terrace dinner");
        await add.Find("select").ChangeAsync("2");
        await add.Find("form").SubmitAsync();

        add.WaitForAssertion(() => Assert.Equal("gallery-master", ctx.LastNavigation()));
        // The read-back goes through the REST service, which still holds the staff token.
        var gallery = await ctx.Services.GetRequiredService<IRestService>().GetAsync<List<GalleryListModel>>("cms/get-gallery", "");
        Assert.Equal(("Restaurant", "Terrace dinner"), (gallery.Single().Name, gallery.Single().Title));
    }

    [Fact]
    public async Task StaffMarkAFacilityAsAHotelFacility()
    {
        using var ctx = new ClientContext();
        await ctx.SignInStaff();

        var add = ctx.Render<FacilityMasterSingle>();
        await add.Find("input.form-control").ChangeAsync("Pool");
        await add.Find("input[type=checkbox]").ChangeAsync(true);
        await add.Find("form").SubmitAsync();

        add.WaitForAssertion(() => Assert.Equal("facility-masters", ctx.LastNavigation()));
        // The saved facility must be the only one the API lists.
        var facilities = await ctx.Services.GetRequiredService<IRestService>().GetAsync<List<FacilityListModel>>("cms/get-all-facilities", "");
        Assert.Equal("Pool", facilities.Single().FacilityName);
    }

    /// <summary>
    /// Reads the hall names of the rows shown, in display order.
    /// </summary>
    private static string[] Names(IRenderedComponent<Halls> list) =>
        list.FindAll("tbody .username").Select(n => n.TextContent).ToArray();
}
