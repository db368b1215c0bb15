/*
 * Drives the site's browser functions from the test side. bUnit's JS interop records each call,
 * and where a page passes a DotNetObjectReference, the test calls back through it as the browser
 * would. The tests cover the stay search reading dates and guest counts back, the panel restoring
 * a stored search, the language menu, and the rich-text editor passing its HTML to a hall page.
 */
using Bunit;
using Bunit.TestDoubles;
using Galvelin.Client.Pages.Dashboard.ContentManagment;
using Galvelin.Client.Shared;
using Galvelin.Component;
using Galvelin.Shared.Models;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Galvelin.Client.Tests;

/// <summary>
/// The calls of the site's browser functions (wwwroot/js/site.js) that carry a page's data, with
/// the browser's part played by the test.
/// </summary>
public class BrowserCallsTests
{
    [Fact]
    public async Task StaySearchReadsDatesAndGuestsBackFromTheBrowser()
    {
        using var ctx = new ClientContext();
        // SetupVoid leaves each call pending until SetVoidResult is called, so the click below
        // stays suspended inside the browser call until the test answers it.
        var dates = ctx.JSInterop.SetupVoid("GetBookingDateFromTab", _ => true);
        var guests = ctx.JSInterop.SetupVoid("GetMemberCountFromTab", _ => true);
        var tab = ctx.Render<BookingTab>();

        var search = tab.FindAll("button.btn-find-room")[0].ClickAsync(new MouseEventArgs());
        // The first argument is the panel's own reference, so calling GetBookingDate through it
        // plays the browser's reply.
        var tabRef = (DotNetObjectReference<BookingTab>)dates.Invocations.Single().Arguments[0];
        await tab.InvokeAsync(() => tabRef.Value.GetBookingDate("2030-05-10", "2030-05-12"));
        dates.SetVoidResult();
        // The guest-count call only starts once the date call has returned, so the test waits for
        // it rather than reading it at once.
        tab.WaitForAssertion(() => Assert.Single(guests.Invocations));
        var guestsRef = (DotNetObjectReference<BookingTab>)guests.Invocations.Single().Arguments[0];
        // The arguments are rooms, adults and children as strings, and the stored search below
        // reads them back as 2, 3 and 1.
        await tab.InvokeAsync(() => guestsRef.Value.GetMemberCount("2", "3", "1"));
        guests.SetVoidResult();
        await search;

        var stored = await ctx.Storage.GetItemAsync<SearchRoomPostModel>("SearchData");
        Assert.Equal((new DateTime(2030, 5, 10), new DateTime(2030, 5, 12), 2, 3, 1), (stored.CheckinDate, stored.CheckoutDate, stored.Rooms, stored.Adults, stored.Childs));
        Assert.EndsWith("/reservation", ctx.Services.GetRequiredService<BunitNavigationManager>().Uri);
    }

    [Fact]
    public async Task StaySearchPutsTheStoredSearchBack()
    {
        using var ctx = new ClientContext();
        await ctx.Storage.SetItemAsync("SearchData", new SearchRoomPostModel { CheckinDate = new DateTime(2030, 5, 10), CheckoutDate = new DateTime(2030, 5, 12), Rooms = 2, Adults = 3, Childs = 1 });

        ctx.Render<BookingTab>();

        // On render, the panel pushes the stored dates and counts back to the browser widgets, in
        // the same rooms, adults, children order.
        Assert.Equal(new object[] { new DateTime(2030, 5, 10), new DateTime(2030, 5, 12) }, ctx.JSInterop.VerifyInvoke("setCalenderValue").Arguments);
        Assert.Equal(new object[] { 2, 3, 1 }, ctx.JSInterop.VerifyInvoke("setMemberData").Arguments);
    }

    [Fact]
    public void LanguageMenuKeepsCultureAndDirectionInTheBrowser()
    {
        using var ctx = new ClientContext();
        var layout = ctx.Render<PageLayout>(p => p.Add(x => x.Title, "Halls"));

        // Arabic is picked and then English. Each pick sends both a culture and a direction, so
        // each function records two calls in that order.
        layout.FindAll("a.dropdown-item").Single(a => a.TextContent == "العربية").Click();
        layout.FindAll("a.dropdown-item").Single(a => a.TextContent == "English").Click();

        Assert.Equal(new[] { "ar", "en" }, ctx.JSInterop.Invocations["blazorCulture.set"].Select(i => i.Arguments[0]));
        Assert.Equal(new[] { "rtl", "ltr" }, ctx.JSInterop.Invocations["blazorDirection.set"].Select(i => i.Arguments[0]));
    }

    [Fact]
    public async Task CKEditorHandsItsChangesToThePage()
    {
        using var ctx = new ClientContext();
        var page = ctx.Render<HallSingle>();

        var editor = ctx.JSInterop.VerifyInvoke("ActiveCKEditor");
        Assert.Equal("Description", editor.Arguments[0]);
        var editorRef = (DotNetObjectReference<CKEditor>)editor.Arguments[1];
        // This plays the browser reporting new editor content, which the page's bound textarea
        // must then show.
        await page.InvokeAsync(() => editorRef.Value.EditorChanged("<p>Sea view</p>"));

        Assert.Equal("<p>Sea view</p>", page.Find("textarea#Description").GetAttribute("value"));
    }
}
