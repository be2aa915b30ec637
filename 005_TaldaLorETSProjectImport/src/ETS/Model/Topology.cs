/*
 * Topology reads areas and a wrapped list of unassigned devices from XML, and offers flattened
 * read-only views of lines and devices built lazily with LINQ over AreaList.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model
{
	
	public class Topology
	{		
		private List<Area> intArea;
		private List<DeviceInstance> intUnassignedDevices;

		public Topology()
		{
			AreaList = new List<Area>();
			UnassignedDevices = new List<DeviceInstance>();
		}
		
		[XmlElement("Area", IsNullable = false)]
		public List<Area> AreaList
		{
			get { return intArea; }
			set { intArea = value; }
		}
		
		/// <summary>
		/// XmlArray wraps the devices in one UnassignedDevices element, unlike the unwrapped Area
		/// elements above.
		/// </summary>
		[XmlArray(IsNullable = false)]
		public List<DeviceInstance> UnassignedDevices
		{
			get { return intUnassignedDevices; }
			set { intUnassignedDevices = value; }
		}
		
		public IEnumerable<Line> Lines
		{
			get
			{
				return AreaList.SelectMany(x => x.LineList);
			}
		}
		
		public IEnumerable<DeviceInstance> Devices
		{
			get
			{
				// Skips devices whose ComObjectInstanceRefs or its inner list is null. It walks
				// lines only, so UnassignedDevices are never included.
				return Lines.SelectMany(x => x.DeviceInstanceList.Where(d => d.ComObjectInstanceRefs != null && d.ComObjectInstanceRefs.ComObjectInstanceRefList != null));
			}
		}
	}
}
