/*
 * Holds a project's list of areas.
 */
using System.Collections.Generic;
using System.Linq;
using TaldaLor.ETS.Project.Import.Exceptions;

namespace TaldaLor.ETS.Project.Import.Model
{
    public class EtsTopology
    {
        public IList<EtsArea> Areas { get; set; }
        public EtsTopology()
        {
            Areas = new List<EtsArea>();
        }
        public EtsTopology(IEnumerable<EtsArea> Areas)
        {
            // ToList copies the sequence, so later changes to the caller's collection do not reach
            // Areas. A null argument throws ArgumentNullException.
            this.Areas = Areas.ToList();
        }
    }
}
