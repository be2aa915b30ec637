/*
 * Groups two child elements, ComObjectTable and ComObjectRefs, each written under its property
 * name.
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
    public class Static
    {
        #region Fields

        private ComObjectRefs _comObjectRefs;
        private ComObjectTable _comObjectTable;

        #endregion

        #region Constructors

        /// <summary>
        /// Both children are created up front, so when the XML lacks either element the property
        /// still returns a freshly constructed instance rather than null.
        /// </summary>
        public Static()
        {
            _comObjectTable = new ComObjectTable();
            _comObjectRefs =  new ComObjectRefs();
        }

        #endregion

        #region Properties

        /// <summary>
        /// IsNullable = false means a null value here is left out of the output instead of being
        /// written as a nil element.
        /// </summary>
        [XmlElement(IsNullable = false)]
        public ComObjectTable ComObjectTable
        {
            get => _comObjectTable;
            set => _comObjectTable = value;
        }

        [XmlElement(IsNullable = false)]
        public ComObjectRefs ComObjectRefs
        {
            get => _comObjectRefs;
            set => _comObjectRefs = value;
        }

        #endregion
    }
}
