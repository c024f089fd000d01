using System;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// An error the program reports to the user with its own message.
	/// </summary>
	public class IXRARIXException : Exception
	{
		public IXRARIXException(string message) : base(message)
		{
		}
	}
}
