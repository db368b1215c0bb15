/*
 * Renders the hall editor with the UI culture set to Arabic and checks that its title and save
 * button use Arabic text.
 */
using Bunit;
using Galvelin.Client.Pages.Dashboard.ContentManagment;
using System.Globalization;

namespace Galvelin.Client.Tests;

public class LanguageTests
{
    [Fact]
    public void PageUnderSecondLanguageShowsArabicLabels()
    {
        var culture = CultureInfo.CurrentUICulture;
        // The culture is set before the context is built, and the finally block restores it for
        // later tests on this thread.
        CultureInfo.CurrentUICulture = new CultureInfo("ar");
        try
        {
            using var ctx = new ClientContext();
            var page = ctx.Render<HallSingle>();

            Assert.Equal("إضافة قاعة جديدة", page.Find("h4.page-title").TextContent);
            Assert.Contains("حفظ", page.Find("button[type=submit]").TextContent);
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }
}
