/*
 * Maps master data into two lists, datapoint types and space usages, both created empty so callers
 * can iterate them even when the XML omits either section.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    public class MasterData
    {
        private List<DatapointType> datapointTypeField;
        private List<SpaceUsage> spaceUsageListField;

        public MasterData()
        {
            this.datapointTypeField = new List<DatapointType>();
            this.spaceUsageListField = new List<SpaceUsage>();
        }

        /// <summary>
        /// XmlArray with no name uses the property name, so items are read from inside a
        /// DatapointTypes wrapper element.
        /// </summary>
        [XmlArray(IsNullable = false)]
        public List<DatapointType> DatapointTypes
        {
            get { return this.datapointTypeField; }
            set { this.datapointTypeField = value; }
        }

        [XmlArray(IsNullable = false)]
        public List<SpaceUsage> SpaceUsages
        {
            get { return this.spaceUsageListField; }
            set { this.spaceUsageListField = value; }
        }
    }
}
