namespace Galvelin.Api
{
    public static class CmsEndpoints
    {
        public static void Map(RouteGroupBuilder api)
        {
        }
    }
}
