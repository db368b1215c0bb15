/*
 * Declares a client-namespace class holding injected JS runtime, localizer, navigation and REST
 * service properties, plus an Execute method whose body is empty.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Galvelin.Component.Services;
using Galvelin.Shared.Resources;

namespace Galvelin.Client
{
    public class _Imports
    {
        [Inject] IJSRuntime JS { get; set; }
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] NavigationManager Nav { get; set; }
        [Inject] IRestService RestService { get; set; }

        protected void Execute()
        {
        }
    }
}
