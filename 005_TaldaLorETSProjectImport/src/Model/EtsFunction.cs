/*
 * Holds one imported function together with the group addresses assigned to it. The copying
 * constructor copies the text fields of a Function one for one and takes a snapshot of the group
 * addresses into its own list. The parameterless constructor starts with an empty list, so
 * GroupAddresses is not null on objects built field by field. The list stays settable, so a caller
 * may still replace it later.
 */
using TaldaLor.ETS.Project.Import.ETS.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TaldaLor.ETS.Project.Import.Model
{
	public class EtsFunction
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Comment;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__CompletionStatus;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__DefaulGroupRange;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Description;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IList<EtsGroupAddress> m__GroupAddresses;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Id;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Name;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Number;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m__Type;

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

		public string Type
		{
			get
			{
				return m__Type;
			}
			set
			{
				m__Type = value;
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

		public string CompletionStatus
		{
			get
			{
				return m__CompletionStatus;
			}
			set
			{
				m__CompletionStatus = value;
			}
		}

		public string DefaulGroupRange
		{
			get
			{
				return m__DefaulGroupRange;
			}
			set
			{
				m__DefaulGroupRange = value;
			}
		}

		public IList<EtsGroupAddress> GroupAddresses
		{
			get
			{
				return m__GroupAddresses;
			}
			set
			{
				m__GroupAddresses = value;
			}
		}

		public EtsFunction()
		{
			GroupAddresses = new List<EtsGroupAddress>();
		}

		public EtsFunction(Function function, IEnumerable<EtsGroupAddress> groupAddresses)
		{
			if (function == null)
			{
				throw new ArgumentNullException("function");
			}
			Id = function.Id;
			Name = function.Name;
			Type = function.Type;
			Number = function.Number;
			Comment = function.Comment;
			Description = function.Description;
			CompletionStatus = function.CompletionStatus;
			DefaulGroupRange = function.DefaulGroupRange;
			// ToList builds a new list, so adding or removing items in the caller's collection
			// afterwards does not change this function's list; a null groupAddresses throws
			// ArgumentNullException here, after all text fields have been set.
			GroupAddresses = groupAddresses.ToList();
		}
	}
}
