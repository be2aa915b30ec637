using System;
using System.Collections.Generic;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.ETS.Project.Import.ETS.Model;
using TaldaLor.ETS.Project.Import.Model;

namespace TaldaLor.ETS.Project.Import.Transformer
{
    internal partial class GroupRangeTransformer
    {
        private static readonly LogManagerFactory Log = LogManager.GetLogger<GroupRangeTransformer>();
        
        private static readonly Dictionary<string, string> DeviceLinks =new Dictionary<string, string>();

        private static Dictionary<string, EtsDatapointType> AllDatapointDict;

        /// <summary>
        /// Builds one model range per input range, recursing into its sub-ranges. An empty input
        /// gives an empty list. The lookups are rebuilt only when dpts is given, so recursive
        /// calls, which pass none, reuse the ones built by the outermost call.
        /// </summary>
        internal static List<EtsGroupRange> CreateEtsGroupRanges(IEnumerable<GroupRange> groupRanges, Topology topology, InternalManufacturerData manufacturerData, string desigation,
            IEnumerable<EtsDatapointType> dpts = null)
        {
            IEnumerable<EtsGroupAddress> etsGroupAddresses = null;
            List<EtsGroupRange> list = null;
            List<EtsGroupRange> etsGroupRangeList = new List<EtsGroupRange>();
            
            if (dpts != null)
            {
                // Keys are subtype ids across all types; ToDictionary throws if two subtypes share
                // an id.
                AllDatapointDict = dpts.SelectMany(a => a.DatapointSubtypes).ToDictionary(a => a.Id);
                
                // Static state is shared by every caller, so concurrent imports would overwrite
                // each other's lookups.
                PreprocessDeviceLinks(topology);
            }

            foreach (var item in groupRanges)
            {
                etsGroupAddresses = CreateEtsGroupAddresses(item, topology, manufacturerData, desigation);
                list = CreateEtsGroupRanges(item.GroupRangeList, topology, manufacturerData, desigation);
                etsGroupRangeList.Add(new EtsGroupRange(item, list, etsGroupAddresses));
            }

            return etsGroupRangeList;
        }

        /// <summary>
        /// One model address per address of the range. The datapoint type comes from the address;
        /// when it names no known subtype (none, or a main type only such as "DPT-5"), the length
        /// is read off the object size of the first device linked to it.
        /// </summary>
        private static IEnumerable<EtsGroupAddress> CreateEtsGroupAddresses(GroupRange groupRange, Topology topology, InternalManufacturerData manufacturerData, string desigation)
        {
            var result = new List<EtsGroupAddress>();

            foreach (GroupAddress groupAddress in groupRange.GroupAddressesList)
            {
                EtsDatapointType dpst = null;
                if (!string.IsNullOrEmpty(groupAddress.DatapointType))
                {
                    AllDatapointDict.TryGetValue(groupAddress.DatapointType.Split(' ')[0], out dpst);
                }
                if (dpst == null)
                {
                    string deviceId = DeviceLinks.FirstOrDefault(x => LinkMatchesAddress(x.Key, groupAddress.Id)).Value;
                    DeviceInstance device = topology.Devices.FirstOrDefault(x => x.Id == deviceId);
                    ComObjectInstanceRef comObjectInstanceRef = device?.ComObjectInstanceRefs.ComObjectInstanceRefList.FirstOrDefault(x => GetLinks(x).Any(link => LinkMatchesAddress(link, groupAddress.Id)));
                    if (comObjectInstanceRef != null)
                    {
                        manufacturerData.ApplicationProgramRefs.TryGetValue(device.Hardware2ProgramRefId ?? string.Empty, out string appProgRefId);
                        groupAddress.Length = ManufacturerTransformer.GetGroupAddressLength(device, comObjectInstanceRef, manufacturerData, appProgRefId);
                    }
                }

                result.Add(new EtsGroupAddress(groupAddress, dpst));
            }

            return result;
        }

        private static void PreprocessDeviceLinks(Topology topology)
        {
            string[] targetlinks;
            // Cleared so that links from an earlier topology do not survive into this import.
            DeviceLinks.Clear();

            foreach (DeviceInstance deviceInstance in topology.Devices)
            {
                ComObjectInstanceRef[] comObjectInstanceRefList = deviceInstance.ComObjectInstanceRefs.ComObjectInstanceRefList;

                foreach (ComObjectInstanceRef comObjectInstanceRef in comObjectInstanceRefList)
                {
                    targetlinks = GetLinks(comObjectInstanceRef).ToArray();

                    for (int i = 0; i < targetlinks.Length; i++)
                    {
                        string linkTarget = targetlinks[i];
                        // The first device seen for a link target keeps it; later duplicates are
                        // ignored.
                        bool insert = !DeviceLinks.ContainsKey(linkTarget);

                        if (insert)
                        {
                            DeviceLinks.Add(linkTarget, deviceInstance.Id);
                        }
                        
                    }
                }
            }
        }

        /// <summary>
        /// The group address refs an object names: its Links (schema 20 on), a space-separated list
        /// (commas are accepted too) whose empty entries from doubled or trailing separators are
        /// dropped, then the send and receive refs of its connectors (schema 12-14).
        /// </summary>
        private static IEnumerable<string> GetLinks(ComObjectInstanceRef comObjectInstanceRef)
        {
            char[] delimiter = { ',', ' ' };
            IEnumerable<string> links = comObjectInstanceRef.Links?.Split(delimiter, StringSplitOptions.RemoveEmptyEntries) ?? new string[] { };
            foreach (Connector connector in comObjectInstanceRef.Connectors ?? new Connector[] { })
            {
                links = links.Concat(connector.SendConnectorList?.Select(x => x.GroupAddressRefId) ?? new string[] { })
                    .Concat(connector.ReceiveConnectorList?.Select(x => x.GroupAddressRefId) ?? new string[] { });
            }
            return links;
        }

        /// <summary>
        /// True when toSearch ends with any space- or comma-separated entry of deviceLink, for
        /// example "x GA-1" matches "P-GA-1". Suffix matching means a short entry can match several
        /// addresses.
        /// </summary>
        private static bool LinkMatchesAddress(string deviceLink, string toSearch)
        {
            char[] delimiter = { ',', ' ' };

            HashSet<string> substrings = new HashSet<string>( deviceLink.Split(delimiter, StringSplitOptions.RemoveEmptyEntries) );

            return substrings.Any(a => toSearch.EndsWith(a));
        }
    }
}
