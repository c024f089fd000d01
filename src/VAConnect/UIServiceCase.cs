/*
 * Wraps a ConnectionServiceCase for display and exposes its name, its load source and its
 * information as text.
 */
using System.ComponentModel;
using IXRARIX.Data;
using IXRARIX.Data.Load;

namespace IXRARIX.VAConnect
{
    public class UIServiceCase : UIObject
    {
        private readonly ConnectionServiceCase mServiceCase;

        public UIServiceCase(ConnectionServiceCase sc)
        {
            mServiceCase = sc;
        }

        [Browsable(false)]
        public ConnectionServiceCase WrappedServiceCase => mServiceCase;

        /// <summary>
        /// A case named "Dead" that is empty shows as "Dead (empty)"; otherwise only the name is
        /// shown.
        /// </summary>
        public string NameWithStatus => WrappedServiceCase.IsEmpty ? WrappedServiceCase.Name + " (empty)" : WrappedServiceCase.Name;

        /// <summary>
        /// Uses the long form of the load source name.
        /// </summary>
        public string LoadSource => WrappedServiceCase.LoadSource.LoadSourceNameLong();
        public string Information => WrappedServiceCase.Information;
    }
}
