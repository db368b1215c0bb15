/*
 * Checks a customer's bookings pages. Two bookings are made on one room, and the signed-in
 * customer sees only the one made without another guest's email. The customer opens it and reads
 * its details and nightly lines.
 */
using Bunit;
using Galvelin.Client.Pages.Dashboard.Customer;

namespace Galvelin.Client.Tests;

public class CustomerTests
{
    [Fact]
    public async Task ACustomerListsOwnBookingsAndOpensOne()
    {
        using var ctx = new ClientContext();
        var priceId = await ctx.AddRoom("Deluxe Double", rooms: 3, price: 120);
        await ctx.Book(priceId, rooms: 1, Hotel.Night, nights: 1, guestEmail: "achol@example.test");
        await ctx.Book(priceId, rooms: 2, Hotel.Night, nights: 2);
        await ctx.SignInCustomer();

        var list = ctx.Render<MyBookings>();
        list.WaitForAssertion(() => Assert.Equal(new[] { "1002" }, list.FindAll("tbody .username").Select(n => n.TextContent)));
        // The second cell holds the day the booking was made, formatted as dd/MM/yyyy.
        Assert.Equal(DateTime.Today.ToString("dd/MM/yyyy"), list.FindAll("tbody td")[1].TextContent);
        await list.Press(p => p.FindAll("tbody td")[2]);
        Assert.Equal("view-booking/2", ctx.LastNavigation());

        var view = ctx.Render<ViewBooking>(p => p.Add(x => x.Id, 2));
        view.WaitForAssertion(() => Assert.Equal("1002", view.Field("Booking No").GetAttribute("value")));
        Assert.Equal((ClientContext.Customer, "5550100002", "Online"), (view.Field("Email Address").GetAttribute("value"), view.Field("Phone").GetAttribute("value"), view.Field("Payment Mode").GetAttribute("value")));
        // Both nights share the same figures: 120 for each of 2 rooms makes 240 a night, so the
        // two nights come to the $480 total checked below.
        var night = new[] { "120", "2", "240", "0", "240", "0", "0", "240", "Booked" };
        Assert.Equal(new[] { new[] { "Deluxe Double", Hotel.Night.ToString("dd/MM/yyyy") }.Concat(night), new[] { "Deluxe Double", Hotel.Night.AddDays(1).ToString("dd/MM/yyyy") }.Concat(night) },
            view.FindAll("table")[0].QuerySelectorAll("tbody tr").Select(r => r.Children.Select(c => c.TextContent)));
        Assert.Equal("$480", view.FindAll("table")[1].QuerySelectorAll("tbody tr").Last().Children[1].TextContent);
    }
}
