namespace IXRARIX.Data.Load
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Compares the names of service cases and combinations, which must be unique in a project.
    /// </summary>
    public static class NameComparer
    {
        /// <summary>
        /// True when the names are the same, ignoring case and, if asked, white space.
        /// </summary>
        public static bool AreEqual(string a, string b, bool ignoreCase, bool ignoreWhiteSpace)
        {
            if (a == null || b == null)
            {
                return a == b;
            }

            if (ignoreWhiteSpace)
            {
                a = new string(a.Where(c => !char.IsWhiteSpace(c)).ToArray());
                b = new string(b.Where(c => !char.IsWhiteSpace(c)).ToArray());
            }

            return string.Equals(a.Trim(), b.Trim(), ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>
        /// True when the name equals one of the existing names.
        /// </summary>
        public static bool WouldDuplicate(IEnumerable<string> existingNames, string name, bool ignoreCase, bool ignoreWhiteSpace)
            => existingNames.Any(n => AreEqual(n, name, ignoreCase, ignoreWhiteSpace));
    }
}
