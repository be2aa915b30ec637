/*
 * Carries one group address reference as an XML attribute. The field starts null, so a missing
 * attribute reads back as null and nothing is written for it.
 */
using System;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
    [Serializable]
    public class Receive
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
