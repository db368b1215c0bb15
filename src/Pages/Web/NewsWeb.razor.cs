/*
 * Shows one news article, chosen by the integer Id in the route, and lists every other article
 * beside it as a card linking to its own read-news page. The whole list is fetched once from
 * cms/get-news in OnInitializedAsync. The article for the current Id is picked from that list both
 * there and in OnParametersSet. The cards link to this same route, so following one changes Id on
 * the existing component, and OnParametersSet reselects the article from the cached list without a
 * new request.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Galvelin.Client.Shared;
using Galvelin.Component.Services;
using Galvelin.Shared.Models;
using Galvelin.Shared.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Galvelin.Client.Pages.Web
{
    [Layout(typeof(WebLayout))]
    [Route("/read-news/{Id:int}")]
    public class NewsWeb : ComponentBase
    {
        /// <summary>
        /// Starts empty, so the first render, made before the fetch finishes, shows no cards.
        /// </summary>
        List<NewsListModel> Newses = new List<NewsListModel>();

        /// <summary>
        /// The article being shown; null when no item in Newses has the route Id.
        /// </summary>
        NewsListModel NewsContent = new NewsListModel();

        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] private NavigationManager Nav { get; set; }
        [Inject] private IRestService RestService { get; set; }

        /// <summary>
        /// The :int constraint means the route only matches numeric segments, so Id is always a
        /// parsed integer.
        /// </summary>
        [Parameter] public int Id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-lg-8  mt-5");
            // Guards the FirstOrDefault result; with no match, the left column renders as an empty
            // div.
            if (NewsContent != null)
            {
                // A null or empty VideoURL selects an image from FileName; any other value renders
                // a video player instead.
                if (string.IsNullOrEmpty(NewsContent.VideoURL))
                {
                    builder.OpenElement(6, "img");
                    builder.AddAttribute(7, "class", "img-fluid rounded");
                    builder.AddAttribute(8, "src", NewsContent.FileName);
                    builder.AddAttribute(9, "alt", "...");
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(10, "video");
                    builder.AddAttribute(11, "width", "100%");
                    builder.AddAttribute(12, "height", "auto");
                    // Added with no value, so the attribute is rendered as present and the player
                    // shows its controls.
                    builder.AddAttribute(13, "controls");
                    builder.OpenElement(14, "source");
                    builder.AddAttribute(15, "src", NewsContent.VideoURL);
                    builder.AddAttribute(16, "type", "video/mp4");
                    builder.CloseElement();
                    builder.AddMarkupContent(17, "\r\n\t\t\t\t\t\tYour browser does not support the video.\r\n\t\t\t\t\t");
                    builder.CloseElement();
                }
                builder.AddMarkupContent(18, "<hr>");
                builder.OpenElement(19, "h1");
                builder.AddAttribute(20, "class", "mt-4");
                builder.AddContent(21, NewsContent.Title);
                builder.CloseElement();
                builder.AddMarkupContent(22, "<hr>");
                builder.OpenElement(23, "p");
                builder.AddContent(24, "Posted on ");
                // Full month name, two-digit day and four-digit year, formatted with the current
                // culture.
                builder.AddContent(25, NewsContent.Date.ToString("MMMM dd, yyyy"));
                builder.CloseElement();
                builder.AddMarkupContent(26, "\r\n\t\t\t\t<hr>");
                // Cast to MarkupString, so the description is emitted as HTML rather than encoded
                // text.
                builder.AddContent(27, (MarkupString)NewsContent.Description);
            }
            builder.CloseElement();
            builder.AddMarkupContent(28, "\r\n\r\n\t\t");

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "col-md-4");
            // Skips the article already shown. A list of five items with one matching Id yields
            // four cards.
            foreach (var news in Newses.Where(s => s.ID != Id))
            {
                builder.OpenElement(31, "div");
                builder.AddAttribute(32, "class", " news-card news-card-read mt-5");
                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "class", "meta");
                builder.OpenElement(35, "div");
                builder.AddAttribute(36, "class", "photo");
                // The card image is set as a CSS background taken from FileName rather than as an
                // img element.
                builder.AddAttribute(37, "style", "background-image: url(" + news.FileName + ")");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(38, "\r\n\t\t\t\t");
                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "description");
                builder.OpenElement(41, "h1");
                builder.AddContent(42, news.Title);
                builder.CloseElement();
                builder.AddMarkupContent(43, "\r\n\t\t\t\t\t");
                builder.OpenElement(44, "h2");
                builder.AddContent(45, news.Date.ToString("dd/MM/yyyy"));
                builder.CloseElement();
                builder.AddMarkupContent(46, "\r\n\t\t\t\t\t");
                builder.OpenElement(47, "p");
                builder.AddContent(48, news.ShortNews);
                builder.CloseElement();
                builder.AddMarkupContent(49, "\r\n\t\t\t\t\t");
                builder.OpenElement(50, "p");
                builder.AddAttribute(51, "class", "read-more");
                builder.OpenElement(52, "a");
                // Links to this same route, so clicking changes Id on the existing component and
                // triggers OnParametersSet.
                builder.AddAttribute(53, "href", "/read-news/" + news.ID.ToString());
                builder.AddContent(54, "Read More");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {


            // Queried once per component instance; later changes to Id reuse this list.
            Newses = await RestService.GetAsync<List<NewsListModel>>("cms/get-news", "", false);

            NewsContent = Newses.Where(s => s.ID == Id).FirstOrDefault();



        }

        protected override void OnParametersSet()
        {
            // Runs on each parameter change, including moves between read-news pages, so the shown
            // article follows Id. On first load the framework calls it only after
            // OnInitializedAsync completes, so it repeats that selection against the loaded list.
            NewsContent = Newses.Where(s => s.ID == Id).FirstOrDefault();
        }

    }
}
