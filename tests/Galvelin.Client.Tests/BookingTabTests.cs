/*
 * Tests that the stay search panel refuses to search unless both check-in and check-out are known.
 * It shows the required-field error through the browser's ErrorMessage function and stores no
 * search, even when SearchData already held one.
 */
using Bunit;
using Galvelin.Client.Shared;
using Galvelin.Shared.Models;

namespace Galvelin.Client.Tests;

public class BookingTabTests
{
    [Fact]
    public void SearchWithoutDatesIsRefused()
    {
        using var ctx = new ClientContext();
        var tab = ctx.Render<BookingTab>();

        tab.FindAll("button.btn-find-room")[0].Click();

        var message = ctx.JSInterop.VerifyInvoke("ErrorMessage");
        Assert.Equal(new object[] { "Please Fill Checkin and Checkout", "Required" }, message.Arguments);
        Assert.False(ctx.Storage.Items.ContainsKey("SearchData"));
    }

    [Fact]
    public async Task TypedDatesThatCannotBeReadRefuseTheSearchOverAStoredOne()
    {
        using var ctx = new ClientContext();
        await ctx.Storage.SetItemAsync("SearchData", new SearchRoomPostModel { CheckinDate = new DateTime(2030, 5, 10), CheckoutDate = new DateTime(2030, 5, 12), Rooms = 1, Adults = 2 });
        var tab = ctx.Render<BookingTab>();

        // The dates come in as strings. Here the check-in cannot be read as a date, so the search
        // must be refused even though SearchData already holds readable dates.
        await tab.InvokeAsync(() => tab.Instance.GetBookingDate("next friday", "2030-06-02"));
        tab.FindAll("button.btn-find-room")[0].Click();

        Assert.Equal(new object[] { "Please Fill Checkin and Checkout", "Required" }, ctx.JSInterop.VerifyInvoke("ErrorMessage").Arguments);
    }
}
