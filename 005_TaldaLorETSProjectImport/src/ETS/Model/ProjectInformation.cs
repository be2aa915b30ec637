/*
 * Holds one set of project attributes read from or written to XML: each public property maps to an
 * XML attribute of the same name. The constructor fills every string with an empty string and sets
 * the count to zero before any attribute is applied.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using TaldaLor.ETS.Project.Import.Exceptions;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    [Serializable]
    public class ProjectInformation
    {
        #region Fields

        private string _projectId;
        private string _name;
        private int _deviceCount;
        private string _groupAddressStyle;
        private string _guid;

        #endregion

        #region Constructors

        public ProjectInformation()
        {
            // Empty strings rather than null mean an unset value is still written as an empty
            // attribute instead of being left out, and readers see null only if a setter assigns
            // it.
            _projectId = string.Empty;
            _name = string.Empty;
            _deviceCount = default;
            _groupAddressStyle = string.Empty;
            _guid = string.Empty;
        }

        #endregion

        #region Properties

        [XmlAttribute]
        public string ProjectId
        {
            get => _projectId;
            set => _projectId = value;
        }

        [XmlAttribute]
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        [XmlAttribute]
        public int DeviceCount
        {
            // The attribute text is read as an integer, and the default of zero stays when the
            // attribute is absent.
            get => _deviceCount;
            set => _deviceCount = value;
        }

        [XmlAttribute]
        public string GroupAddressStyle
        {
            get => _groupAddressStyle;
            set => _groupAddressStyle = value;
        }

        [XmlAttribute]
        public string Guid
        {
            get => _guid;
            set => _guid = value;
        }

        #endregion
    }
}
