// Stand-in for the hotel's back-end API: the access tokens it signs.
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using System.Security.Claims;
using System.Text;

namespace Galvelin.Api
{
    /// <summary>
    /// JWTs carrying the user's name, e-mail and one role claim per role, signed with the key of
    /// the stand-in's settings.
    /// </summary>
    public class Tokens
    {
        private readonly IConfiguration configuration;

        public Tokens(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public string Create(Account account)
        {
            var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(configuration["Jwt:Key"]));
            return new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Issuer = configuration["Jwt:Issuer"],
                Expires = DateTime.UtcNow.AddHours(12),
                SigningCredentials = new SigningCredentials(key, SecurityAlgorithms.HmacSha256),
                Claims = new Dictionary<string, object>
                {
                    ["name"] = account.FirstName + " " + account.LastName,
                    ["email"] = account.Username,
                    ["role"] = account.Roles.ToArray(),
                },
            });
        }

        /// <summary>
        /// The account of the signed-in caller, or null.
        /// </summary>
        public static Account Caller(Store store, ClaimsPrincipal user)
        {
            var email = user.FindFirst("email")?.Value;
            return email == null ? null : store.Accounts.FirstOrDefault(a => a.Username == email);
        }
    }
}
