/*
 * Models one XML element with three identifying attributes and any number of DeviceInstance
 * children. The children sit directly under the element, with no wrapping list element around
 * them.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using TaldaLor.ETS.Project.Import.Exceptions;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    public class Segment
    {
        #region Fields

        private List<DeviceInstance> _deviceInstances;
        private string _id;
        private string _number;
        private string _mediumTypeRefId;

        #endregion

        #region Constructors

        /// <summary>
        /// Only the device list is created here. An element without DeviceInstance children yields
        /// an empty list, while Id, Number and MediumTypeRefId stay null.
        /// </summary>
        public Segment()
        {
            _deviceInstances =  new List<DeviceInstance>();
        }

        #endregion
        #region Properties

        [XmlAttribute]
        public string Id
        {
            get => _id;
            set => _id = value;
        }

        [XmlAttribute]
        public string Number
        {
            get => _number;
            set => _number = value;
        }

        [XmlAttribute] 
        public string MediumTypeRefId
        {
            get => _mediumTypeRefId;
            set => _mediumTypeRefId = value;
        }

        /// <summary>
        /// With IsNullable = false, a null list is left out of the output instead of being written
        /// as a nil element.
        /// </summary>
        [XmlElement("DeviceInstance", IsNullable = false)]
        public List<DeviceInstance> DeviceInstanceList
        {
            get => _deviceInstances;
            set => _deviceInstances = value;
        }

        #endregion
    }
}
