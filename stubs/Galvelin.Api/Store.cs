// Stand-in for the hotel's back-end API: its data, kept in memory for the life of the process.
using Galvelin.CommonModel;
using System.Text.Json;

namespace Galvelin.Api
{
    public class TaxCategory : IdnValuePair
    {
        public decimal Percentage { get; set; }
    }

    /// <summary>
    /// A sign-in: staff hold back-office roles and branches, customers the Customer role.
    /// Username is the e-mail address.
    /// </summary>
    public class Account
    {
        public int ID { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public int? CountryID { get; set; }
        public List<string> Roles { get; set; } = new();
        public List<int> BranchIDs { get; set; } = new();
    }

    /// <summary>
    /// Lookup data and accounts come from seed.json; everything else starts empty. Handlers take
    /// the lock of the store while they read or change it. Each part of the API keeps its own
    /// tables in its own file of this partial class.
    /// </summary>
    public partial class Store
    {
        public List<IdnValuePair> Countries { get; set; } = new();
        public List<IdnValuePair> BedTypes { get; set; } = new();
        public List<IdnValuePair> MealTypes { get; set; } = new();
        public List<TaxCategory> TaxCategories { get; set; } = new();
        public List<IdnValuePair> GalleryCategories { get; set; } = new();
        public List<IdnValuePair> Clients { get; set; } = new();
        public List<IdnValueParentPair> Branches { get; set; } = new();
        public List<Account> Accounts { get; set; } = new();

        public static Store Load(string path) =>
            JsonSerializer.Deserialize<Store>(File.ReadAllText(path));

        /// <summary>
        /// The next free ID of a table whose rows carry their ID.
        /// </summary>
        public static int NextId<T>(IEnumerable<T> rows, Func<T, int> id) =>
            rows.Select(id).DefaultIfEmpty(0).Max() + 1;
    }
}
