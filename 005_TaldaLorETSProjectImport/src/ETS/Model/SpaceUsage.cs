/*
 * Holds three string attributes of one XML element: Id, Number and Text. There is no constructor,
 * so each stays null until the matching attribute is read or a setter runs, and null values are
 * left out when serialized.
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
    public class SpaceUsage
    {
        #region Fields

        private string _id;
        private string _number;
        private string _text;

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
        public string Text
        {
            get => _text;
            set => _text = value;
        }

        #endregion
    }
}
