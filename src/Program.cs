/*
 * Starts the WebAssembly client. Main builds the host, reads the culture stored in the browser and
 * sets it as the default before rendering starts. ConfigureServices is public so ClientContext in
 * the tests can register the same services.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Galvelin.Component.Services;
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;

namespace Galvelin.Client
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            builder.RootComponents.Add<App>("#app");

            ConfigureServices(builder.Services, builder.Configuration["ApiUrl"]);

            var host = builder.Build();

            // PageLayout's language switch stores the culture and reloads, so the app starts again
            // here under the stored culture.
            var js = host.Services.GetRequiredService<IJSRuntime>();
            // This call runs after Build because IJSRuntime only exists in the built host's
            // services.
            var culture = await js.InvokeAsync<string>("blazorCulture.get");
            if (!string.IsNullOrEmpty(culture))
            {
                // Both cultures are set before RunAsync, so the first render uses them. When
                // nothing is stored, the browser's default culture stays.
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(culture);
                CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(culture);
            }

            await host.RunAsync();
        }

        /// <summary>
        /// The services the pages inject; apiUrl is the base address of the back-end API.
        /// </summary>
        public static void ConfigureServices(IServiceCollection services, string apiUrl)
        {
            // The Uri is only built when an HttpClient is first resolved. A missing or relative
            // ApiUrl therefore throws at that point rather than at startup.
            services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(apiUrl) });
            services.AddScoped<IRestService, RestService>();
            services.AddBlazoredLocalStorage();
            services.AddAuthorizationCore();
            services.AddScoped<AuthenticationStateProvider, LocalAuthenticationStateProvider>();
            services.AddLocalization();
        }
    }
}
