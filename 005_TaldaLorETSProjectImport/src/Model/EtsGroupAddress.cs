/*
 * Represents one imported group address with its name, comment, address text, datapoint type and
 * data length. The copying constructor derives Length from the datapoint type first and falls back
 * to the record's own length text. The class also acts as a non-generic IEqualityComparer that
 * matches two addresses by name, address text and length.
 */
using TaldaLor.ETS.Project.Import.ETS.Model;
using System;
using System.Collections;
using System.Diagnostics;

namespace TaldaLor.ETS.Project.Import.Model
{
	public partial class EtsGroupAddress : IEqualityComparer
	{
		/// <summary>
		/// Length falls back to this value when neither a datapoint type nor a length string is
		/// available.
		/// </summary>
		public const int InvalidAddressLength = -1;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Address;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Comment;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EtsDatapointType m__DatapointType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Id;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int m__Length;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Name;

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

		public string Address
		{
			get
			{
				return m__Address;
			}
			set
			{
				m__Address = value;
			}
		}

		public int Length
		{
			get
			{
				return m__Length;
			}
			set
			{
				m__Length = value;
			}
		}

		public EtsDatapointType DatapointType
		{
			get
			{
				return m__DatapointType;
			}
			set
			{
				m__DatapointType = value;
			}
		}

		public EtsGroupAddress()
		{
		}

		public EtsGroupAddress(GroupAddress groupAddress, EtsDatapointType dpst)
		{
			if (groupAddress == null)
			{
				throw new ArgumentNullException("groupAddress");
			}
			Id = groupAddress.Id;
			Name = groupAddress.Name;
			Comment = groupAddress.Comment;
			Address = groupAddress.Address;
			DatapointType = dpst;
			// The datapoint type's Size takes precedence over the record's Length text. Only when
			// dpst is null is that text parsed by ImportUtil.ParseDataType. When the text is also
			// null or empty, Length becomes -1, the value of InvalidAddressLength.
			Length = ((dpst != null) ? dpst.Size : ((!string.IsNullOrEmpty(groupAddress.Length)) ? ImportUtil.ParseDataType(groupAddress.Length) : (-1)));
		}

		/// <summary>
		/// Two addresses are equal when name, address and length match.
		/// </summary>
		public new bool Equals(object x, object y)
		{
			// Pattern matching yields false when either argument is null or not an
			// EtsGroupAddress, and Id, Comment and DatapointType play no part in the comparison.
			return x is EtsGroupAddress a && y is EtsGroupAddress b && a.Name == b.Name && a.Address == b.Address && a.Length == b.Length;
		}

		public int GetHashCode(object obj)
		{
			return Name.GetHashCode() + 397 * Address.GetHashCode() + 397 * Length.GetHashCode();
		}
	}
}
