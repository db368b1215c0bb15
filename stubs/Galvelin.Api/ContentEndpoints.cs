namespace Galvelin.Api
{
    public static class ContentEndpoints
    {
        public static void Map(RouteGroupBuilder api)
        {
        }
    }
}
