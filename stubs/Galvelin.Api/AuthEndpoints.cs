namespace Galvelin.Api
{
    public static class AuthEndpoints
    {
        public static void Map(RouteGroupBuilder api)
        {
        }
    }
}
