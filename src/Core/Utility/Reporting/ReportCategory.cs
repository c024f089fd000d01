using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Utility.Reporting
{
	/// <summary>
	/// One heading of an object's model report: its lines of results and its subheadings.
	/// </summary>
	public class ReportCategory
	{
		public ReportCategory(string heading, IEnumerable<object> results, IEnumerable<ReportCategory> subCategories = null)
		{
			Heading = heading;
			Results = results.ToList();
			SubCategories = (subCategories ?? Enumerable.Empty<ReportCategory>()).ToList();
		}

		public string Heading { get; }

		public IEnumerable<object> Results { get; }

		public IEnumerable<ReportCategory> SubCategories { get; }

		/// <summary>
		/// The report as text, one line each: the heading if asked, the results, then each
		/// subcategory with its heading.
		/// </summary>
		public string ToString(bool withHeading) =>
			string.Join(System.Environment.NewLine, (withHeading ? new object[] { Heading } : Enumerable.Empty<object>()).Concat(Results)
				.Select(r => r.ToString()).Concat(SubCategories.Select(c => c.ToString(true))));
	}
}
