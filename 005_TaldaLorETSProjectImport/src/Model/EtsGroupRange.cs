/*
 * Models a group range as a tree node that holds its bounds, its description, its child ranges and
 * the group addresses it contains. The copying constructor reads the scalar values from a
 * GroupRange but takes the children as already-built sequences, so ranges are assembled from the
 * leaves upward.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TaldaLor.ETS.Project.Import.ETS.Model;

namespace TaldaLor.ETS.Project.Import.Model
{
    public class EtsGroupRange
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public int RangeStart { get; set; }

        public int RangeEnd { get; set; }

        public string Description { get; set; }

        public IList<EtsGroupAddress> GroupAddresses { get; set; }

        public IList<EtsGroupRange> GroupRanges { get; set; }


        public EtsGroupRange()
        {
            // Both lists start empty so that children can be added without null checks.
            GroupAddresses = new List<EtsGroupAddress>();
            GroupRanges = new List<EtsGroupRange>();
        }

        public EtsGroupRange(GroupRange range, IEnumerable<EtsGroupRange> ranges, IEnumerable<EtsGroupAddress> addresses)
        {
            if (range == null) throw new ArgumentNullException(nameof(range));

            Id = range.Id;
            Name = range.Name;
            RangeStart = range.RangeStart;
            RangeEnd = range.RangeEnd;
            Description = range.Description;
            // Null inputs become empty lists, and other inputs are copied into new lists by
            // ToList.
            GroupRanges = ranges != null ? ranges.ToList() : new List<EtsGroupRange>();
            GroupAddresses = addresses != null ? addresses.ToList() : new List<EtsGroupAddress>();
        }
    }
}
