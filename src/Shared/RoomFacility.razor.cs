/*
 * Shows a room's facilities in a card whose header edit action switches between two views: a grid
 * of image tiles for the facilities marked available, and a checklist of every facility whose
 * boxes write straight to that item's IsAvailable flag. The parent supplies the list through
 * RoomFacilities, and it must not be null in either view, since the checklist's foreach and the
 * grid's Where both fail on null. Only the component's own isEditMode flag, flipped by the header
 * callback, chooses the view.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Component;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using System.Collections.Generic;
using System.Linq;

namespace Galvelin.Client.Shared
{
    public class RoomFacility : ComponentBase
    {
        [Parameter]
        public List<RoomFacilityModel> RoomFacilities { get; set; }
        [Inject]
        private IJSRuntime JS { get; set; }
        [Inject]
        private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject]
        private NavigationManager Nav { get; set; }
        [Inject]
        private IRestService RestService { get; set; }

        /// <summary>
        /// Starts false, so the first render is always the read-only grid.
        /// </summary>
        bool isEditMode;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");
            builder.OpenComponent<CardHeader>(2);
            builder.AddAttribute(3, "Title", "Facilities");
            // An EventCallback created with this component as receiver re-renders it after
            // ChangeEditMode runs, so the view switches without an explicit StateHasChanged.
            builder.AddAttribute(4, "OnEdit", EventCallback.Factory.Create(this, ChangeEditMode));
            builder.CloseComponent();

            if (isEditMode)
            {
                // Editable list of all facilities
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "card-body");
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "form-group p-0 mb-4 col-12");
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "form-check p-0");
                // Each item reuses sequence numbers 11 to 21 with no key, so the diff matches
                // checkboxes to items by position; reordering the list reuses the existing
                // elements for different items.
                foreach (var item in RoomFacilities)
                {
                    builder.OpenElement(11, "label");
                    builder.AddAttribute(12, "class", "form-check-label");
                    builder.OpenElement(13, "input");
                    builder.AddAttribute(14, "type", "checkbox");
                    builder.AddAttribute(15, "class", "form-check-input");
                    builder.AddAttribute(16, "checked", BindConverter.FormatValue(item.IsAvailable));
                    // Each pass of foreach has its own item variable, so every binder sets
                    // IsAvailable on its own list entry; the change lands on that entry, and
                    // nothing here sends it anywhere else.
                    builder.AddAttribute(17, "onchange", EventCallback.Factory.CreateBinder(this, value => item.IsAvailable = value, item.IsAvailable));
                    builder.SetUpdatesAttributeName("checked");
                    builder.CloseElement();
                    builder.AddMarkupContent(18, "\r\n\t\t\t\t\t\t\t");
                    builder.OpenElement(19, "span");
                    builder.AddAttribute(20, "class", "form-check-sign");
                    builder.AddContent(21, item.FacilityName);
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                // Available facilities only
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "card-body pb-3");
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "row service-icons");
                // Only checked entries become tiles: with five facilities, two of them available,
                // the grid shows two tiles, and unchecking one in edit mode drops it once the view
                // is switched back.
                foreach (var facility in RoomFacilities.Where(s => s.IsAvailable))
                {
                    builder.OpenElement(26, "div");
                    builder.AddAttribute(27, "class", "col-md-2 mb-4 text-center");
                    builder.OpenElement(28, "div");
                    builder.AddAttribute(29, "class");
                    builder.OpenElement(30, "div");
                    builder.AddAttribute(31, "class", "border rounded");
                    // FileName is quoted inside the CSS url(), so spaces or parentheses in it
                    // keep the background style whole.
                    builder.AddAttribute(32, "style", "background:url('" + facility.FileName + "');height: 100px;width: 100%;background-position: center top !important;background-repeat: no-repeat !important;background-size: cover !important;");
                    builder.CloseElement();
                    builder.AddMarkupContent(33, "\r\n\t\t\t\t\t\t\t");
                    builder.OpenElement(34, "h5");
                    builder.AddAttribute(35, "class", "font-weight-bold d-block pl-1 pr-1 mt-1 mb-1");
                    builder.AddContent(36, facility.FacilityName);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Called from CardHeader's OnEdit; each call flips between the checklist and the grid.
        /// </summary>
        private void ChangeEditMode()
        {
            isEditMode = !isEditMode;
        }
    }
}
