namespace Galvelin.Api
{
    public static class RoomEndpoints
    {
        public static void Map(RouteGroupBuilder api)
        {
        }
    }
}
