/*
 * Represents a node in a tree of XML Space elements. Each node carries string attributes and three
 * child collections, one of which holds further Space nodes, so nesting can go to any depth.
 * Children are written inline as repeated Space, Function and DeviceInstanceRef elements, with no
 * wrapping element around each list. The constructor creates all three lists, so the collections
 * can be enumerated without null checks, while the attributes stay null until read or set.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using TaldaLor.ETS.Project.Import.Exceptions;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    [Serializable]
    public class Space
    {
        #region Fields

        private string _id;
        private string _name;
        private string _type;
        private string _usage;
        private string _number;
        private string _comment;
        private string _completionStatus;
        private string _defaultLine;
        private string _description;
        private string _puid;
        private List<Space> _spaceList;
        private List<Function> _functions;
        private List<DeviceInstanceRef> _deviceInstanceRefs;

        #endregion

        #region Constructors

        /// <summary>
        /// Assigning a list through a setter replaces the one built here, and a null assigned that
        /// way is kept as null.
        /// </summary>
        public Space()
        {
            _spaceList = new List<Space>();
            _functions = new List<Function>();
            _deviceInstanceRefs = new List<DeviceInstanceRef>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The element name Space is reused for the children, so a Space element nested inside
        /// another is read into this list with the same mapping. This builds the tree one level per
        /// nesting.
        /// </summary>
        [XmlElement("Space")]
        public List<Space> SpaceList
        {
            get => _spaceList;
            set => _spaceList = value;
        }

        [XmlElement("Function")]
        public List<Function> FunctionsList
        {
            get => _functions;
            set => _functions = value;
        }

        [XmlElement("DeviceInstanceRef")]
        public List<DeviceInstanceRef> DeviceInstanceRefsList
        {
            get => _deviceInstanceRefs;
            set => _deviceInstanceRefs = value;
        }

        /// <summary>
        /// Attributes absent from the XML leave their property null, since none of these string
        /// fields has a default.
        /// </summary>
        [XmlAttribute]
        public string Id
        {
            get => _id;
            set => _id = value;
        }

        [XmlAttribute]
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        [XmlAttribute]
        public string Type
        {
            get => _type;
            set => _type = value;
        }

        [XmlAttribute]
        public string Usage
        {
            get => _usage;
            set => _usage = value;
        }

        [XmlAttribute]
        public string Number
        {
            get => _number;
            set => _number = value;
        }

        [XmlAttribute]
        public string Comment
        {
            get => _comment;
            set => _comment = value;
        }

        [XmlAttribute]
        public string CompletionStatus
        {
            get => _completionStatus;
            set => _completionStatus = value;
        }

        [XmlAttribute]
        public string DefaultLine
        {
            get => _defaultLine;
            set => _defaultLine = value;
        }

        [XmlAttribute]
        public string Description
        {
            get => _description;
            set => _description = value;
        }

        [XmlAttribute]
        public string Puid
        {
            get => _puid;
            set => _puid = value;
        }

        #endregion
    }
}
