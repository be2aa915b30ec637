/*
 * Plain XML-serialization model for module definitions. ModuleDefs holds ModuleDef entries, each
 * with Id and Name attributes and a Static child, which in turn holds ComObjects and ComObjectRefs
 * elements. Constructors build every child object up front, so a new instance never starts with a
 * null branch.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
	public class ModuleDefs
	{
		public ModuleDefs()
		{
			ModuleDefsList = new List<ModuleDef>();
		}
		
		/// <summary>
		/// With XmlElement on a list, each ModuleDef is a repeated sibling element directly under
		/// the parent, with no wrapping list element.
		/// </summary>
		[XmlElement("ModuleDef", IsNullable = false)]
		public List<ModuleDef> ModuleDefsList
		{
			get;
			set;
		}
	}
	
	public class ModuleDef
	{
		public ModuleDef()
		{
			// Created here so Static stays non-null when the XML has no Static element, because
			// the serializer leaves absent members as the constructor set them.
			this.Static = new ModuleStatic();
		}
		
		[XmlAttribute]
		public string Id
		{
			get;
			set;
		}
		
		[XmlAttribute]
		public string Name
		{
			get;
			set;
		}
		
		[XmlElement]
		public ModuleStatic Static
		{
			get;
			set;
		}
	}
	
	public class ModuleStatic
	{
		private ComObjectRefs intComObjectRefs;
		private ComObjectTable intComObjects;

		public ModuleStatic()
		{
          ComObjects = new ComObjectTable();
          ComObjectRefs = new ComObjectRefs();
		}
		
		[XmlElement(IsNullable = false)]
        public ComObjectTable ComObjects
		{
            get
            {
                return this.intComObjects;
            }
            set
            {
                this.intComObjects = value;
            }
        }
		
		[XmlElement(IsNullable = false)]
        public ComObjectRefs ComObjectRefs
		{
            get
            {
                return this.intComObjectRefs;
            }
            set
            {
                this.intComObjectRefs = value;
            }
        }
	}	
}
