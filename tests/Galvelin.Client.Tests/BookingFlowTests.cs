/*
 * Drives the public booking path in bUnit against rooms the tests add through ClientContext: a
 * stay search on the booking tab, the reservation list, the cart in local storage, the
 * confirmation page and the booking summary. A guest who is not signed in gets a request for a
 * one-time code on the first PROCEED and books on the second, using the code the context reports
 * as sent to that address; a signed-in customer books at once. Prices, rooms-left lines, cart
 * fields and JS message calls are read back from the rendered markup, from storage or from the
 * interop log. Some tests read the saved booking or list back through a staff HTTP client.
 */
using Bunit;
using Bunit.TestDoubles;
using Galvelin.Client.Pages.Dashboard.Customer;
using Galvelin.Client.Pages.Web;
using Galvelin.Client.Shared;
using Galvelin.CommonModel;
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace Galvelin.Client.Tests;

public class BookingFlowTests
{
    /// <summary>
    /// The e-mail address that Proceed types, and whose last sent code SentCode looks up.
    /// </summary>
    private const string Guest = "achol@example.test";

    [Fact]
    public async Task AStaySearchListsTheRoomAndSelectingItFillsTheCart()
    {
        using var ctx = new ClientContext();
        // AddRoom returns the ID of the room's price, which the cart must later carry.
        var priceId = await ctx.AddRoom("Deluxe Double", rooms: 3, price: 120);

        var tab = ctx.Render<BookingTab>();
        // Check-in and check-out go in as yyyy-MM-dd strings two days apart, so the search covers
        // 2 nights; the member counts come out below as 1 room, 2 adults and 1 child.
        await tab.InvokeAsync(() => tab.Instance.GetBookingDate(Hotel.Night.ToString("yyyy-MM-dd"), Hotel.Night.AddDays(2).ToString("yyyy-MM-dd")));
        await tab.InvokeAsync(() => tab.Instance.GetMemberCount("1", "2", "1"));
        await tab.Press(p => p.FindAll("button.btn-find-room")[0]);
        Assert.Equal("reservation", ctx.LastNavigation());

        var page = ctx.Render<ReservationWeb>();
        // The heading adds the meal type as "with Breakfast", while the body heading writes
        // "With"; both spellings are pinned as they render.
        page.WaitForAssertion(() => Assert.Equal("Deluxe Double with Breakfast", page.Find(".room-options h3").TextContent));
        Assert.Equal("Deluxe Double With Breakfast", page.Find(".Available-room-body-left h4").TextContent);
        Assert.Equal("120", page.Find(".room-price .new-price").TextContent);
        // Skip(1) passes over the first price line, leaving the room and night count and the guest
        // count.
        Assert.Equal(new[] { "1 room /2 night", "2 adults and 1 childs" }, page.FindAll(".room-price p.room-price-text").Skip(1).Select(p => p.TextContent.Trim()));
        // With Availability 3 and no bookings, every night of the stay has 3 free rooms.
        Assert.Equal("Only 3 rooms left on our site", page.Find(".room-price .rooms-left").TextContent.Trim());

        await page.Press(p => p.Find("button.btn-select-room"));
        var cart = await ctx.Storage.GetItemAsync<CartModel>("cart");
        // The cart holds the price ID, 1 room and the 2 days of the search.
        Assert.Equal((priceId, 1, 2), (cart.RoomPriceID, cart.Carted, cart.Days));
        Assert.Equal("confirm-booking", ctx.LastNavigation());
    }

