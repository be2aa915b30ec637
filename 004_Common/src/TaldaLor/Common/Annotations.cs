using System;

namespace TaldaLor.Common
{
	/// <summary>Marks a value that may be null.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public sealed class CanBeNullAttribute : Attribute
	{
	}

	/// <summary>Marks a value that is never null.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public sealed class NotNullAttribute : Attribute
	{
	}
}
