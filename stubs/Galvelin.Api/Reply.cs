// Stand-in for the hotel's back-end API: the shapes of its answers.
using Galvelin.CommonModel;
using Galvelin.Shared.Models;

namespace Galvelin.Api
{
    public static class Reply
    {
        public static SuccessResponse Ok(string title, string message) =>
            new SuccessResponse { ResponseTitle = title, ResponseMessage = message };

        /// <summary>
        /// A refused call: a 4xx status with a SuccessResponse saying why.
        /// </summary>
        public static IResult Fail(string title, string message, int status = StatusCodes.Status400BadRequest) =>
            Results.Json(Ok(title, message), statusCode: status);

        /// <summary>
        /// The rows whose text contains the request's SearchString, ignoring case; all of them
        /// when there is none.
        /// </summary>
        public static IEnumerable<T> Search<T>(IEnumerable<T> rows, PagedListPostModel request, Func<T, string> text) =>
            string.IsNullOrEmpty(request.SearchString) ? rows
                : rows.Where(r => (text(r) ?? "").Contains(request.SearchString, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Pages counted from 1; an index before the first page answers the first, one past the
        /// end answers the last.
        /// </summary>
        public static PagedList<T> Page<T>(IEnumerable<T> rows, PagedListPostModel request)
        {
            var all = rows.ToList();
            var size = request.PageSize > 0 ? request.PageSize : 10;
            var totalPages = Math.Max(1, (all.Count + size - 1) / size);
            var index = Math.Clamp(request.PageIndex, 1, totalPages);
            return new PagedList<T>
            {
                Data = all.Skip((index - 1) * size).Take(size).ToList(),
                PageSize = size,
                PageIndex = index,
                TotalPages = totalPages,
            };
        }
    }
}
