/*
 * Root object written to and read from the filters XML file, holding the input and output rule
 * lists together.
 */
using System.Collections.Generic;

namespace TaldaLor.IP.Router.Common.Filters
{
    public class FiltersPersistanceWrapper
    {
        public List<FilterRule> InputFilters { get; set; }

        public List<FilterRule> OutputFilters { get; set; }
    }
}
