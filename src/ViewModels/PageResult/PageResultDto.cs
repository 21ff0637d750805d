/*
 * Wraps one page of items together with the totals needed to show page navigation.
 */
namespace Application.ViewModels.PageResult
{
    public class PageResultDto<T> 
    {
        public IEnumerable<T> Items { get; set; }
        public int TotalItems { get; set; }
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
        /// <summary>
        /// Rounds up, so 45 items with PageSize 10 gives 5 pages. A PageSize of 0 makes the decimal
        /// division throw DivideByZeroException.
        /// </summary>
        public int TotalPages => (int)Math.Ceiling((decimal)TotalItems / PageSize);

    }
}
