using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect.DoubleAngleBolted
{
	/// <summary>
	/// Acts as a basic Unit Aware Element force set
	/// </summary>
	public class UIReaction : UILoad
	{
		/// <summary>
		/// Basic constructor
		/// </summary>
		/// <param name="reac"></param>
		/// <param name="sc"></param>
        public UIReaction(ConnectionLoad reac, ConnectionServiceCase sc) : base(sc, reac)
		{
			
		}

        #region Properties

		[Description("Shear force applied to the connection")]
		[Units(ETUnit.FORCE_UNIT)]
		public double Fv
		{
            // Shear maps to the DY degree of freedom of the underlying load.
            get { return Get(GlobalDOF.DY); }
            set { Set(GlobalDOF.DY, value); }
		}

		[Description("Axial force applied to the connection")]
		[Units(ETUnit.FORCE_UNIT)]
		public double Fa
		{
            // Axial force maps to DX, so Fa and Fv never share storage.
            get { return Get(GlobalDOF.DX); }
            set { Set(GlobalDOF.DX, value); }
		}

		#endregion
	}
}
