/*
 * Mirrors Receive: a single GroupAddressRefId XML attribute that stays null until a value is read
 * or assigned, and is left out of serialized output while null.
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
    public class Send
    {
        #region Fields

        private string _groupAddressRefId;

        #endregion

        #region Properties

        [XmlAttribute]
        public string GroupAddressRefId
        {
            get => _groupAddressRefId;
            set => _groupAddressRefId = value;
        }

        #endregion
    }
}
