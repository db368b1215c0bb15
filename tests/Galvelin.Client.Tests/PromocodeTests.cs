/*
 * Takes a promocode from the back office to the stay search. Staff save a code valid from a week
 * ago to a week ahead, and the list shows it and leads to its edit page. A search with the code in
 * lowercase goes through to the reservation page. After the end date is moved to yesterday, the
 * same search is refused with a promocode error.
 */
using Bunit;
using Galvelin.Client.Pages.Dashboard.Settings;
using Galvelin.Client.Shared;
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;

namespace Galvelin.Client.Tests;

public class PromocodeTests
{
    [Fact]
    public async Task APromocodeSavedIsAcceptedAndThenRefusedOncePastItsDates()
    {
        using var ctx = new ClientContext();
        await ctx.SignInStaff();

        var add = ctx.Render<PromocodeSingle>();
        await add.Set("Promocode", "NILE15");
        await add.Set("Start Date", DateTime.Today.AddDays(-7).ToString("yyyy-MM-dd"));
        await add.Set("End Date", DateTime.Today.AddDays(7).ToString("yyyy-MM-dd"));
        await add.Set("Maximum Allowed", "5");
        await add.Set("Discount Percentage", "15");
        await add.Set(p => p.Find("input.form-check-input"), true);
        await add.SubmitForm();
        add.WaitForAssertion(() => Assert.Equal("promocode-master", ctx.LastNavigation()));
        Assert.Equal(new object[] { "Promocode saved", "Promocode" }, ctx.JSInterop.VerifyInvoke("SuccessMessage").Arguments);

        var list = ctx.Render<PromocodeList>();
        list.WaitForAssertion(() => Assert.Equal("NILE15", list.Find("tbody .username").TextContent));
        await list.Press(p => p.Find("button[title=Edit]"));
        Assert.Equal("promocode/1", ctx.LastNavigation());

        // The lowercase input is accepted against the saved NILE15 and kept in the stored search
        // exactly as typed.
        await SearchWithCode(ctx, "nile15");
        Assert.Equal("reservation", ctx.LastNavigation());
        Assert.Equal("nile15", (await ctx.Storage.GetItemAsync<SearchRoomPostModel>("SearchData")).Promocode);

        var edit = ctx.Render<PromocodeSingle>(p => p.Add(x => x.Id, 1));
        edit.WaitForAssertion(() => Assert.Equal("NILE15", edit.Field("Promocode").GetAttribute("value")));
        // An end date of yesterday leaves the code expired for the search that follows.
        await edit.Set("End Date", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
        await edit.SubmitForm();
        // Two SuccessMessage calls, one from the add and one from the edit, show the edit was
        // saved before the test searches again.
        edit.WaitForAssertion(() => Assert.Equal(2, ctx.JSInterop.Invocations["SuccessMessage"].Count));

        await SearchWithCode(ctx, "NILE15");
        Assert.Equal(new object[] { "Please check your promocode", "Promocode Not Valid" }, ctx.JSInterop.VerifyInvoke("ErrorMessage").Arguments);
    }

    [Fact]
    public async Task ThePromocodeListFindsACodeByItsText()
    {
        using var ctx = new ClientContext();
        await ctx.SignInStaff();
        // Both codes are valid only for today, which is enough for them to be listed.
        await ctx.Save("promocode", new Promocodes { Promocode = "NILE15", StartDate = DateTime.Today, EndDate = DateTime.Today, MaximumAllowed = 1, DiscountPercentage = 15 });
        await ctx.Save("promocode", new Promocodes { Promocode = "JUBA10", StartDate = DateTime.Today, EndDate = DateTime.Today, MaximumAllowed = 1, DiscountPercentage = 10 });

        var list = ctx.Render<PromocodeList>();
        list.WaitForAssertion(() => Assert.Equal(2, list.FindAll("tbody .username").Count));
        // The lowercase "juba" finds JUBA10, so the list search ignores letter case.
        await list.Set(p => p.Find("input[placeholder=Search]"), "juba");
        await list.Press(p => p.Find("button.search-button-top"));
        list.WaitForAssertion(() => Assert.Equal(new[] { "JUBA10" }, list.FindAll("tbody .username").Select(n => n.TextContent)));
    }

    /// <summary>
    /// A stay search for tomorrow night with that code, as the search panel sends it.
    /// </summary>
    private static async Task SearchWithCode(ClientContext ctx, string code)
    {
        var tab = ctx.Render<BookingTab>();
        // The dates go in as yyyy-MM-dd strings, the form the browser hands over. Tomorrow to the
        // day after is one night.
        await tab.InvokeAsync(() => tab.Instance.GetBookingDate(DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), DateTime.Today.AddDays(2).ToString("yyyy-MM-dd")));
        // One room, two adults and no children.
        await tab.InvokeAsync(() => tab.Instance.GetMemberCount("1", "2", "0"));
        await tab.Set(p => p.Find("input[placeholder=Promocode]"), code);
        await tab.Press(p => p.FindAll("button.btn-find-room")[0]);
    }
}
