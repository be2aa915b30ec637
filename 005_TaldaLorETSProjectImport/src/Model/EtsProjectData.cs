/*
 * Bundles the imported project information, topology, group ranges and building parts into one
 * result object. The constructor stores the given references as they are, without null checks or
 * copying.
 */
using System.Collections.Generic;

namespace TaldaLor.ETS.Project.Import.Model
{
    public class EtsProjectData
    {
        public EtsProjectInformation ProjectInformation { get; set; }

        public EtsTopology Topology { get; set; }

        public IEnumerable<EtsGroupRange> GroupRanges { get; set; }

        public IEnumerable<EtsBuildingPart> Buildings { get; set; }


        public EtsProjectData() { }


        public EtsProjectData(EtsProjectInformation ProjectInformation, EtsTopology Topology, IEnumerable<EtsGroupRange> GroupRanges, IEnumerable<EtsBuildingPart> BuildingParts)
        {
            this.ProjectInformation = ProjectInformation;
            this.Topology = Topology;
            this.GroupRanges = GroupRanges;
            // The BuildingParts argument is stored in the Buildings property.
            this.Buildings = BuildingParts;
        }
    }
}
