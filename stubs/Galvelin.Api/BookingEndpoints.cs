namespace Galvelin.Api
{
    public static class BookingEndpoints
    {
        public static void Map(RouteGroupBuilder api)
        {
        }
    }
}
