/*
 * Groups source, destination and service-type ranges into one rule; the parameterless constructor
 * leaves all three ranges null, so readers of a rule must allow for that.
 */
namespace TaldaLor.IP.Router.Common.Filters
{
    public class FilterRule
    {
        public FilterRange SrcRange { get; set; }

        public FilterRange DestRange { get; set; }

        public FilterRange ServiceTypes { get; set; }

        public FilterRule()
        {
        }

        public FilterRule(FilterRange srcRange, FilterRange destRange, FilterRange serviceTypes)
        {
            SrcRange = srcRange;
            DestRange = destRange;
            ServiceTypes = serviceTypes;
        }
    }
}
