/*
 * Copies an imported ETS area record into a flat object, parsing its address to an integer and
 * holding its lines as a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TaldaLor.ETS.Project.Import.ETS.Model;

namespace TaldaLor.ETS.Project.Import.Model
{
    public class EtsArea
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Address { get; set; }
        public IList<EtsLine> Lines { get; set; }
        public EtsArea() { }

        public EtsArea(Area area, IEnumerable<EtsLine> LineList)
        {
            if (area == null)
            {
                throw new ArgumentNullException("area");
            }

            Id = area.Id;
            Name = area.Name;
            Description = area.Description;
            // int.Parse throws if the area address is null or not a decimal integer, so a
            // malformed address stops construction.
            Address = int.Parse(area.Address);
            Lines = LineList.ToList();
        }
    }
}
