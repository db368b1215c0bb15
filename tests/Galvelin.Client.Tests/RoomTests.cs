/*
 * Drives the room settings pages through bUnit as signed-in staff. The first test fills RoomSingle
 * field by field, adds facility choices and price rows, submits, then reopens the saved room to
 * check that every value came back. The second test saves rooms through the API to check that a
 * search started from a later page of Rooms returns to the first page. AddPrice fills the footer
 * row of the price table and presses its plus icon, which appends a row to the table body.
 */
using AngleSharp.Dom;
using Bunit;
using Galvelin.Client.Pages.Dashboard.Settings;
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace Galvelin.Client.Tests;

public class RoomTests
{
    [Fact]
    public async Task StaffSaveARoomWithPricesAndFacilities()
    {
        using var ctx = new ClientContext();
        await ctx.SignInStaff();
        // The facilities are saved first so that the room page offers them as checkboxes.
        await ctx.Save("facility", new FacilityMaster { FacilityName = "Wi-Fi" });
        await ctx.Save("facility", new FacilityMaster { FacilityName = "Minibar" });

        var add = ctx.Render<RoomSingle>();
        // The footer selects get their options from the API, so the test waits for them before
        // choosing values.
        add.WaitForAssertion(() => Assert.NotEmpty(add.FindAll("tfoot option[value='3']")));
        await add.Set("Room Type Name", "Deluxe Double");
        await add.Set("Total Rooms", "4");
        await add.Set("Bed Type", "2");
        await add.Set("Adults", "2");
        // The test then waits until both saved facilities show as checkboxes, and only Minibar is
        // ticked.
        await add.Press(p => p.Find(".card-header button"));
        add.WaitForAssertion(() => Assert.Equal(2, add.FindAll("label.form-check-label").Count));
        await add.Set(p => p.FindAll("label.form-check-label").Single(l => l.TextContent.Contains("Minibar")).QuerySelector("input"), true);
        await AddPrice(add, meal: "1", price: "120", tax: "1", incTax: false);
        await AddPrice(add, meal: "3", price: "165", tax: "2", incTax: true);
        // The form is submitted only after both price rows are in the body.
        await add.SubmitForm();

        add.WaitForAssertion(() => Assert.Equal("room-master", ctx.LastNavigation()));
        Assert.Equal(new object[] { "Room saved", "Room" }, ctx.JSInterop.VerifyInvoke("SuccessMessage").Arguments);

        var list = ctx.Render<Rooms>();
        list.WaitForAssertion(() => Assert.Equal("Deluxe Double", list.Find("tbody .username").TextContent));
        // The Edit button of the single row opens room 1.
        await list.Press(p => p.Find("button[title=Edit]"));
        Assert.Equal("room/1", ctx.LastNavigation());

        var edit = ctx.Render<RoomSingle>(p => p.Add(x => x.Id, 1));
        // The room's facilities are the last thing the page loads.
        edit.WaitForAssertion(() => Assert.Equal(new[] { "Minibar" }, edit.FindAll(".service-icons h5").Select(h => h.TextContent)));
        Assert.Equal("Deluxe Double", edit.Field("Room Type Name").GetAttribute("value"));
        Assert.Equal(("4", "2", "2"), (edit.Field("Total Rooms").GetAttribute("value"), edit.Field("Bed Type").GetAttribute("value"), edit.Field("Adults").GetAttribute("value")));
        // Each price row gives its meal, price, tax category and whether tax is included.
        var prices = edit.FindAll("tbody tr").Select(r => (
            r.QuerySelectorAll("select")[0].GetAttribute("value"),
            r.QuerySelector("input[type=number]").GetAttribute("value"),
            r.QuerySelectorAll("select")[1].GetAttribute("value"),
            r.QuerySelector("input[type=checkbox]").HasAttribute("checked")));
        // The rows come back in the order they were added, and only the second has tax included.
        Assert.Equal(new[] { ("1", "120", "1", false), ("3", "165", "2", true) }, prices);
    }

    [Fact]
    public async Task ASearchFromALaterPageShowsTheFirstPageOfMatches()
    {
        using var ctx = new ClientContext();
        await ctx.SignInStaff();
        // Eleven rooms are saved through the client's RestService.
        for (var i = 1; i <= 11; i++)
            await ctx.Save("room", new RoomModel { Room = new Room { RoomName = $"Suite {i}", Availability = 1, BedTypeID = 1, Adults = 2 } });

        var list = ctx.Render<Rooms>();
        // With eleven rooms the list needs two page links.
        list.WaitForAssertion(() => Assert.Equal(2, list.FindAll("button.page-link").Count));
        await list.Press(p => p.FindAll("button.page-link")[1]);
        // The second page starts at Suite 11.
        list.WaitForAssertion(() => Assert.Equal("Suite 11", list.Find("tbody .username").TextContent));
        await list.Set(p => p.Find("input[placeholder=Search]"), "suite");
        await list.Press(p => p.Find("button.search-button-top"));

        // The first match on the first page is expected, not a second page of results.
        list.WaitForAssertion(() => Assert.Equal("Suite 1", list.Find("tbody .username").TextContent));
    }

    private static async Task AddPrice(IRenderedComponent<RoomSingle> page, string meal, string price, string tax, bool incTax)
    {
        // The first footer select is the meal type and the second is the tax category.
        await page.Set(p => p.FindAll("tfoot select")[0], meal);
        await page.Set(p => p.Find("tfoot input[type=number]"), price);
        await page.Set(p => p.FindAll("tfoot select")[1], tax);
        await page.Set(p => p.Find("tfoot input[type=checkbox]"), incTax);
        // The plus icon appends what the footer holds as a new price row.
        await page.Press(p => p.Find("tfoot i.fa-plus"));
    }
}
