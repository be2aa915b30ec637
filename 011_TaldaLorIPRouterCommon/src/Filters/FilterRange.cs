/*
 * Holds an integer From–To pair for FilterRule; the setters apply no ordering or bounds check.
 */
namespace TaldaLor.IP.Router.Common.Filters
{
    public class FilterRange
    {
        public int From { get; set; }

        public int To { get; set; }

        public FilterRange()
        {
        }

        public FilterRange(int from, int to)
        {
            From = from;
            To = to;
        }
    }
}
