// Stand-in for the hotel's back-end API: sign-in, sign-up and the countries of the sign-up form.
using Galvelin.CommonModel;
using Galvelin.Shared.Models;
using System.ComponentModel.DataAnnotations;

namespace Galvelin.Api
{
    public static class AuthEndpoints
    {
        public static void Map(RouteGroupBuilder api)
        {
            // Staff holding more than one branch first get an empty token with their clients and
            // branches; the page then posts the same credentials with the chosen branch.
            api.MapPost("/auth/login", (LoginRequestModel request, Store store, Tokens tokens) =>
            {
                lock (store)
                {
                    var account = store.Accounts.FirstOrDefault(a =>
                        string.Equals(a.Username, request.Username, StringComparison.OrdinalIgnoreCase) && a.Password == request.Password);
                    if (account == null)
                        return Reply.Fail("Sign in", "Wrong e-mail or password", StatusCodes.Status401Unauthorized);

                    if (account.BranchIDs.Count > 1 && !account.BranchIDs.Contains(request.BranchID))
                    {
                        var branches = store.Branches.Where(b => account.BranchIDs.Contains(b.ID)).ToList();
                        return Results.Json(new LoginResponseModel
                        {
                            AccessToken = "",
                            Clients = store.Clients.Where(c => branches.Any(b => b.ParentID == c.ID)).ToList(),
                            Branches = branches,
                        });
                    }
                    return Results.Json(new LoginResponseModel { AccessToken = tokens.Create(account) });
                }
            });

            api.MapPost("/auth/register", (SignupModel model, Store store, Tokens tokens) =>
            {
                if (!Validator.TryValidateObject(model, new ValidationContext(model), null, true))
                    return Reply.Fail("Sign up", "Please fill in every field correctly");

                lock (store)
                {
                    if (store.Accounts.Any(a => string.Equals(a.Username, model.EmailAddress, StringComparison.OrdinalIgnoreCase)))
                        return Reply.Fail("Sign up", "This e-mail address is already registered", StatusCodes.Status409Conflict);

                    var account = new Account
                    {
                        ID = Store.NextId(store.Accounts, a => a.ID),
                        Username = model.EmailAddress,
                        Password = model.Password,
                        FirstName = model.FirstName,
                        LastName = model.LastName,
                        Phone = model.Phone,
                        CountryID = model.CountryID,
                        Roles = { "Customer" },
                    };
                    store.Accounts.Add(account);
                    return Results.Json(new LoginResponseModel { AccessToken = tokens.Create(account) });
                }
            });

            api.MapGet("/auth/get-countries", (Store store) =>
            {
                lock (store)
                    return store.Countries.ToList();
            });
        }
    }
}
