/*
 * Exposes the five reaction components of a column load, three forces and two moments, as editable
 * display properties. The constructor hands the service case and load to UILoad, and each accessor
 * forwards to the base Get and Set with a GlobalDOF key, so these properties store nothing of
 * their own.
 */
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.VAConnect.BasePlate
{
	/// <summary> Wraps an <see cref="ConnectionLoad"/> in a GUI-displayable wrapper </summary>
	public class UIColumnReaction : UILoad
	{
		/// <summary>Create a new instance of an (ConnectionLoad)UI.</summary>
		public UIColumnReaction(ConnectionLoad reac, ConnectionServiceCase sc) : base(sc, reac)
		{
		}

		/// <inheritdoc cref="ConnectionLoad.Fxu"/>
		[Description("Force on the base plate in the X direction")]
		[Units(ETUnit.FORCE_UNIT)]
		public double Fx
		{
			// The force components map to the translational degrees of freedom DX, DY and DZ.
			get => Get(GlobalDOF.DX);
			set => Set(GlobalDOF.DX, value);
		}

		/// <inheritdoc cref="ConnectionLoad.Fyu"/>
		[Description("Force on the base plate in the Y direction")]
		[Units(ETUnit.FORCE_UNIT)]
		public double Fy
		{
			get => Get(GlobalDOF.DY);
			set => Set(GlobalDOF.DY, value);
		}

		/// <inheritdoc cref="ConnectionLoad.Fzu"/>
		[Description("Force on the base plate in the Z direction")]
		[Units(ETUnit.FORCE_UNIT)]
		public double Fz
		{
			get => Get(GlobalDOF.DZ);
			set => Set(GlobalDOF.DZ, value);
		}

		/// <inheritdoc cref="ConnectionLoad.Mxu"/>
		[Description("Moment on the base plate in the Mx direction")]
		[Units(ETUnit.MOMENT_UNIT)]
		public double Mx
		{
			// The moments map to the rotational degrees of freedom RX and RY; no property is
			// exposed for RZ.
			get => Get(GlobalDOF.RX);
			set => Set(GlobalDOF.RX, value);
		}

		/// <inheritdoc cref="ConnectionLoad.Myu"/>
		[Description("Moment on the base plate in the My direction")]
		[Units(ETUnit.MOMENT_UNIT)]
		public double My
		{
			get => Get(GlobalDOF.RY);
			set => Set(GlobalDOF.RY, value);
		}
	}
}
