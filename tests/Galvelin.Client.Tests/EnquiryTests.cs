/*
 * Follows enquiries from the public contact and meetings forms into the back office. Each form
 * submission must show the shared success message and create exactly one pending enquiry. Staff
 * can then open an enquiry and mark it replied, which the list shows afterwards. Enquiries are
 * read back through the REST service after a staff sign-in.
 */
using Bunit;
using Galvelin.Client.Pages.Dashboard.Activity;
using Galvelin.Client.Pages.Web;
using Galvelin.CommonModel;
using Galvelin.Component.Services;
using Galvelin.Shared.Enum;
using Galvelin.Shared.Models;
using Galvelin.Shared.Tables;
using Microsoft.Extensions.DependencyInjection;

namespace Galvelin.Client.Tests;

public class EnquiryTests
{
    /// <summary>
    /// The text is matched exactly, including the missing space after the full stop, because both
    /// forms show it.
    /// </summary>
    private const string Submitted = "Your enquiry has been submitted.We will contact you shortly!!";

    [Fact]
    public async Task VisitorSendsTheContactForm()
    {
        using var ctx = new ClientContext();
        var page = ctx.Render<ContactUsWeb>();

        await page.Find("input[placeholder='Your First Name']").ChangeAsync("Deng");
        await page.Find("#last-name").ChangeAsync("Akol");
        await page.Find("#phone").ChangeAsync("5550100004");
        await page.Find("#email").ChangeAsync("deng@example.test");
        await page.Find("#subject").ChangeAsync("Airport pick-up");
        await page.Find("textarea[name=message]").ChangeAsync("Can you collect us on Friday?");
        await page.Find("form").SubmitAsync();

        page.WaitForAssertion(() => Assert.Equal(Submitted, ctx.JSInterop.VerifyInvoke("SuccessMessage").Arguments[0]));
        // Assert.Single fails if the submission created no enquiry or more than one.
        var enquiry = Assert.Single(await Enquiries(ctx));
        // Only the day part of the enquiry date is compared, so any time of day it holds does not
        // matter.
        Assert.Equal(("Deng", "Airport pick-up", (int)ContactUsStatus.Pending, DateTime.Today), (enquiry.FirstName, enquiry.Subject, enquiry.Status, enquiry.Date.Value.Date));
    }

    [Fact]
    public async Task VisitorAsksAboutMeetings()
    {
        using var ctx = new ClientContext();
        var page = ctx.Render<HallsWeb>();

        await page.Find("#first-name").ChangeAsync("Deng");
        await page.Find("#last-name").ChangeAsync("Akol");
        await page.Find("#phone").ChangeAsync("5550100004");
        await page.Find("#email").ChangeAsync("deng@example.test");
        await page.Find("textarea[name=message]").ChangeAsync("A room for 40 on 3 May?");
        await page.Find("form").SubmitAsync();

        page.WaitForAssertion(() => Assert.Equal(Submitted, ctx.JSInterop.VerifyInvoke("SuccessMessage").Arguments[0]));
        var enquiry = Assert.Single(await Enquiries(ctx));
        // The test fills no subject on this form, so the enquiry's Subject stays null.
        Assert.Equal(("A room for 40 on 3 May?", null, (int)ContactUsStatus.Pending), (enquiry.Message, enquiry.Subject, enquiry.Status));
    }

    [Fact]
    public async Task StaffMarkAnEnquiryReplied()
    {
        using var ctx = new ClientContext();
        var rest = ctx.Services.GetRequiredService<IRestService>();
        // The enquiry is posted before any sign-in, as a visitor would post it.
        await rest.PostAsync<SuccessResponse, ContactUs>("cms/save-contact-us", new ContactUs
        {
            FirstName = "Deng", LastName = "Akol", Email = "deng@example.test", Mobile = "5550100004", Subject = "Late check-out", Message = "Until 2 pm?",
        });
        await ctx.SignInStaff();

        var list = ctx.Render<ContactUsList>();
        // Cell 4 of the single row holds the status text.
        list.WaitForAssertion(() => Assert.Equal("Pending", list.FindAll("tbody td")[4].TextContent));
        await list.Find("button[title=Edit]").ClickAsync();
        list.WaitForAssertion(() => Assert.Equal("enquiry/1", ctx.LastNavigation()));

        var single = ctx.Render<ContactUsSingle>(p => p.Add(x => x.Id, 1));
        // The sixth form-control input shows the subject, and waiting on it ensures the enquiry
        // has loaded before the form is submitted.
        single.WaitForAssertion(() => Assert.Equal("Late check-out", single.FindAll("input.form-control")[5].GetAttribute("value")));
        // Submitting without any change is what marks the enquiry replied.
        await single.Find("form").SubmitAsync();
        single.WaitForAssertion(() => Assert.Equal("enquiries", ctx.LastNavigation()));
        Assert.Equal(new object[] { "Marked as replied", "Enquiry" }, ctx.JSInterop.VerifyInvoke("SuccessMessage").Arguments);

        list = ctx.Render<ContactUsList>();
        list.WaitForAssertion(() => Assert.Equal("Replied", list.FindAll("tbody td")[4].TextContent));
    }

    /// <summary>
    /// The enquiries as the back office reads them.
    /// </summary>
    private static async Task<List<ContactUs>> Enquiries(ClientContext ctx)
    {
        // This signs in as staff so the read below carries a staff token, and the test stays
        // signed in afterwards.
        await ctx.SignInStaff();
        // Only Data is returned, so callers see the enquiries of whatever page the default request
        // brings back.
        var page = await ctx.Services.GetRequiredService<IRestService>().PostAsync<PagedList<ContactUs>, PagedListPostModel>("contact-us/get-all", new PagedListPostModel());
        return page.Data;
    }
}
