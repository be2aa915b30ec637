/*
 * Builds the topology model of areas, lines, devices and datapoints from the raw topology, and
 * links each device's communication objects to group addresses. CreateEtsTopology first indexes
 * the group addresses by the last underscore-separated segment of their Id. It then walks areas,
 * lines and devices in order, passing that index and the manufacturer data down. For each device
 * it resolves every communication object instance ref through ManufacturerTransformer and trims
 * the ref's datapoint type to its first entry. It then builds datapoints either from the
 * space-separated Links string or from Connectors, depending on ets_version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.ETS.Project.Import.ETS.Model;
using TaldaLor.ETS.Project.Import.Exceptions;
using TaldaLor.ETS.Project.Import.Model;
using Area = TaldaLor.ETS.Project.Import.ETS.Model.Area;
using ComObject = TaldaLor.ETS.Project.Import.ETS.Model.ComObject;
using Line = TaldaLor.ETS.Project.Import.ETS.Model.Line;
using DeviceInstance = TaldaLor.ETS.Project.Import.ETS.Model.DeviceInstance;

namespace TaldaLor.ETS.Project.Import.Transformer
{
    partial class TopologyTransformer
    {

        /// <summary>
        /// Used only to warn when a link in the Links string matches no group address.
        /// </summary>
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<TopologyTransformer>();


        /// <summary>
        /// The group address index is built once here and reused for every device in every area.
        /// </summary>
        internal static EtsTopology CreateEtsTopology(Topology rawTopology, List<EtsGroupAddress> etsGroupAddressList, InternalManufacturerData manufacturerData, List<Product> productList, IEnumerable<EtsDatapointType> etsDatapointTypeList, string ets_version)
        {
            IEnumerable<EtsArea> etsAreasFromTopology = CreateEtsAreas(rawTopology, CreateEtsGroupAddressDictionary(etsGroupAddressList), manufacturerData, productList, etsDatapointTypeList, ets_version);
            return new EtsTopology(etsAreasFromTopology);
        }

        private static IEnumerable<EtsArea> CreateEtsAreas(Topology rawTopology, Dictionary<string, List<EtsGroupAddress>> groupAddressDictionary, InternalManufacturerData manufacturerData, List<Product> productList, IEnumerable<EtsDatapointType> etsDatapointTypeList, string ets_version)
        {
            // Areas keep the order of rawTopology.AreaList, and each one is built in full, with
            // all its lines, before the next.
            List<EtsArea> areas = new List<EtsArea>();

            foreach (var rawArea in rawTopology.AreaList)
            {
                IEnumerable<EtsLine> lines = CreateEtsLines(rawArea, groupAddressDictionary, manufacturerData, productList, etsDatapointTypeList, ets_version);

                areas.Add(new EtsArea(rawArea, lines));
            }

            return areas;
        }

        /// <summary>
        /// rawArea is not read here; it is passed on because each device's individual address is
        /// built from its device, line and area.
        /// </summary>
        private static IEnumerable<EtsLine> CreateEtsLines(Area rawArea, Dictionary<string, List<EtsGroupAddress>> groupAddressDictionary, InternalManufacturerData manufacturerData, List<Product> productList, IEnumerable<EtsDatapointType> etsDatapointTypeList, string ets_version)
        {
            List<EtsLine> lines = new List<EtsLine>();

            foreach (var rawLine in rawArea.LineList)
            {
                IEnumerable<EtsDevice> devices = CreateEtsDevices(rawArea, rawLine, groupAddressDictionary, manufacturerData, productList, etsDatapointTypeList, ets_version);

                lines.Add(new EtsLine(rawLine, devices));

            }

            return lines;
        }

        /// <summary>
        /// One model device per device of the line, with one datapoint per linked communication
        /// object: through Links from schema 20 on, through Connectors before.
        /// </summary>
        private static IEnumerable<EtsDevice> CreateEtsDevices(Area rawArea, Line rawLine, Dictionary<string, List<EtsGroupAddress>> groupAddressDictionary, InternalManufacturerData manufacturerData, List<Product> productList, IEnumerable<EtsDatapointType> etsDatapointTypeList, string ets_version)
        {
            // Only the three listed namespaces take the Connectors path; any other value,
            // including an unrecognized one, takes the Links path.
            bool linksV20 = ets_version != Deserializer.NS_Project12 && ets_version != Deserializer.NS_Project13 && ets_version != Deserializer.NS_Project14;
            List<EtsDevice> devices = new List<EtsDevice>();

            foreach (DeviceInstance device in rawLine.DeviceInstanceList)
            {
                List<EtsDatapoint> datapoints = new List<EtsDatapoint>();
                // A missing Hardware2ProgramRefId is looked up as an empty string, and when no
                // entry matches, appProgRefId stays null and is passed on as null.
                manufacturerData.ApplicationProgramRefs.TryGetValue(device.Hardware2ProgramRefId ?? string.Empty, out string appProgRefId);

                // A device without ComObjectInstanceRefs gets no datapoints, but it is still added
                // to the line below.
                foreach (ComObjectInstanceRef comObjectInstanceRef in device.ComObjectInstanceRefs?.ComObjectInstanceRefList ?? new ComObjectInstanceRef[0])
                {
                    Tuple<ComObjectRef, ComObject> reffedComObject = ManufacturerTransformer.GetComObjectByRefId(device, comObjectInstanceRef, manufacturerData, appProgRefId);
                    // A ref that does not resolve to both a ComObjectRef and a ComObject is
                    // skipped without a warning.
                    if (reffedComObject.Item1 == null || reffedComObject.Item2 == null)
                    {
                        continue;
                    }

                    // The datapoint type is trimmed before either datapoint builder runs, so each
                    // datapoint is built with at most one type.
                    KeepOneDPTIfThereIsMore(reffedComObject.Item1);
                    if (linksV20)
                    {
                        // The Links path yields at most one datapoint per communication object,
                        // and none when no link resolves.
                        EtsDatapoint datapoint = CreateEtsDatapointsLinkedToComObjectV20(comObjectInstanceRef, reffedComObject.Item1, reffedComObject.Item2, groupAddressDictionary, manufacturerData.DictionaryApGs, etsDatapointTypeList, device);
                        if (datapoint != null)
                        {
                            datapoints.Add(datapoint);
                        }
                    }
                    else
                    {
                        // The Connectors path yields one datapoint for each connector that
                        // resolves to at least one group address.
                        datapoints.AddRange(CreateEtsDatapointsLinkedToComObject(comObjectInstanceRef, reffedComObject.Item1, reffedComObject.Item2, groupAddressDictionary, manufacturerData.DictionaryApGs, etsDatapointTypeList, device));
                    }
                }

                // Every device is added, even one with no datapoints.
                string deviceType = ManufacturerTransformer.GetIndividualAddressDescription(device.ProductRefId, productList);
                devices.Add(new EtsDevice(device, new EtsIndividualAddress(device, rawLine, rawArea), deviceType, datapoints));
            }

            return devices;
        }

        /// <summary>
        /// Keeps only the text before the first space and writes it back onto the ref, for example
        /// "X Y" becomes "X"; a null, empty or single-entry type is left unchanged.
        /// </summary>
        private static void KeepOneDPTIfThereIsMore(ComObjectRef comObjectRef)
        {
            if (!string.IsNullOrEmpty(comObjectRef.DatapointType))
            {
                if (comObjectRef.DatapointType.Split(' ').Length > 1)
                {
                    comObjectRef.DatapointType = comObjectRef.DatapointType.Split(' ')[0];
                }
            }
        }

        private static IEnumerable<EtsDatapoint> CreateEtsDatapointsLinkedToComObject(ComObjectInstanceRef comObjectInstanceRef, ComObjectRef comObjectRef, ComObject comObject, Dictionary<string, List<EtsGroupAddress>> groupAddressDictionary, Dictionary<string, TranslationElement> manufacturerDataTranslationElementDictionary, IEnumerable<EtsDatapointType> etsDatapointTypes, DeviceInstance etsDeviceInstance)
        {
            // As an iterator this runs only when enumerated; the AddRange call in CreateEtsDevices
            // enumerates it at once.
            if (comObjectInstanceRef.Connectors == null) yield break;

            foreach (var comObjectInstanceRefConnector in comObjectInstanceRef.Connectors)
            {
                IEnumerable<EtsGroupAddress> etsComObjectGroupAddressesLinked = GetGroupAddressesLinkedToConnector(comObjectInstanceRefConnector, groupAddressDictionary);

                // A connector whose ids match no dictionary key produces no datapoint, so every
                // datapoint returned here has group addresses.
                if (etsComObjectGroupAddressesLinked.Count() == 0)
                {
                    continue;
                }

                yield return new EtsDatapoint(etsComObjectGroupAddressesLinked, comObjectInstanceRef, comObjectRef, comObject, manufacturerDataTranslationElementDictionary, etsDatapointTypes, etsDeviceInstance);
            }
        }

        private static EtsDatapoint CreateEtsDatapointsLinkedToComObjectV20(ComObjectInstanceRef comObjectInstanceRef, ComObjectRef comObjectRef, ComObject comObject, Dictionary<string, List<EtsGroupAddress>> groupAddressDictionary, Dictionary<string, TranslationElement> manufacturerDataTranslationElementDictionary, IEnumerable<EtsDatapointType> etsDatapointTypes, DeviceInstance etsDeviceInstance)
        {
            if (string.IsNullOrEmpty(comObjectInstanceRef.Links))
            {
                return null;
            }

            // RemoveEmptyEntries drops the empty entries that doubled or trailing spaces would
            // otherwise produce.
            var links = comObjectInstanceRef.Links.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            var etsComObjectGroupAddressesLinked = new List<EtsGroupAddress>();
            for (var i = 0; i < links.Length; i++)
            {
                var link = links[i];
                // Only the first group address under a key is used, whereas the Connectors path
                // takes every address under a matching key. For example, links "A B" with only A
                // in the dictionary give one address and one warning for B.
                var etsGroupAddress = groupAddressDictionary.TryGetValue(link, out var linkedGroupAddresses) ? linkedGroupAddresses.FirstOrDefault() : null;
                if (etsGroupAddress != null)
                {
                    etsComObjectGroupAddressesLinked.Add(etsGroupAddress);
                }
                else
                {
                    Logger.Warn($"Comobject: {link} is not linked to any groupaddress");
                }
            }

            // Null is returned when Links is null or empty or when no link resolved, so every
            // datapoint has at least one group address.
            if (etsComObjectGroupAddressesLinked.Count == 0)
            {
                return null;
            }
            return new EtsDatapoint(etsComObjectGroupAddressesLinked, comObjectInstanceRef, comObjectRef, comObject, manufacturerDataTranslationElementDictionary, etsDatapointTypes, etsDeviceInstance);
        }

        private static IEnumerable<EtsGroupAddress> GetGroupAddressesLinkedToConnector(Connector comObjectInstanceRefConnector, Dictionary<string, List<EtsGroupAddress>> groupAddressDictionary)
        {
            // A null receive or send list counts as empty, so a connector with neither list
            // matches nothing.
            IEnumerable<string> receivingGroupAddressesRawValues = comObjectInstanceRefConnector.ReceiveConnectorList?.Select(x => x.GroupAddressRefId) ?? new string[] { };
            IEnumerable<string> sendingGroupAddressesRawValues = comObjectInstanceRefConnector.SendConnectorList?.Select(x => x.GroupAddressRefId) ?? new string[] { };

            // Union removes full ids that appear in both the receive and send lists. Two different
            // full ids with the same suffix both remain, which is harmless because the list is
            // only checked with Contains.
            List<string> linkedGroupAddresses = receivingGroupAddressesRawValues.Union(sendingGroupAddressesRawValues).Select(x => x.Split('_').Last()).ToList();


            // Connector refs hold full ids ("P-01_GA-7"), matched by the same suffix as the
            // dictionary keys, so a key collected from several group addresses yields all of
            // them. A ref id with no matching key yields nothing.
            IEnumerable<EtsGroupAddress> linkedEtsGroupAddress = groupAddressDictionary.Where(x => linkedGroupAddresses.Contains(x.Key)).SelectMany(x => x.Value);

            // The result is a deferred query over the dictionary, so it is evaluated again each
            // time it is enumerated.
            return linkedEtsGroupAddress;
        }

        /// <summary>
        /// Keys are the text after the last underscore of each Id; an Id with no underscore is its
        /// own key.
        /// </summary>
        private static Dictionary<string, List<EtsGroupAddress>> CreateEtsGroupAddressDictionary(List<EtsGroupAddress> etsGroupAddressList)
        {
            Dictionary<string, List<EtsGroupAddress>> etsGroupAddressDictionary = new Dictionary<string, List<EtsGroupAddress>>();

            foreach (var etsGroupAddress in etsGroupAddressList)
            {
                var fullGroupAddressAsString = etsGroupAddress.Id;


                // For example, an Id of "P_GA-7" gives the key "GA-7".
                var groupAddressAsString = fullGroupAddressAsString.Split('_').Last();


                var gaExists = etsGroupAddressDictionary.ContainsKey(groupAddressAsString);

                if (!gaExists)
                {
                    etsGroupAddressDictionary[groupAddressAsString] = new List<EtsGroupAddress>();
                }

                // Group addresses whose Ids share a suffix are collected under one key, in the
                // order of etsGroupAddressList.
                etsGroupAddressDictionary[groupAddressAsString].Add(etsGroupAddress);
            }

            return etsGroupAddressDictionary;
        }
    }
}
