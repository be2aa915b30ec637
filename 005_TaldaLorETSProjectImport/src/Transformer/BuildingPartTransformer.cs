/*
 * Converts a parsed building tree, made of either building parts or spaces with nested children,
 * into EtsBuildingPart objects, recursing depth-first so each node's children exist before the
 * node is created. For each node, devices are found by matching the node's device reference ids
 * against every device on every line of every area in the topology. Functions are wrapped together
 * with the group addresses whose ids their references name. The BuildingPart and Space overloads
 * mirror each other; the Space path also resolves a usage text. Device, function and group address
 * results are returned as deferred LINQ queries.
 */
using TaldaLor.ETS.Project.Import.ETS.Model;
using TaldaLor.ETS.Project.Import.Model;
using System.Collections.Generic;
using System.Linq;

namespace TaldaLor.ETS.Project.Import.Transformer
{
    internal static class BuildingPartTransformer
    {
        /// <summary>
        /// Recursion stops at nodes whose child list is empty, which yields an empty list.
        /// </summary>
        internal static List<EtsBuildingPart> CreateEtsBuidlingParts(List<BuildingPart> buildingParts, EtsTopology topology, IEnumerable<EtsGroupAddress> groupAddresses)
        {
            List<EtsBuildingPart> children = null;
            IEnumerable<EtsDevice> devices = null;
            IEnumerable<EtsFunction> functions = null;

            var result = new List<EtsBuildingPart>();

            foreach (var buildingPart in buildingParts)
            {
                // The same topology and group address sequence are passed down unchanged, so every
                // level searches the full set.
                children = CreateEtsBuidlingParts(buildingPart.BuildingPartsList, topology, groupAddresses);

                devices = CreateEtsDevices(buildingPart, topology);

                functions = CreateEtsFunctions(buildingPart, groupAddresses);

                result.Add(new EtsBuildingPart(
                    buildingPart,
                    devices,
                    functions,
                    children));
            }

            return result;
        }

        private static IEnumerable<EtsDevice> CreateEtsDevices(BuildingPart buildingPart, EtsTopology topology)
        {
            /* BuildingPart.DeviceInstanceRef is actually a list of reference ids. To get the EtsDevices
			 * we take all EtsDevices from all lines of all areas and select all devices with an id
			 * contained in the reference id list of the building part.
			 */
            var result =
                topology.Areas
                    .SelectMany(area => area.Lines
                        .SelectMany(line => line.Devices));

            // Output keeps topology order rather than reference order. For example, devices A, B,
            // C and references C, A yield A then C. A device is kept once per place it occurs in
            // the topology, however often its id is referenced.
            return result
            .Select(device => device)
            .Where(device => buildingPart.DeviceInstanceRefsList.Select(deviceRef => deviceRef.RefId)
                .Contains(device.Id));
        }

        private static IEnumerable<EtsFunction> CreateEtsFunctions(BuildingPart buildingPart, IEnumerable<EtsGroupAddress> groupAddresses)
        {
            return
                buildingPart.FunctionsList
                    .Select(function => new EtsFunction(function, CreateEtsGroupAddresses(function, groupAddresses)));
        }

        /// <summary>
        /// Each Function maps to the subset of the shared group addresses it references.
        /// </summary>
        private static IEnumerable<EtsGroupAddress> CreateEtsGroupAddresses(Function function, IEnumerable<EtsGroupAddress> groupAddresses)
        {
            var groupAddressRefs = function.GroupAddressRefsList
                .Select(groupAddressRef => new EtsGroupAddressRef(groupAddressRef));

            // This query is deferred, so it re-runs the reference wrapping once for each candidate
            // group address tested below.
            var refIds = groupAddressRefs
                .Select(groupAddressRef => groupAddressRef.RefId);

            // Order follows the groupAddresses sequence, not the reference list, and unknown
            // reference ids are simply dropped.
            var result = groupAddresses
                .Where(groupAddress => refIds.Contains(groupAddress.Id))
                .Select(groupAddress => groupAddress);

            return result;
        }

        internal static List<EtsBuildingPart> CreateEtsBuidlingParts(List<Space> spaces, EtsTopology topology, IEnumerable<EtsGroupAddress> groupAddresses, List<SpaceUsage> spaceUsages)
        {
            List<EtsBuildingPart> children = null;
            IEnumerable<EtsDevice> devices = null;
            IEnumerable<EtsFunction> functions = null;

            var result = new List<EtsBuildingPart>();

            foreach (var space in spaces)
            {
                // The first usage whose Id equals the space's Usage supplies the text; with no
                // match, the text stays null.
                var forNr = spaceUsages.FirstOrDefault(spaceUsage => spaceUsage.Id == space.Usage);
                string spaceUsageText;
                if (forNr == null)
                {
                    spaceUsageText = null;
                }
                else
                    spaceUsageText = forNr.Text;

                // Nested spaces reuse the same usage list, so a usage id resolves the same way at
                // any depth.
                children = CreateEtsBuidlingParts(space.SpaceList, topology, groupAddresses, spaceUsages);

                // Functions are built before devices here, the reverse of the BuildingPart path;
                // both are independent queries, so the order has no effect.
                functions = CreateEtsFunctions(space, groupAddresses);

                devices = CreateEtsDevices(space, topology);

                result.Add(new EtsBuildingPart(
                    space,
                    spaceUsageText,
                    devices,
                    functions,
                    children));
            }

            return result;
        }

        /// <summary>
        /// Same topology search as the BuildingPart overload, keyed on the space's own reference
        /// list.
        /// </summary>
        private static IEnumerable<EtsDevice> CreateEtsDevices(Space space, EtsTopology topology)
        {
            /* Space.DeviceInstanceRef is actually a list of reference ids. To get the EtsDevices
			 * we take all EtsDevices from all lines of all areas and select all devices with an id
			 * contained in the reference id list of the space.
			 */
            var result =
                topology.Areas
                    .SelectMany(area => area.Lines
                        .SelectMany(line => line.Devices));

            return result
            .Select(device => device)
            .Where(device => space.DeviceInstanceRefsList.Select(deviceRef => deviceRef.RefId)
                .Contains(device.Id));
        }

        private static IEnumerable<EtsFunction> CreateEtsFunctions(Space space, IEnumerable<EtsGroupAddress> groupAddresses)
        {
            return
                space.FunctionsList
                    .Select(function => new EtsFunction(function, CreateEtsGroupAddresses(function, groupAddresses)));
        }
    }
}
