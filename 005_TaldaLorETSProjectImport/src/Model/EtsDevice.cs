/*
 * Builds the import model of one device instance: its identity, product and program references,
 * individual address, a type label and its datapoints. The copying constructor reads a
 * DeviceInstance and takes the address, type label and datapoints from the caller. It folds the
 * type label into Description through GetDeviceType, so DeviceType must be set before Description
 * is built. The parameterless constructor only seeds an empty datapoint list, for devices filled
 * in field by field.
 */
using TaldaLor.ETS.Project.Import.ETS.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TaldaLor.ETS.Project.Import.Model
{
	public class EtsDevice
	{
		/// <summary>
		/// Marker value for a device whose address is not assigned; nothing in this class sets or
		/// compares against it.
		/// </summary>
		public const int UnassignedDeviceAddress = -1;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Comment;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IList<EtsDatapoint> m__Datapoints;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Description;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__DeviceType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Hardware2ProgramRefId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Id;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Name;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EtsIndividualAddress m__PhysicalAddress;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__ProductRefId;

		public string Id
		{
			get
			{
				return m__Id;
			}
			set
			{
				m__Id = value;
			}
		}

		public string Name
		{
			get
			{
				return m__Name;
			}
			set
			{
				m__Name = value;
			}
		}

		public string Description
		{
			get
			{
				return m__Description;
			}
			set
			{
				m__Description = value;
			}
		}

		public string Comment
		{
			get
			{
				return m__Comment;
			}
			set
			{
				m__Comment = value;
			}
		}

		public string ProductRefId
		{
			get
			{
				return m__ProductRefId;
			}
			set
			{
				m__ProductRefId = value;
			}
		}

		public string Hardware2ProgramRefId
		{
			get
			{
				return m__Hardware2ProgramRefId;
			}
			set
			{
				m__Hardware2ProgramRefId = value;
			}
		}

		public string DeviceType
		{
			get
			{
				return m__DeviceType;
			}
			set
			{
				m__DeviceType = value;
			}
		}

		public EtsIndividualAddress PhysicalAddress
		{
			get
			{
				return m__PhysicalAddress;
			}
			set
			{
				m__PhysicalAddress = value;
			}
		}

		public IList<EtsDatapoint> Datapoints
		{
			get
			{
				return m__Datapoints;
			}
			set
			{
				m__Datapoints = value;
			}
		}

		public EtsDevice()
		{
			Datapoints = new List<EtsDatapoint>();
		}

		public EtsDevice(DeviceInstance device, EtsIndividualAddress physicalAddress, string deviceType, IEnumerable<EtsDatapoint> datapoints)
		{
			if (device == null)
			{
				throw new ArgumentNullException("device");
			}
			Id = device.Id;
			Name = device.Name;
			// DeviceType is assigned before Description because GetDeviceType reads this property;
			// if the order were swapped, the type suffix would be missing from the description.
			DeviceType = deviceType;
			// Example: description " Dimmer " with type "Actuator" gives "Dimmer DeviceType:
			// Actuator"; a null or empty description gives just " DeviceType: Actuator", leading
			// space included.
			Description = ((!string.IsNullOrEmpty(device.Description)) ? (device.Description.Trim() + GetDeviceType()) : GetDeviceType());
			PhysicalAddress = physicalAddress;
			ProductRefId = device.ProductRefId;
			Hardware2ProgramRefId = device.Hardware2ProgramRefId;
			// ToList gives the device its own list, separate from the caller's sequence; a null
			// datapoints argument throws ArgumentNullException here, after the earlier fields are
			// already set.
			Datapoints = datapoints.ToList();
			Comment = device.Comment;
		}

		private string GetDeviceType()
		{
			// With no type set this returns an empty string, so Description then carries no suffix
			// at all.
			return (DeviceType != null) ? (" DeviceType: " + DeviceType.Trim()) : string.Empty;
		}
	}
}
