using System;
using System.Text;

namespace IXRARIX.Core.Utility
{
	public static class ExceptionUtilities
	{
		/// <summary>
		/// The message of the exception and of each inner exception, one a line.
		/// </summary>
		public static string GetExceptionMessages(this Exception e)
		{
			var text = new StringBuilder();
			for (; e != null; e = e.InnerException)
				text.AppendLine(e.Message);
			return text.ToString().TrimEnd();
		}
	}
}