    [Fact]
    public async Task AGuestIsAskedForTheCodeThenBooksAndSeesTheSummary()
    {
        using var ctx = new ClientContext();
        await ctx.Choose(await ctx.AddRoom("Deluxe Double", rooms: 3, price: 120), rooms: 1, nights: 2);

        var page = ctx.RenderConfirmBooking();
        page.WaitForAssertion(() => Assert.Contains("Deluxe Double", page.Find(".booked-room-info").TextContent));
        // Without a code, the first PROCEED sends one and asks for it instead of booking.
        await Proceed(page, otp: null);
        Assert.Equal("Check your email inbox for the OTP verification code and then enter the code", ctx.JSInterop.VerifyInvoke("ShowMessage").Arguments[0]);

        // With the code sent to that address, the booking is saved as 1 and the cart is emptied.
        await Proceed(page, otp: ctx.SentCode(Guest));
        Assert.Equal("booking-summary/1", ctx.LastNavigation());
        Assert.False(ctx.Storage.Items.ContainsKey("cart"));

        var summary = ctx.Render<BookingCompleted>(p => p.Add(x => x.Id, 1));
        summary.WaitForAssertion(() => Assert.Equal("1001", summary.Find(".booking-complete-header p").TextContent));
        Assert.Equal(new[] { Hotel.Night.ToString("dd MMM yyy"), Hotel.Night.AddDays(2).ToString("dd MMM yyy") }, summary.FindAll(".booking-complete-body h5").Select(h => h.TextContent));
        // Two nights at 120 give 240; with no promocode and no tax category passed to AddRoom,
        // discount and taxes show $0.
        Assert.Equal(new[] { ("Room Charges", "$240"), ("Promocode Discount", "$0"), ("Taxes", "$0"), ("Total", "$240") }, Rows(summary));
    }

    [Fact]
    public async Task ASignedInCustomerBooksWithoutACodeUnderTheAccount()
    {
        using var ctx = new ClientContext();
        await ctx.Choose(await ctx.AddRoom("Deluxe Double", rooms: 3, price: 120), rooms: 1, nights: 1);
        await ctx.SignInCustomer();

        var page = ctx.RenderConfirmBooking();
        page.WaitForAssertion(() => Assert.Contains("Deluxe Double", page.Find(".booked-room-info").TextContent));
        // A signed-in customer gets no e-mail field, and below, no code message is shown.
        Assert.Empty(page.FindAll("input[placeholder='Email Address']"));
        await page.Set(p => p.Find("input[placeholder='First Name']"), "Amna");
        await page.Press(p => p.Find("button.btn-proceed-pay"));

        Assert.Equal("booking-summary/1", ctx.LastNavigation());
        Assert.Empty(ctx.JSInterop.Invocations["ShowMessage"]);
        using var staff = await ctx.Http(ClientContext.Staff, ClientContext.StaffPassword, 1);
        var booking = await staff.GetFromJsonAsync<BookingDetailViewModel>("receptionist/get?id=1");
        // The booking carries an e-mail and a phone that the page never asked for, so they come
        // from the customer's account.
        Assert.Equal((ClientContext.Customer, "5550100002"), (booking.Details.EmailAddress, booking.Details.Phone));
    }

    [Fact]
    public async Task ThePaymentChosenIsWhatTheBookingShows()
    {
        using var ctx = new ClientContext();
        var priceId = await ctx.AddRoom("Deluxe Double", rooms: 3, price: 120);
        await ctx.SignInCustomer();

        // Pay At Hotel is checked at first and left so; then Pay Now is chosen.
        foreach (var (payNow, id, mode) in new[] { (false, 1, "Cash"), (true, 2, "Online") })
        {
            // The cart is chosen again on each pass, because a finished booking empties it.
            await ctx.Choose(priceId, rooms: 1, nights: 1);
            var page = ctx.RenderConfirmBooking();
            page.WaitForAssertion(() => page.Find("input[placeholder='First Name']"));
            // The radio with value true starts checked; the view then shows Cash for it and Online
            // for value false.
            Assert.Equal("true", page.Find("input[name=Payment][checked]").GetAttribute("value"));
            if (payNow)
                await page.Set(p => p.Find("input[name=Payment][value=false]"), "false");
            await page.Set(p => p.Find("input[placeholder='First Name']"), "Amna");
            await page.Press(p => p.Find("button.btn-proceed-pay"));

            Assert.Equal($"booking-summary/{id}", ctx.LastNavigation());
            var view = ctx.Render<ViewBooking>(p => p.Add(x => x.Id, id));
            view.WaitForAssertion(() => Assert.Equal(mode, view.Field("Payment Mode").GetAttribute("value")));
        }
    }

