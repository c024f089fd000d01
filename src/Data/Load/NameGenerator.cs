namespace IXRARIX.Data.Load
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Makes a name that no existing name equals, by adding a number.
    /// </summary>
    public static class NameGenerator
    {
        /// <summary>
        /// The base name when it is free and no number is asked for, else "baseName n" with the
        /// first free n.
        /// </summary>
        public static string Generate(string baseName, IEnumerable<string> existingNames, bool ignoreCase, bool alwaysAddNumber)
        {
            var names = existingNames.ToList();
            if (!alwaysAddNumber && !NameComparer.WouldDuplicate(names, baseName, ignoreCase, false))
            {
                return baseName;
            }

            int number = alwaysAddNumber ? 1 : 2;
            while (NameComparer.WouldDuplicate(names, baseName + " " + number, ignoreCase, false))
            {
                number++;
            }

            return baseName + " " + number;
        }
    }
}
