/*
 * Builds one flat datapoint record from imported project data: a group address list, a com object
 * with its reference and instance reference, a translation table, a datapoint type catalog and the
 * owning device instance. Most values are resolved by precedence, with the instance reference over
 * the reference over the base com object, and translations ahead of catalog text. Channel name and
 * folder are found by walking the device's group object tree, which a recursive iterator flattens
 * into pre-order. The parameterless constructor only prepares an empty group address list for
 * callers that fill the properties themselves.
 */
using TaldaLor.ETS.Project.Import.ETS.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TaldaLor.ETS.Project.Import.Model
{
    public class EtsDatapoint
    {
        private string id;
        private string refId;
        private string number;
        private string name;
        private string functionDescription;
        private EtsDatapointType datapointType;
        private string description;
        /// <summary>
        /// Holds every group address passed to the constructor; the first entry also supplies Id,
        /// Description and AddressLength.
        /// </summary>
        private IList<EtsGroupAddress> groupAddresses;
        private int addressLength;
        /// <summary>
        /// The six flags are each true only when the resolved source text is exactly "Enabled".
        /// </summary>
        private bool readFlag;
        private bool writeFlag;
        private bool communicationFlag;
        private bool transmitFlag;
        private bool updateFlag;
        private bool readOnInitFlag;
        private string channelId;
        private string channelName;
        /// <summary>
        /// Stays null unless the constructor finds a tree node listing this instance.
        /// </summary>
        private string folderID;

        public string Id
        {
            get => this.id;
            set => this.id = value;
        }

        public string RefId
        {
            get => this.refId;
            set => this.refId = value;
        }

        public string Number
        {
            get => this.number;
            set => this.number = value;
        }

        public string Name
        {
            get => this.name;
            set => this.name = value;
        }

        public string FunctionDescription
        {
            get => this.functionDescription;
            set => this.functionDescription = value;
        }

        public EtsDatapointType DatapointType
        {
            get => this.datapointType;
            set => this.datapointType = value;
        }

        public string Description
        {
            get => this.description;
            set => this.description = value;
        }

        public IList<EtsGroupAddress> GroupAddresses
        {
            get => this.groupAddresses;
            set => this.groupAddresses = value;
        }

        public int AddressLength
        {
            get => this.addressLength;
            set => this.addressLength = value;
        }

        public bool ReadFlag
        {
            get => this.readFlag;
            set => this.readFlag = value;
        }

        public bool WriteFlag
        {
            get => this.writeFlag;
            set => this.writeFlag = value;
        }

        public bool CommunicationFlag
        {
            get => this.communicationFlag;
            set => this.communicationFlag = value;
        }

        public bool TransmitFlag
        {
            get => this.transmitFlag;
            set => this.transmitFlag = value;
        }

        public bool UpdateFlag
        {
            get => this.updateFlag;
            set => this.updateFlag = value;
        }

        public bool ReadOnInitFlag
        {
            get => this.readOnInitFlag;
            set => this.readOnInitFlag = value;
        }

        public string ChannelId
        {
            get => this.channelId;
            set => this.channelId = value;
        }

        public string ChannelName
        {
            get => this.channelName;
            set => this.channelName = value;
        }
        
        public string FolderID
        {
            get => this.folderID;
            // Private, so only the constructor can assign the folder.
            private set => this.folderID = value;
        }

        public EtsDatapoint()
        {
            // Other fields keep their defaults; only the list is made non-null.
            this.GroupAddresses = new List<EtsGroupAddress>();
        }

        public EtsDatapoint(IEnumerable<EtsGroupAddress> groupAddresses, ComObjectInstanceRef comObjectInstanceRef, ComObjectRef comObjectRef, ComObject comObject, Dictionary<string, TranslationElement> translationElements, IEnumerable<EtsDatapointType> datapointTypes, DeviceInstance deviceInstance)
        {
            // comObject is checked before anything is read from the other arguments.
            if (comObject == null)
            {
                throw new ArgumentNullException(nameof(comObject));
            }

            // Materialized once so it can be indexed and stored; at least one group address is
            // required, since [0] on an empty list throws ArgumentOutOfRangeException.
            var groupAddressesList = groupAddresses.ToList();
            EtsGroupAddress groupAddress = groupAddressesList[0];

            TranslationElement translationElement = null;

            this.Id = groupAddress.Id;

            // Do not set the RefId property from this Id attribute, because if the
            // sensor is a sensor of an RF module the System database ID points to the
            // System database where the Id is unknown. it is necessary to use the RefId
            // property of the comObjects for these sensors.
            this.RefId = comObject.Id;
            this.Number = comObject.Number;

            // Get possible Translation element for Name of DP from the TranslationElements collection
            translationElements.TryGetValue(comObject.Id, out translationElement);

            string objectRefText;
            // Fallback text when no translation exists: the reference's own text, else the base
            // object's name.
            if (string.IsNullOrEmpty(comObjectRef.Text))
            {
                objectRefText = comObject.Name;
            }
            else
            {
                objectRefText = comObjectRef.Text;
            }

            // Instance text wins outright; otherwise a name translation keyed by the reference Id,
            // then the com object Id, then objectRefText. Example: empty instance text, no
            // translations, reference text "Switch" gives Name "Switch".
            this.Name = string.IsNullOrEmpty(comObjectInstanceRef.Text) ? GetTranslationElementText(comObject, comObjectRef, TranslationElement.ATTRIBUTE_NAME, objectRefText, translationElements) : comObjectInstanceRef.Text;
            // True only when the reference names a text parameter and the device holds a parameter
            // instance with that RefId; the null-conditional chain yields false when the device
            // has no parameter list.
            var parameterInstanceRef = !string.IsNullOrEmpty(comObjectRef.TextParameterRefId) && deviceInstance.ParameterInstanceRefs?.ParameterInstanceRefList?.FirstOrDefault(x => x.RefId == comObjectRef.TextParameterRefId) != null;
            // Example: Name "Output {param}" with a matching parameter Value "A" becomes "Output
            // A".
            if (parameterInstanceRef)
            {
                //Name optional Wert aus der Instanz der ersten zielgleichen ParameterRef an der Stelle des "Platzhalter-Symbols" ersetzen.
                this.Name = this.Name.Replace("{param}", deviceInstance.ParameterInstanceRefs.ParameterInstanceRefList.FirstOrDefault(x => x.RefId == comObjectRef.TextParameterRefId)?.Value);
            }

            // Get possible Translation element from Hardware catalog for the function DP description
            this.FunctionDescription = GetTranslationElementText(comObject, comObjectRef, TranslationElement.ATTRIBUTE_FUNCTION_TEXT, comObject.FunctionText, translationElements);
            // Falls back through instance reference, reference and base object.
            this.DatapointType = GetDatapointType(datapointTypes, comObjectInstanceRef, comObjectRef, comObject);
            // Description comes from the first group address's name, not from the com object.
            this.Description = groupAddress.Name;
            this.GroupAddresses = groupAddressesList;
            this.AddressLength = groupAddress.Length;
            // Each flag is looked up by property name through reflection, so these strings must
            // match property names present on all three source types.
            this.TransmitFlag = GetFlagValue(comObjectInstanceRef, comObjectRef, comObject, "TransmitFlag");
            this.ReadFlag = GetFlagValue(comObjectInstanceRef, comObjectRef, comObject, "ReadFlag");
            this.WriteFlag = GetFlagValue(comObjectInstanceRef, comObjectRef, comObject, "WriteFlag");
            this.CommunicationFlag = GetFlagValue(comObjectInstanceRef, comObjectRef, comObject, "CommunicationFlag");
            this.UpdateFlag = GetFlagValue(comObjectInstanceRef, comObjectRef, comObject, "UpdateFlag");
            this.ReadOnInitFlag = GetFlagValue(comObjectInstanceRef, comObjectRef, comObject, "ReadOnInitFlag");
            this.ChannelId = comObjectInstanceRef.ChannelId;

            // Flattens all root nodes and their descendants; null when the device has no tree or
            // no root nodes.
            var allNodes = deviceInstance.GroupObjectTree?.Nodes?.SelectMany(n => GetAllNodes(n));
            // Channel name is the text of the first node whose RefId equals the instance's
            // ChannelId, or null if none matches.
            this.ChannelName = allNodes?.FirstOrDefault(x => x.RefId == comObjectInstanceRef.ChannelId)?.Text;

            // The folder is the node whose GroupObjectInstances list holds the instance ref's own
            // RefId, while the channel lookup above searches by ChannelId, so the two can resolve
            // to different nodes.
            var folderNode = FindFolderNodeByGroupObjectInstance(deviceInstance, comObjectInstanceRef.RefId);
            var folderId = folderNode?.RefId;

            // Leaves FolderID null when no node lists this instance.
            if (folderId == null)
            {
                return;
            }
            this.FolderID = folderId;
        }

        /// <summary>
        /// Resolves a type by subtype Id across the whole catalog, with DatapointSubtypes flattened
        /// from every type. SingleOrDefault throws InvalidOperationException if two subtypes share
        /// the searched Id.
        /// </summary>
        private EtsDatapointType GetDatapointType(IEnumerable<EtsDatapointType> datapointTypes, ComObjectInstanceRef comObjectInstanceRef, ComObjectRef comObjectRef, ComObject comObject)
        {
            EtsDatapointType dataPointType = null;

            if (!string.IsNullOrEmpty(comObjectInstanceRef.DatapointType))
            {
                dataPointType = datapointTypes.SelectMany(x => x.DatapointSubtypes).SingleOrDefault(x => x.Id.Equals(comObjectInstanceRef.DatapointType));

                // An Id missing from the catalog falls through to the next source instead of
                // returning null.
                if (dataPointType != null)
                {
                    return dataPointType;
                }
            }
            
            if (!string.IsNullOrEmpty(comObjectRef.DatapointType))
            {
                dataPointType = datapointTypes.SelectMany(x => x.DatapointSubtypes).SingleOrDefault(x => x.Id.Equals(comObjectRef.DatapointType));
            }

            if (dataPointType != null)
            {
                return dataPointType;
            }

            // Last resort; yields null when the base object names no known subtype.
            dataPointType = datapointTypes.SelectMany(x => x.DatapointSubtypes).SingleOrDefault(x => x.Id.Equals(comObject.DatapointType));
            
            return dataPointType;
        }

        /// <summary>
        /// Tries a translation keyed by the reference Id, then one keyed by the base object Id, and
        /// returns defaultText when both are empty or null.
        /// </summary>
        private string GetTranslationElementText(ComObject comObject, ComObjectRef comObjectRef, string attribName, string defaultText, Dictionary<string, TranslationElement> translationElements)
        {
            var translationText = string.Empty;

            translationText = ImportUtil.GetTranslationText(translationElements, comObjectRef.Id, attribName);

            if (!string.IsNullOrEmpty(translationText))
            {
                return translationText;
            }
            else
            {
                translationText = ImportUtil.GetTranslationText(translationElements, comObject.Id, attribName);

                if (!string.IsNullOrEmpty(translationText))
                    return translationText;
                else
                    return defaultText;
            }
        }

        /// <summary>
        /// All three values are read first; the first non-empty one in the order instance
        /// reference, reference, base object decides. Example: instance "", reference "Disabled",
        /// base "Enabled" gives false. A property that is not a string reads as null through the as
        /// cast.
        /// </summary>
        private static bool GetFlagValue(ComObjectInstanceRef comObjectInstanceRef, ComObjectRef comObjectRef, ComObject comObject, string propertyName)
        {
            string valueComObject;
            string valueComObjectRef;
            string valueComObjectInstanceRef;

            valueComObject = GetPropertyValue(comObject, propertyName) as string;
            valueComObjectRef = GetPropertyValue(comObjectRef, propertyName) as string;
            valueComObjectInstanceRef = GetPropertyValue(comObjectInstanceRef, propertyName) as string;

            if (!string.IsNullOrEmpty(valueComObjectInstanceRef))
            {
                return GetFlagBoolValue(valueComObjectInstanceRef);
            }
            else if (!string.IsNullOrEmpty(valueComObjectRef))
            {
                return GetFlagBoolValue(valueComObjectRef);
            }
            else 
            {
                // Coalesced so GetFlagBoolValue never receives null.
                return GetFlagBoolValue(valueComObject ?? string.Empty);
            }
        }

        /// <summary>
        /// Returns the named property's value from obj's runtime type; a null obj gives
        /// string.Empty. The property must exist, because GetProperty returns null for an unknown
        /// name and the GetValue call would then throw.
        /// </summary>
        private static object GetPropertyValue(object obj, string propertyName)
        {
            object value;

            if (obj == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                value = string.Empty;
            }
            else
            {
                value = obj.GetType().GetProperty(propertyName).GetValue(obj);
            }

            return value;
        }

        private static bool GetFlagBoolValue(string value)
        {
            // Case-sensitive exact match; "enabled", "Disabled" or empty text all give false.
            return (value.Equals("Enabled") ? true : false);
        }

        /// <summary>
        /// Searches the flattened tree for the first node whose space-separated
        /// GroupObjectInstances text has refId as a whole token. Example: "O-1 O-2" matches "O-2"
        /// but not "O-"; null lists are skipped.
        /// </summary>
        private GroupObjectTreeNode FindFolderNodeByGroupObjectInstance(DeviceInstance deviceInstance, string refId)
        {
            return deviceInstance.GroupObjectTree?.Nodes?.SelectMany(n => GetAllNodes(n)).FirstOrDefault(x => x.GroupObjectInstances != null && x.GroupObjectInstances.Split(' ').Contains(refId));
        }

        /// <summary>
        /// Lazily yields the root and then each descendant depth-first in pre-order, so parents
        /// come before their children.
        /// </summary>
        private IEnumerable<GroupObjectTreeNode> GetAllNodes(GroupObjectTreeNode root)
        {
            yield return root;

            // A node without a child list ends that branch.
            if (root.Nodes == null)
            {
                yield break;
            }

            foreach (var c in root.Nodes.SelectMany(childRoot => GetAllNodes(childRoot)))
            {
                yield return c;
            }
        }
    }
}