    [Fact]
    public async Task AnEmptyGuestFormShowsEveryMissingField()
    {
        using var ctx = new ClientContext();
        await ctx.Choose(await ctx.AddRoom("Deluxe Double", rooms: 3, price: 120), rooms: 1, nights: 1);

        var page = ctx.RenderConfirmBooking();
        page.WaitForAssertion(() => Assert.Contains("Deluxe Double", page.Find(".booked-room-info").TextContent));
        await page.Press(p => p.Find("button.btn-proceed-pay"));

        // Pressing PROCEED with nothing filled gives one message naming all three missing fields,
        // each followed by "</br>".
        Assert.Equal("Please enter guest details </br>Please email address </br>Please contact number </br>", ctx.JSInterop.VerifyInvoke("ErrorMessage").Arguments[0]);
    }

    [Fact]
    public async Task TheConfirmationPageOpensWithoutASavedSearch()
    {
        using var ctx = new ClientContext();
        await ctx.Choose(await ctx.AddRoom("Deluxe Double", rooms: 3, price: 120), rooms: 1, nights: 1);
        // Without the saved search, the page still shows the room from the cart.
        await ctx.Storage.RemoveItemAsync("SearchData");

        var page = ctx.RenderConfirmBooking();

        page.WaitForAssertion(() => Assert.Contains("Deluxe Double", page.Find(".booked-room-info").TextContent));
    }

    [Fact]
    public async Task AvailabilityFallsAsBookingsFillANight()
    {
        using var ctx = new ClientContext();
        var priceId = await ctx.AddRoom("Deluxe Double", rooms: 2, price: 120);
        // Each search covers one night; free rooms are Availability less the rooms that bookings
        // hold on that night.
        Assert.Equal(new[] { "Only 2 rooms left on our site" }, await Offered(ctx, Hotel.Night, rooms: 1));

        await ctx.Book(priceId, rooms: 1, Hotel.Night, nights: 1);
        // 2 less 1 booked leaves 1; a search for 2 rooms then lists no room at all.
        Assert.Equal(new[] { "Only 1 rooms left on our site" }, await Offered(ctx, Hotel.Night, rooms: 1));
        Assert.Empty(await Offered(ctx, Hotel.Night, rooms: 2));

        await ctx.Book(priceId, rooms: 1, Hotel.Night, nights: 1);
        Assert.Empty(await Offered(ctx, Hotel.Night, rooms: 1));
        // Both bookings held only the first night, so the next night still has 2 free.
        Assert.Equal(new[] { "Only 2 rooms left on our site" }, await Offered(ctx, Hotel.Night.AddDays(1), rooms: 1));
    }

    [Fact]
    public async Task ThePromocodeDiscountAndTheTaxAreTakenPerNightForTheBookedRooms()
    {
        using var ctx = new ClientContext();
        using (var staff = await ctx.Http(ClientContext.Staff, ClientContext.StaffPassword, 1))
            await staff.PostAsJsonAsync("promocode/save", new Promocodes { Promocode = "NILE15", StartDate = DateTime.Today, EndDate = DateTime.Today, MaximumAllowed = 1, DiscountPercentage = 15, IsActive = true });
        // 112 including 12 % tax is 100 a night without it.
        await ctx.Choose(await ctx.AddRoom("Deluxe Double", rooms: 3, price: 112, taxCategoryId: 2, incTax: true), rooms: 2, nights: 3);
        await ctx.SignInCustomer();

        var page = ctx.RenderConfirmBooking();
        // The two spaces after the x are part of the rendered text.
        page.WaitForAssertion(() => Assert.Contains("2 x  Deluxe Double", page.Find(".booked-room-info").TextContent));
        await page.Set(p => p.Find("input[placeholder=Promocode]"), "NILE15");
        // Pressing the gift icon applies the typed promocode to the price summary.
        await page.Press(p => p.Find("i.fa-gift"));
        // Per night: net 200, discount 30, tax 12 % of 170 = 20.40, gross 190.40; times 3 nights.
        Assert.Equal(new[] { ("Net Price", "$600"), ("Promocode Discount", "- $90"), ("Taxes & Fees", "$61.2"), ("Total", "$571.2") }, Rows(page.FindAll("table.price-summary-list")[1]));

        await page.Set(p => p.Find("input[placeholder='First Name']"), "Amna");
        await page.Press(p => p.Find("button.btn-proceed-pay"));
        Assert.Equal("booking-summary/1", ctx.LastNavigation());
        var summary = ctx.Render<BookingCompleted>(p => p.Add(x => x.Id, 1));
        // The summary shows the discount without the minus sign that the confirmation page puts
        // before it.
        summary.WaitForAssertion(() => Assert.Equal(new[] { ("Room Charges", "$600"), ("Promocode Discount", "$90"), ("Taxes", "$61.2"), ("Total", "$571.2") }, Rows(summary)));
    }

