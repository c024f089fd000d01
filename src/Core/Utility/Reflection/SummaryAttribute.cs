using System;
using System.Collections.Generic;
using System.Reflection;

namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>
	/// The properties, in order, that make up the columns of a class's summary table.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class SummaryAttribute : Attribute
	{
		public SummaryAttribute(params string[] propertyNames)
		{
			PropertyNames = propertyNames;
		}

		public IReadOnlyList<string> PropertyNames { get; }

		/// <summary>
		/// The summary columns of the type, or none when it has no Summary attribute.
		/// </summary>
		public static IReadOnlyList<string> GetSummaryProperties(Type type)
		{
			return type.GetCustomAttribute<SummaryAttribute>(true)?.PropertyNames ?? Array.Empty<string>();
		}
	}
}
