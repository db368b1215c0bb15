using Blazored.LocalStorage;
using Bunit;
using Galvelin.CommonModel;
using Galvelin.Component.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http.Json;

namespace Galvelin.Client.Tests;

/// <summary>
/// A bUnit context holding the client's services as Program joins them, with local storage in
/// memory, the JS calls recorded, and the API stand-in hosted in-process behind RestService.
/// </summary>
public class ClientContext : BunitContext
{
    public const string Staff = "staff@galvelin.test";
    public const string StaffPassword = "staff123";
    public const string Customer = "guest@galvelin.test";
    public const string CustomerPassword = "guest123";
    public const string ApiUrl = "http://localhost/api/";

    public WebApplicationFactory<Galvelin.Api.Program> Api { get; } = new();
    public MemoryLocalStorage Storage { get; } = new();

    public ClientContext()
    {
        JSInterop.Mode = JSRuntimeMode.Loose;
        // Waits span calls to the API, whose first call also starts it: one second is too short
        // on a busy machine.
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        Program.ConfigureServices(Services, ApiUrl);
        // bUnit holds a placeholder authorization service, which AuthorizeView refuses.
        Services.AddScoped<IAuthorizationService, DefaultAuthorizationService>();
        Services.AddSingleton<ILocalStorageService>(Storage);
        Services.AddScoped(sp => ApiClient());
    }

    /// <summary>
    /// A client of the in-process stand-in, at the client's API base address.
    /// </summary>
    public HttpClient ApiClient() => Api.CreateDefaultClient(new Uri(ApiUrl));

    /// <summary>
    /// The stand-in's answer to a sign-in; staff name a branch of client 1.
    /// </summary>
    public async Task<LoginResponseModel> Login(string username, string password, int branchId = 0)
    {
        using var http = ApiClient();
        var answer = await http.PostAsJsonAsync("auth/login", new LoginRequestModel { Username = username, Password = password, ClientID = branchId == 0 ? 0 : 1, BranchID = branchId });
        answer.EnsureSuccessStatusCode();
        return await answer.Content.ReadFromJsonAsync<LoginResponseModel>();
    }

    /// <summary>
    /// Signs in through the API and keeps the answer where the client's auth state provider keeps
    /// it, so RestService sends its token. Staff name their branch.
    /// </summary>
    public async Task SignIn(string username, string password, int branchId = 0) =>
        await Storage.SetItemAsync(RestService.UserStorageKey, await Login(username, password, branchId));

    public Task SignInStaff() => SignIn(Staff, StaffPassword, 1);

    public Task SignInCustomer() => SignIn(Customer, CustomerPassword);

    protected override void Dispose(bool disposing)
    {
        if (disposing)
            Api.Dispose();
        base.Dispose(disposing);
    }
}
