using Galvelin.Shared.Tables;
using System.Collections.Generic;

namespace Galvelin.Shared.Models
{
    public class RoomFacilityModel : ImageFile
    {
        public string FacilityName { get; set; }
        public bool IsAvailable { get; set; }
    }

    /// <summary>
    /// A room with its prices and facilities, as the room form edits it.
    /// </summary>
    public class RoomModel
    {
        public Room Room { get; set; } = new Room();
        public List<RoomFacilityModel> Factilities { get; set; } = new List<RoomFacilityModel>();
        public List<RoomPrice> Prices { get; set; } = new List<RoomPrice>();
    }
}
