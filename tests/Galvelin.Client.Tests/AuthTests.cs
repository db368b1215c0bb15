/*
 * Tests the sign-in, sign-up and navigation-menu components in bUnit, each test on a new
 * ClientContext that it disposes. The tests fill the rendered forms through element selectors and
 * submit them. They then wait for a navigation or a JavaScript message call before checking the
 * user's roles. A refused attempt is checked by the arguments of the ErrorMessage call and by
 * nothing being stored under RestService.UserStorageKey.
 */
using Bunit;
using Galvelin.Client.Shared;
using Galvelin.Component.Services;
using Microsoft.AspNetCore.Components.Authorization;

namespace Galvelin.Client.Tests;

public class AuthTests
{
    /// <summary>
    /// A customer signs in on the web login page by its text and password inputs; success is the
    /// navigation to the site root and a user in the Customer role.
    /// </summary>
    [Fact]
    public async Task CustomerSignsInOnTheWebSite()
    {
        using var ctx = new ClientContext();
        var page = ctx.Render<Pages.Web.Login>();

        await page.Find("input[type=text]").ChangeAsync(ClientContext.Customer);
        await page.Find("input[type=password]").ChangeAsync(ClientContext.CustomerPassword);
        await page.Find("form").SubmitAsync();

        // WaitForAssertion reruns the check as the page re-renders, so the role is read only after
        // the submit has led to the navigation.
        page.WaitForAssertion(() => Assert.Equal("/", ctx.LastNavigation()));
        Assert.True((await ctx.User()).IsInRole("Customer"));
    }

    /// <summary>
    /// Staff sign in on the back-office login in two submits: the first, with name and password,
    /// brings up the client select, and the second posts the chosen client and branch.
    /// </summary>
    [Fact]
    public async Task StaffChooseTheirBranchBeforeTheBackOffice()
    {
        using var ctx = new ClientContext();
        var page = ctx.Render<Pages.Auth.Login>();

        await page.Find("input[placeholder='Username or email']").ChangeAsync(ClientContext.Staff);
        await page.Find("input[type=password]").ChangeAsync(ClientContext.StaffPassword);
        await page.Find("form").SubmitAsync();
        page.WaitForAssertion(() => page.Find("select#ClientID"));
        // Client 1 is picked here; the branch select then offers that client's branches.
        await page.Find("select#ClientID").ChangeAsync("1");
        // No branch is shown until one is picked, and the one picked is posted.
        page.WaitForAssertion(() => Assert.Equal(new[] { "", "Juba", "Nimule" }, page.FindAll("select#BranchID option").Select(o => o.TextContent)));
        await page.Find("select#BranchID").ChangeAsync("1");
        await page.Find("form").SubmitAsync();

        // The back office opens at /home, and the signed-in user holds the Halls role of the staff
        // account.
        page.WaitForAssertion(() => Assert.Equal("/home", ctx.LastNavigation()));
        Assert.True((await ctx.User()).IsInRole("Halls"));
    }

    [Fact]
    public async Task WrongPasswordIsRefused()
    {
        using var ctx = new ClientContext();
        var page = ctx.Render<Pages.Web.Login>();

        await page.Find("input[type=text]").ChangeAsync(ClientContext.Customer);
        await page.Find("input[type=password]").ChangeAsync("not-the-password");
        await page.Find("form").SubmitAsync();

        // VerifyInvoke fails until ErrorMessage has been called, so the wait lasts until the
        // refusal arrives; the arguments are the message and the form's title.
        page.WaitForAssertion(() => Assert.Equal(new object[] { "Wrong e-mail or password", "Sign in" }, ctx.JSInterop.VerifyInvoke("ErrorMessage").Arguments));
        // Nothing is stored under the user key, so the refused attempt leaves no one signed in.
        Assert.False(ctx.Storage.Items.ContainsKey(RestService.UserStorageKey));
    }

    /// <summary>
    /// A sign-up with a fresh address shows a success message, returns to the root and signs the
    /// new customer in.
    /// </summary>
    [Fact]
    public async Task NewCustomerSignsUpAndIsSignedIn()
    {
        using var ctx = new ClientContext();
        var page = ctx.Render<Pages.Web.Registration>();

        await FillSignUp(page, "nyibol@galvelin.test");
        await page.Find("form").SubmitAsync();

        page.WaitForAssertion(() => ctx.JSInterop.VerifyInvoke("SuccessMessage"));
        Assert.Equal("/", ctx.LastNavigation());
        Assert.True((await ctx.User()).IsInRole("Customer"));
        // The address just registered and the password FillSignUp typed are used to sign in once
        // more.
        await ctx.SignIn("nyibol@galvelin.test", "secret1");
    }

    [Fact]
    public async Task TakenEmailIsRefused()
    {
        using var ctx = new ClientContext();
        var page = ctx.Render<Pages.Web.Registration>();

        // This address already belongs to the context's customer account.
        await FillSignUp(page, ClientContext.Customer);
        await page.Find("form").SubmitAsync();

        page.WaitForAssertion(() => Assert.Equal(new object[] { "This e-mail address is already registered", "Sign up" }, ctx.JSInterop.VerifyInvoke("ErrorMessage").Arguments));
        Assert.False(ctx.Storage.Items.ContainsKey(RestService.UserStorageKey));
    }

    /// <summary>
    /// Waits until the country select, the second select of the form, lists Kenya, so that choosing
    /// value 2 happens after its options exist; both password fields get the same value.
    /// </summary>
    private static async Task FillSignUp(IRenderedComponent<Pages.Web.Registration> page, string email)
    {
        page.WaitForAssertion(() => Assert.Contains("Kenya", page.FindAll("select")[1].TextContent));
        await page.Find("select#inputState").ChangeAsync("Mrs");
        await page.Find("#first-name").ChangeAsync("Nyibol");
        await page.Find("#Last-name").ChangeAsync("Garang");
        await page.Find("#inputEmail4").ChangeAsync(email);
        await page.Find("#inputZip").ChangeAsync("5550100003");
        await page.FindAll("select")[1].ChangeAsync("2");
        await page.FindAll("input[type=password]")[0].ChangeAsync("secret1");
        await page.FindAll("input[type=password]")[1].ChangeAsync("secret1");
    }

    /// <summary>
    /// A customer sees only the home and my-bookings links, while staff see 15 links and none of
    /// them is my-bookings.
    /// </summary>
    [Fact]
    public async Task TheBackOfficeMenuOffersWhatTheUsersRolesOpen()
    {
        using var ctx = new ClientContext();
        await ctx.SignInCustomer();
        var customer = ctx.Render<CascadingAuthenticationState>(p => p.AddChildContent<NavMenu>());
        customer.WaitForAssertion(() => Assert.Equal(new[] { "home", "my-bookings" }, customer.FindAll("a.nav-link").Select(a => a.GetAttribute("href"))));

        // This render is made after the staff sign-in on the same context, so it shows the staff
        // user's menu.
        await ctx.SignInStaff();
        var staff = ctx.Render<CascadingAuthenticationState>(p => p.AddChildContent<NavMenu>());
        staff.WaitForAssertion(() => Assert.Equal(15, staff.FindAll("a.nav-link").Count));
        Assert.DoesNotContain(staff.FindAll("a.nav-link"), a => a.GetAttribute("href") == "my-bookings");
    }
}
