/*
 * Drives the back-office booking pages through bUnit as signed-in staff. Each test makes its
 * bookings through the API with the Hotel helpers, then renders BookingList, BookingSingle or
 * CancelledBookingList and reads them by table cell. Each test builds its own ClientContext and
 * expects its first two bookings to have IDs 1 and 2 and to show as numbers 1001 and 1002. Reads
 * go through WaitForAssertion because the pages fill in only after their API calls return.
 */
using AngleSharp.Dom;
using Bunit;
using Galvelin.Client.Pages.Dashboard.Activity;
using Microsoft.AspNetCore.Components;

namespace Galvelin.Client.Tests;

public class ReceptionTests
{
    [Fact]
    public async Task StaffFindBookingsByStayDateBookingDateAndSearch()
    {
        using var ctx = new ClientContext();
        // The price ID is reused so that both bookings are for the same room type.
        var priceId = await ctx.AddRoom("Deluxe Double", rooms: 3, price: 120);
        await ctx.Book(priceId, rooms: 1, Hotel.Night, nights: 2, guestEmail: "achol@example.test", phone: "5550100009");
        await ctx.Book(priceId, rooms: 1, Hotel.Night.AddDays(5), nights: 1, guestEmail: "deng@example.test", phone: "5550100010");
        await ctx.SignInStaff();

        var list = ctx.Render<BookingList>();
        // The assertion expects the later booking listed first.
        list.WaitForAssertion(() => Assert.Equal(new[] { "1002", "1001" }, Numbers(list)));
        // The fifth and sixth cells of the top row hold the guest's e-mail and phone, here those
        // of the second booking.
        Assert.Equal(new[] { "deng@example.test", "5550100010" }, list.FindAll("tbody tr")[0].Children.Skip(4).Take(2).Select(c => c.TextContent));

        // The first booking covers Night and Night+1 and the second starts at Night+5, so a stay
        // date of Night+1 matches only 1001.
        await list.Set("Stay Date", Hotel.Night.AddDays(1).ToString("yyyy-MM-dd"));
        await Show(list);
        list.WaitForAssertion(() => Assert.Equal(new[] { "1001" }, Numbers(list)));

        // Clearing the stay date first lets the search text filter on its own.
        await list.Set("Stay Date", "");
        // The upper-case text is expected to match the lower-case e-mail.
        await list.Set(p => p.Find("input[placeholder=Search]"), "DENG");
        await list.Press(p => p.Find("button.search-button-top"));
        list.WaitForAssertion(() => Assert.Equal(new[] { "1002" }, Numbers(list)));

        // Both bookings were made during the test, so a booking date of yesterday matches none.
        await list.Set("Booking Date", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
        await Show(list);
        list.WaitForAssertion(() => Assert.Empty(Numbers(list)));

        // The search for DENG still applies, so a booking date of today leaves only 1002.
        await list.Set("Booking Date", DateTime.Today.ToString("yyyy-MM-dd"));
        await Show(list);
        list.WaitForAssertion(() => Assert.Equal(new[] { "1002" }, Numbers(list)));
        // With one row left, the seventh cell of the table is that row's seventh cell, and
        // pressing it opens booking 2.
        await list.Press(p => p.FindAll("tbody td")[6]);
        Assert.Equal("booking/2", ctx.LastNavigation());
    }

    [Fact]
    public async Task StaffCancelOneNightAndThenTheOtherWhichCancelsTheBooking()
    {
        using var ctx = new ClientContext();
        await ctx.Book(await ctx.AddRoom("Deluxe Double", rooms: 3, price: 120), rooms: 1, Hotel.Night, nights: 2, guestEmail: "achol@example.test");
        await ctx.SignInStaff();

        var page = ctx.Render<BookingSingle>(p => p.Add(x => x.Id, 1));
        // Two nights at 120 give the starting total.
        page.WaitForAssertion(() => Assert.Equal("$240", Total(page)));
        // The handler sits on the cell, so the cell around the first night's trash icon is
        // pressed.
        await page.Press(p => p.FindAll("i.fa-trash")[0].Closest("td"));

        page.WaitForAssertion(() => Assert.Equal("$120", Total(page)));
        // In the first table, the last cell marks the first night as cancelled and leaves the
        // second blank.
        Assert.Equal(new[] { "Cancelled", "" }, page.FindAll("table")[0].QuerySelectorAll("tbody tr").Select(r => r.Children.Last().TextContent.Trim()));

        // Find takes the first trash icon left, so this relies on the cancelled night no longer
        // showing one.
        await page.Press(p => p.Find("i.fa-trash").Closest("td"));
        // Once the last night is cancelled, the booking itself counts as cancelled and moves to
        // the cancelled list.
        page.WaitForAssertion(() => Assert.Equal("$0", Total(page)));
        var cancelled = ctx.Render<CancelledBookingList>();
        cancelled.WaitForAssertion(() => Assert.Equal(new[] { "1001" }, Numbers(cancelled)));
    }

    [Fact]
    public async Task StaffCancelAWholeBookingAndFindItAmongTheCancelled()
    {
        using var ctx = new ClientContext();
        var priceId = await ctx.AddRoom("Deluxe Double", rooms: 3, price: 120);
        await ctx.Book(priceId, rooms: 1, Hotel.Night, nights: 2, guestEmail: "achol@example.test");
        await ctx.Book(priceId, rooms: 1, Hotel.Night, nights: 1, guestEmail: "deng@example.test");
        await ctx.SignInStaff();

        var page = ctx.Render<BookingSingle>(p => p.Add(x => x.Id, 1));
        // Waiting for the booking number makes sure the page has loaded before Cancel Booking is
        // pressed.
        page.WaitForAssertion(() => Assert.Equal("1001", page.Field("Booking No").GetAttribute("value")));
        await page.Press(p => Button(p, "Cancel Booking"));
        page.WaitForAssertion(() => Assert.Equal("bookings", ctx.LastNavigation()));

        var list = ctx.Render<BookingList>();
        list.WaitForAssertion(() => Assert.Equal(new[] { "1002" }, Numbers(list)));
        var cancelled = ctx.Render<CancelledBookingList>();
        cancelled.WaitForAssertion(() => Assert.Equal(new[] { "1001" }, Numbers(cancelled)));
    }

    [Fact]
    public async Task StaffCheckInAGuestAndKeepThePaymentReference()
    {
        using var ctx = new ClientContext();
        await ctx.Book(await ctx.AddRoom("Deluxe Double", rooms: 3, price: 120), rooms: 1, Hotel.Night, nights: 1, guestEmail: "achol@example.test");
        await ctx.SignInStaff();

        var page = ctx.Render<BookingSingle>(p => p.Add(x => x.Id, 1));
        page.WaitForAssertion(() => Assert.Equal("achol@example.test", page.Field("Email Address").GetAttribute("value")));
        await page.Set("Payment Reference No", "TX-4471");
        await page.Press(p => Button(p, "Checked In"));

        page.WaitForAssertion(() => Assert.Equal("bookings", ctx.LastNavigation()));
        // SuccessMessage is called through JS interop with the message first and the title second.
        Assert.Equal(new object[] { "The guest has been checked in", "Check In" }, ctx.JSInterop.VerifyInvoke("SuccessMessage").Arguments);
        var again = ctx.Render<BookingSingle>(p => p.Add(x => x.Id, 1));
        again.WaitForAssertion(() => Assert.Equal("TX-4471", again.Field("Payment Reference No").GetAttribute("value")));
        // After check-in, the page no longer offers the check-in or cancel actions.
        Assert.DoesNotContain(again.FindAll("button"), b => b.TextContent is "Checked In" or "Cancel Booking");
    }

    /// <summary>
    /// The cells marked username hold booking numbers on the booking lists.
    /// </summary>
    private static string[] Numbers<T>(IRenderedComponent<T> list) where T : IComponent =>
        list.FindAll("tbody .username").Select(n => n.TextContent).ToArray();

    /// <summary>
    /// The date filters take effect only when Show is pressed.
    /// </summary>
    private static Task Show(IRenderedComponent<BookingList> list) => list.Press(p => Button(p, "Show"));

    /// <summary>
    /// Single throws if no button, or more than one, has that text.
    /// </summary>
    private static IElement Button<T>(IRenderedComponent<T> page, string text) where T : IComponent =>
        page.FindAll("button").Single(b => b.TextContent.Trim() == text);

    /// <summary>
    /// The second table's last row holds the total in its second cell.
    /// </summary>
    private static string Total(IRenderedComponent<BookingSingle> page) =>
        page.FindAll("table")[1].QuerySelectorAll("tbody tr").Last().Children[1].TextContent;
}
