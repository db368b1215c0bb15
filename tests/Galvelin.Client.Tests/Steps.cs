using AngleSharp.Dom;
using Bunit;
using Bunit.TestDoubles;
using Galvelin.Client.Pages.Web;
using Galvelin.CommonModel;
using Galvelin.Component.Services;
using Galvelin.Shared.Enum;
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Claims;

namespace Galvelin.Client.Tests;

/// <summary>
/// Steps the tests share: what the client did last, and back-office rows saved through the
/// client's RestService by the signed-in user.
/// </summary>
internal static class Steps
{
    public static string LastNavigation(this ClientContext ctx) =>
        ctx.Services.GetRequiredService<BunitNavigationManager>().History.First().Uri;

    public static async Task<ClaimsPrincipal> User(this ClientContext ctx) =>
        (await ctx.Services.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync()).User;

    public static async Task Save<T>(this ClientContext ctx, string group, T row) =>
        Assert.NotNull(await ctx.Services.GetRequiredService<IRestService>().PostAsync<SuccessResponse, T>($"{group}/save", row));
}

/// <summary>
/// Finding an element and firing its event happen together in the renderer's dispatcher, so that
/// a render caused by an API call coming back cannot land in between and leave the event on a
/// handler that is gone. Each step answers when its handler is done.
/// </summary>
internal static class Ui
{
    /// <summary>
    /// The input or select of the form group labelled so.
    /// </summary>
    public static IElement Field<T>(this IRenderedComponent<T> page, string label) where T : IComponent =>
        page.FindAll("div.form-group").First(g => g.QuerySelector("label")?.TextContent.Trim() == label).QuerySelector("input, select");

    public static Task Set<T>(this IRenderedComponent<T> page, Func<IRenderedComponent<T>, IElement> find, object value) where T : IComponent =>
        page.InvokeAsync(() => find(page).ChangeAsync(new ChangeEventArgs { Value = value }));

    public static Task Set<T>(this IRenderedComponent<T> page, string label, object value) where T : IComponent =>
        page.Set(p => p.Field(label), value);

    public static Task Press<T>(this IRenderedComponent<T> page, Func<IRenderedComponent<T>, IElement> find) where T : IComponent =>
        page.InvokeAsync(() => find(page).ClickAsync(new MouseEventArgs()));

    public static Task SubmitForm<T>(this IRenderedComponent<T> page) where T : IComponent =>
        page.InvokeAsync(() => page.Find("form").SubmitAsync());
}

/// <summary>
/// Rooms, stays and bookings made through the stand-in's API, for the tests that are not about
/// making them.
/// </summary>
internal static class Hotel
{
    /// <summary>
    /// The first night of the stays the tests book.
    /// </summary>
    public static readonly DateTime Night = DateTime.Today.AddDays(10);

    /// <summary>
    /// A client of the stand-in carrying the token of that account.
    /// </summary>
    public static async Task<HttpClient> Http(this ClientContext ctx, string username, string password, int branchId = 0)
    {
        var http = ctx.ApiClient();
        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (await ctx.Login(username, password, branchId)).AccessToken);
        return http;
    }

    /// <summary>
    /// Saves a room with a breakfast price in the back office; answers the price's ID.
    /// </summary>
    public static async Task<int> AddRoom(this ClientContext ctx, string name, int rooms, decimal price, int taxCategoryId = 3, bool incTax = false)
    {
        using var staff = await ctx.Http(ClientContext.Staff, ClientContext.StaffPassword, 1);
        (await staff.PostAsJsonAsync("room/save", new RoomModel
        {
            Room = new Room { RoomName = name, Availability = rooms, BedTypeID = 1, Adults = 2 },
            Prices = { new RoomPrice { MealTypeID = (int)MealTypes.Breakfast, Price = price, TaxCategoryID = taxCategoryId, IncTax = incTax } },
        })).EnsureSuccessStatusCode();
        var found = await (await staff.PostAsJsonAsync("booking/search-rooms", new SearchRoomPostModel { CheckinDate = Night, CheckoutDate = Night.AddDays(1), Rooms = 1 }))
            .Content.ReadFromJsonAsync<ReservationModel>();
        return found.Rooms.Single(r => r.RoomName == name).RoomDetails[0].RoomPriceID;
    }

    /// <summary>
    /// Keeps a search and a cart in local storage as the search panel and the reservation page
    /// leave them.
    /// </summary>
    public static async Task Choose(this ClientContext ctx, int priceId, int rooms, int nights)
    {
        await ctx.Storage.SetItemAsync("SearchData", new SearchRoomPostModel { CheckinDate = Night, CheckoutDate = Night.AddDays(nights), Rooms = rooms, Adults = 2, Promocode = "" });
        await ctx.Storage.SetItemAsync("cart", new CartModel { RoomPriceID = priceId, Carted = rooms, Days = nights });
    }

    /// <summary>
    /// Books through the API: as the signed-in customer, or as a guest with that e-mail who
    /// enters the code sent; answers the booking's ID.
    /// </summary>
    public static async Task<int> Book(this ClientContext ctx, int priceId, int rooms, DateTime checkIn, int nights, string guestEmail = null, string phone = "5550100009")
    {
        using var http = guestEmail == null ? await ctx.Http(ClientContext.Customer, ClientContext.CustomerPassword) : ctx.ApiClient();
        var cart = await (await http.PostAsJsonAsync("booking/get-cart-item-details", new CartModel { RoomPriceID = priceId, Carted = rooms, Days = nights }))
            .Content.ReadFromJsonAsync<CartedItemViewModel>();
        var model = new BookingPaymentScreenModel
        {
            Booking = new Booking { CheckIn = checkIn, CheckOut = checkIn.AddDays(nights), Adults = 2 },
            BookedRoom = cart,
            Guests = { new BookingGuest { Title = "1", FirstName = "Achol", LastName = "Garang" } },
            Email = guestEmail,
            Mobile = phone,
        };
        var id = await (await http.PostAsJsonAsync("booking/save-booking", model)).Content.ReadFromJsonAsync<int>();
        if (id == -1)
        {
            model.OTP = ctx.SentCode(guestEmail);
            id = await (await http.PostAsJsonAsync("booking/save-booking", model)).Content.ReadFromJsonAsync<int>();
        }
        Assert.True(id > 0);
        return id;
    }

    /// <summary>
    /// The code the stand-in last sent to that address, as the guest reads it in the mail.
    /// </summary>
    public static string SentCode(this ClientContext ctx, string email) =>
        ctx.Api.Services.GetRequiredService<Galvelin.Api.Store>().Otps[email];

    /// <summary>
    /// The confirmation page inside the authentication state its AuthorizeViews read.
    /// </summary>
    public static IRenderedComponent<CascadingAuthenticationState> RenderConfirmBooking(this ClientContext ctx) =>
        ctx.Render<CascadingAuthenticationState>(p => p.AddChildContent<ConfirmBooking>());
}
