/*
 * Turns the deserialized ETS project model into the EtsProjectData handed out by the
 * EtsProjectData property. The constructor does all the work once and reads only the first
 * installation. It fills the fields in a fixed order: datapoint types feed the group ranges, the
 * group addresses flattened out of those ranges feed the topology, and the topology and group
 * addresses together feed the building parts.
 */
using System.Collections.Generic;
using System.Linq;
using TaldaLor.ETS.Project.Import.Exceptions;
using TaldaLor.ETS.Project.Import.ETS.Model;
using TaldaLor.ETS.Project.Import.Model;

namespace TaldaLor.ETS.Project.Import.Transformer
{
    internal partial class KnxProjectTransformer
    {
        private EtsProjectInformation _EtsProjectInfo;
        private EtsTopology _EtsTopology;
        private List<EtsDatapointType> _EtsDatapointTypes;
        private List<EtsGroupRange> _EtsGroupRanges;
        private List<EtsBuildingPart> _EtsBuildingParts;
        /// <summary>
        /// Flat list of the group addresses found in the range tree. It is not passed to
        /// EtsProjectData; it only links the topology and building parts to addresses.
        /// </summary>
        private List<EtsGroupAddress> _EtsGroupAddresses;

        internal KnxProjectTransformer(DeserializerModel model)
        {
            ProjectInformation rawProjectInfo = model.RawData.Project.ProjectInformation;
            Installation installation = model.RawData.Project.Installations.FirstOrDefault();
            List<Product> products = new List<Product>();
            ManufacturerData manufacturerData = model.RawData.ManufacturerData;
            List<DatapointType> dataPointTypes = model.RawData.MasterData.DatapointTypes;
            InternalManufacturerData intManufacturerData = null;

            // A missing installation, manufacturer data, project information or datapoint type
            // list aborts the import with a TransformationException before any field is set.
            if (installation == null || manufacturerData == null || rawProjectInfo == null || dataPointTypes == null)
            {
                throw new TransformationException();
            }

            // Products of every hardware entry of every manufacturer, collected into one flat list
            // for the topology step.
            products = manufacturerData.Manufacturers.SelectMany(x => x.HardwareList.SelectMany(y => y.ProductsList)).ToList();
            intManufacturerData = InternalManufacturerData.CreateManufacturerData(manufacturerData.Manufacturers, model.IdDefinition);
            _EtsProjectInfo = new EtsProjectInformation(rawProjectInfo.ProjectId, rawProjectInfo.Name, rawProjectInfo.DeviceCount, rawProjectInfo.GroupAddressStyle, rawProjectInfo.Guid);
            _EtsDatapointTypes = DatapointTypeTransformer.CreateEtsDatapointTypes(dataPointTypes);
            // From here on the order matters, because each step consumes results of the ones above
            // it. Reordering would leave later steps with unset inputs.
            _EtsGroupRanges = GroupRangeTransformer.CreateEtsGroupRanges(installation.GroupAddresses.GroupRanges.GroupRangeList, installation.Topology, intManufacturerData, model.IdDefinition, _EtsDatapointTypes);
            _EtsGroupAddresses = GetTransformedGroupAddresses(_EtsGroupRanges);
            _EtsTopology = TopologyTransformer.CreateEtsTopology(installation.Topology, _EtsGroupAddresses, intManufacturerData, products, _EtsDatapointTypes, model.IdDefinition);
            _EtsBuildingParts = GetBuildingParts(installation, _EtsTopology, _EtsGroupAddresses, model.IdDefinition, model.RawData.MasterData.SpaceUsages);
        }

        internal EtsProjectData EtsProjectData
        {
            get
            {
                // Builds a new EtsProjectData on each read from the fields the constructor filled.
                return new EtsProjectData(_EtsProjectInfo, _EtsTopology, _EtsGroupRanges, _EtsBuildingParts);
            }
        }

        /// <summary>
        /// The building parts under the Buildings elements (schema 12-14) followed by the spaces
        /// under the Locations elements (schema 20 on); the wrapper elements themselves are dropped.
        /// </summary>
        private List<EtsBuildingPart> GetBuildingParts(Installation installation, EtsTopology topology, List<EtsGroupAddress> groupAddresses, string idDefinition, List<SpaceUsage> spaceUsages)
        {
            List<EtsBuildingPart> parts = BuildingPartTransformer.CreateEtsBuidlingParts(installation.Buildings.SelectMany(x => x.BuildingPartsList).ToList(), topology, groupAddresses);
            // Location spaces are appended after the building parts, and only they receive the
            // space usages from the master data.
            parts.AddRange(BuildingPartTransformer.CreateEtsBuidlingParts(installation.LocationsList.SelectMany(x => x.SpaceList).ToList(), topology, groupAddresses, spaceUsages));
            return parts;
        }

        /// <summary>
        /// Walks the range tree depth first; within a range, the addresses of its nested ranges
        /// come before its own. For example, range A holding sub-range B with b1 and its own
        /// address a1 yields [b1, a1]. Null child or address lists are skipped.
        /// </summary>
        private List<EtsGroupAddress> GetTransformedGroupAddresses(List<EtsGroupRange> groupRanges)
        {
            List<EtsGroupAddress> addresses = new List<EtsGroupAddress>();

            foreach (EtsGroupRange range in groupRanges)
            {
                if (range.GroupRanges != null)
                {
                    addresses.AddRange(GetTransformedGroupAddresses(range.GroupRanges.ToList()));
                }
                if (range.GroupAddresses != null)
                {
                    addresses.AddRange(range.GroupAddresses);
                }
            }

            return addresses;
        }
    }
}