    [Fact]
    public async Task AWrongCodeSavesNothingAndSendsANewOne()
    {
        using var ctx = new ClientContext();
        await ctx.Choose(await ctx.AddRoom("Deluxe Double", rooms: 3, price: 120), rooms: 1, nights: 1);
        var page = ctx.RenderConfirmBooking();
        page.WaitForAssertion(() => Assert.Contains("Deluxe Double", page.Find(".booked-room-info").TextContent));
        await Proceed(page, otp: null);
        var sent = ctx.SentCode(Guest);

        // Whichever of the two codes differs from the one sent is typed, so the code is always
        // wrong.
        await Proceed(page, otp: sent == "111111" ? "222222" : "111111");

        // The two messages are the first request for a code and the one after the wrong code; no
        // navigation happens.
        Assert.Equal(2, ctx.JSInterop.Invocations["ShowMessage"].Count);
        Assert.Empty(ctx.Services.GetRequiredService<BunitNavigationManager>().History);
        Assert.NotEqual(sent, ctx.SentCode(Guest));
        using var staff = await ctx.Http(ClientContext.Staff, ClientContext.StaffPassword, 1);
        // An empty filter lists every booking, and the list has none.
        var list = await (await staff.PostAsJsonAsync("receptionist/get-booking-list", new BookingListPostModel())).Content.ReadFromJsonAsync<PagedList<BookingListViewModel>>();
        Assert.Empty(list.Data);
    }

    /// <summary>
    /// A guest who is not signed in fills one guest, the e-mail and the phone, and the code when
    /// one is given, and presses PROCEED.
    /// </summary>
    private static async Task Proceed(IRenderedComponent<CascadingAuthenticationState> page, string otp)
    {
        await page.Set(p => p.Find("input[placeholder='First Name']"), "Achol");
        await page.Set(p => p.Find("input[placeholder='Last Name']"), "Garang");
        await page.Set(p => p.Find("input[placeholder='Email Address']"), Guest);
        await page.Set(p => p.Find("input[placeholder='Contact Number']"), "5550100009");
        // With a null code, the code field is left alone.
        if (otp != null)
            await page.Set(p => p.Find("#txtOTP"), otp);
        await page.Press(p => p.Find("button.btn-proceed-pay"));
    }

    /// <summary>
    /// The rooms-left lines that the reservation page shows for a search from that night to the
    /// next.
    /// </summary>
    private static async Task<string[]> Offered(ClientContext ctx, DateTime night, int rooms)
    {
        await ctx.Storage.SetItemAsync("SearchData", new SearchRoomPostModel { CheckinDate = night, CheckoutDate = night.AddDays(1), Rooms = rooms, Adults = 2, Promocode = "" });
        // The scrollToDiv calls are counted before rendering, so the wait ends at the one call the
        // new search makes.
        var searches = ctx.JSInterop.Invocations["scrollToDiv"].Count;
        var page = ctx.Render<ReservationWeb>();
        page.WaitForAssertion(() => Assert.Equal(searches + 1, ctx.JSInterop.Invocations["scrollToDiv"].Count));
        // Read in the dispatcher, after the render that follows the search.
        return await page.InvokeAsync(() => page.FindAll(".room-price .rooms-left").Select(p => p.TextContent.Trim()).ToArray());
    }

    /// <summary>
    /// The first table of the summary holds the price rows.
    /// </summary>
    private static (string, string)[] Rows(IRenderedComponent<BookingCompleted> summary) => Rows(summary.Find("table"));

    /// <summary>
    /// Each body row gives its first two cells' trimmed text as a pair.
    /// </summary>
    private static (string, string)[] Rows(AngleSharp.Dom.IElement table) =>
        table.QuerySelectorAll("tbody tr").Select(r => (r.Children[0].TextContent.Trim(), r.Children[1].TextContent.Trim())).ToArray();
}
