using System;
using Microsoft.Win32;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// One key of the Windows registry, opened (and made when missing) for reading and writing
    /// strings.
    /// </summary>
    public sealed class SimpleRegistry : IDisposable
    {
        /// <summary>
        /// The registry root that the key lies under.
        /// </summary>
        public enum Base
        {
            HKCU
        }

        private readonly RegistryKey mKey;

        /// <param name="subKey">The key's path under the root, e.g. @"Software\IXRARIX".</param>
        public SimpleRegistry(string subKey, Base root)
        {
            mKey = Registry.CurrentUser.CreateSubKey(subKey);
        }

        /// <summary>
        /// The string value of that name, or null when there is none.
        /// </summary>
        public string GetString(string name)
        {
            return mKey.GetValue(name) as string;
        }

        public void SetString(string name, string value)
        {
            mKey.SetValue(name, value);
        }

        public void Dispose()
        {
            mKey.Dispose();
        }
    }
}
