using System.Collections.Generic;

namespace Galvelin.CommonModel
{
    /// <summary>
    /// One page of a server list, with what the pager needs to offer the others.
    /// </summary>
    public class PagedList<T>
    {
        public List<T> Data { get; set; }
        public int PageSize { get; set; }
        public int PageIndex { get; set; }
        public int TotalPages { get; set; }
    }

    /// <summary>
    /// Paging request body; the defaults ask for the first page.
    /// </summary>
    public class PagedListPostModel
    {
        public int PageIndex { get; set; } = 1;
        public int PageSize { get; set; } = 10;
        public string SearchString { get; set; }
    }

    public class PagedListSearchPostModel : PagedListPostModel
    {
    }
}
