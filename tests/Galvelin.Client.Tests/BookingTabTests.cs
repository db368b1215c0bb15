using Bunit;
using Galvelin.Client.Shared;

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
}
