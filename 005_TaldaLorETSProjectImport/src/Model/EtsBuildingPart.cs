/*
 * Builds nodes of a building tree from imported building parts or spaces, each node holding its
 * devices, functions and child nodes. Child nodes are passed into the constructors, so callers
 * must build them before their parent and the tree is assembled bottom-up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TaldaLor.ETS.Project.Import.ETS.Model;

namespace TaldaLor.ETS.Project.Import.Model
{
    public class EtsBuildingPart
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Comment { get; set; }
        public string Number { get; set; }
        public string Type { get; set; }
        public string IconId { get; set; }
        public IList<EtsDevice> DeviceInstances { get; set; }
        public IList<EtsFunction> Functions { get; set; }
        public IList<EtsBuildingPart> BuildingParts { get; set; }

        /// <summary>
        /// Starts with empty lists so devices, functions and children can be added to a node made
        /// this way without null checks; IconId and the other strings stay null.
        /// </summary>
        public EtsBuildingPart()
        {
            BuildingParts = new List<EtsBuildingPart>();
            DeviceInstances = new List<EtsDevice>();
            Functions = new List<EtsFunction>();
        }

        public EtsBuildingPart(BuildingPart buildingPart, IEnumerable<EtsDevice> deviceInstances, IEnumerable<EtsFunction> functionsList, IEnumerable<EtsBuildingPart> buildingPartsList)
        {
            if (buildingPart == null)
            {
                throw new ArgumentNullException("buildingPart");
            }

            // A missing Id becomes an empty string, while the other copied strings may stay null.
            Id = buildingPart.Id ?? string.Empty;
            Description = buildingPart.Description;
            Comment = buildingPart.Comment;
            // ToList copies each sequence into a new list, so later changes to the caller's
            // sequences do not reach this node; a null sequence throws.
            DeviceInstances = deviceInstances.ToList();
            Functions = functionsList.ToList();
            BuildingParts = buildingPartsList.ToList();
            Name = buildingPart.Name;
            Number = buildingPart.Number;
            Type = buildingPart.Type;
        }

        /// <summary>
        /// Unlike the building-part constructor, which leaves IconId null, a space takes its icon
        /// id from the caller rather than from its source record.
        /// </summary>
        public EtsBuildingPart(Space space, string iconId, IEnumerable<EtsDevice> deviceInstances, IEnumerable<EtsFunction> functionsList, IEnumerable<EtsBuildingPart> buildingPartsList)
        {
            if (space == null)
            {
                throw new ArgumentNullException("space");
            }

            Id = space.Id ?? string.Empty;
            Comment = space.Comment;
            DeviceInstances = deviceInstances.ToList();
            BuildingParts = buildingPartsList.ToList();
            Name = space.Name;
            Description = space.Description;
            IconId = iconId;
            Type = space.Type;
            Functions = functionsList.ToList();
            Number = space.Number;
        }
    }
}
