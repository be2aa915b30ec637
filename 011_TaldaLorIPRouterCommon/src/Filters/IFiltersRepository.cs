/*
 * Declares how group addresses are written, and a repository holding input and output filter rule
 * lists that are loaded and saved explicitly.
 */
using System.Collections.Generic;

namespace TaldaLor.IP.Router.Common.Filters
{
    public enum GroupAddressType
    {
        Prefixed,
        Free,
        ThreeLvl
    }

    public interface IFiltersRepository
    {
        List<FilterRule> InputFilters { get; set; }

        List<FilterRule> OutputFilters { get; set; }

        void Load();

        void Save();
    }
}
