/*
 * Request and response bodies of sign-in: the request carries the user's credentials and may name
 * a client and branch, and the response carries the token or the choices.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Galvelin.CommonModel
{
    public class LoginRequestModel
    {
        [Required]
        public string Username { get; set; }
        [Required]
        public string Password { get; set; }
        /// <summary>
        /// Neither ID is Required, so a request without them binds them as 0.
        /// </summary>
        public int ClientID { get; set; }
        public int BranchID { get; set; }
    }

    /// <summary>
    /// An empty AccessToken asks for the client and branch step.
    /// </summary>
    public class LoginResponseModel
    {
        public string AccessToken { get; set; }
        public List<IdnValuePair> Clients { get; set; }
        public List<IdnValueParentPair> Branches { get; set; }
    }
}
