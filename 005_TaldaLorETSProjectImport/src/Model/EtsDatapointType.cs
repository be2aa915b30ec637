/*
 * Holds one datapoint type copied from an imported DatapointType record, together with the types
 * nested under it as subtypes. The copying constructor fills every field from the source in one
 * pass, so callers build the subtype list first and pass it in. The parameterless constructor
 * starts with an empty subtype list instead.
 */
using TaldaLor.ETS.Project.Import.ETS.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace TaldaLor.ETS.Project.Import.Model
{
	public class EtsDatapointType
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IEnumerable<EtsDatapointType> m__DatapointSubtypes;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Description;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Id;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Name;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Number;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int m__Size;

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

		public string Number
		{
			get
			{
				return m__Number;
			}
			set
			{
				m__Number = value;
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

		public int Size
		{
			get
			{
				return m__Size;
			}
			set
			{
				m__Size = value;
			}
		}

		public IEnumerable<EtsDatapointType> DatapointSubtypes
		{
			get
			{
				return m__DatapointSubtypes;
			}
			set
			{
				m__DatapointSubtypes = value;
			}
		}

		public EtsDatapointType()
		{
			DatapointSubtypes = new List<EtsDatapointType>();
		}

		public EtsDatapointType(DatapointType dpt, IEnumerable<EtsDatapointType> datapointSubtypes)
		{
			if (dpt == null)
			{
				throw new ArgumentNullException("dpt");
			}
			Id = dpt.Id;
			Number = dpt.Number;
			Name = dpt.Name;
			Description = dpt.Text;
			// SizeInBit arrives as text and is parsed with int.Parse, so "8" gives Size 8, while a
			// null, empty or non-numeric value throws here instead of leaving Size at zero.
			Size = int.Parse(dpt.SizeInBit);
			// The subtype sequence is stored by reference as given, so it is null if the caller
			// passes null.
			DatapointSubtypes = datapointSubtypes;
		}
	}
}
