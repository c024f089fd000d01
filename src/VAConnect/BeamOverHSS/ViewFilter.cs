/*
 * Holds six show/hide flags for parts of the graphic view in one shared instance, and serializes
 * them to a binary stream. Each property setter stores a new value and calls BroadcastChange only
 * when the value actually differs. Write and Read must handle the base data and the six booleans
 * in exactly the same order, and both bracket them with the same version key.
 */
using System.IO;
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VAConnect.BeamOverHSS
{
	class ViewFilter : BaseViewFilter, IViewFilter
	{
		bool mDrawBeam;
		bool mDrawColumn;
		bool mDrawCapPlate;
		bool mDrawBolts;
		bool mDrawWelds;
		bool mDrawEndView;

		/// <summary>
		/// Sets all six part flags to shown and the inherited axes flag to hidden. Both the
		/// constructor and Reset use this, so their defaults cannot drift apart.
		/// </summary>
		void Initialize ()
		{
			mDrawBeam = true;
			mDrawColumn = true;
			mDrawCapPlate = true;
			mDrawBolts = true;
			mDrawWelds = true;
			mDrawEndView = true;
			mDrawAxes = false;
		}

		/// <summary>
		/// No access modifier makes this constructor private, so the static Filter below is the
		/// only instance.
		/// </summary>
		ViewFilter ()
		{
			Initialize ();
		}

		#region Batch Hook

		static readonly ViewFilter mFilter = new ViewFilter ();

		[Browsable ( false )]
		public static ViewFilter Filter { get { return mFilter; } }

		#endregion

		/// <summary>
		/// Initialize runs after base.Reset, so these defaults, including mDrawAxes being false,
		/// override whatever the base sets.
		/// </summary>
		public override void Reset ()
		{
			base.Reset ();
			Initialize ();
		}

		[Category ( "Filter" )]
		[DisplayName ( "Draw Beam?" )]
		[BooleanText ( "Shown", "Hidden" )]
		[Description ( "Show or hide the beam in the graphic view." )]
		public bool DrawBeam
		{
			get { return mDrawBeam; }
			set
			{
				// Assigning the current value is a no-op and raises no BroadcastChange.
				if ( DrawBeam != value )
				{
					mDrawBeam = value;
					BroadcastChange ();
				}
			}
		}

		[Category ( "Filter" )]
		[DisplayName ( "Draw Column?" )]
		[BooleanText ( "Shown", "Hidden" )]
		[Description ( "Show or hide the column in the graphic view." )]
		public bool DrawColumn
		{
			get { return mDrawColumn; }
			set
			{
				if ( DrawColumn != value )
				{
					mDrawColumn = value;
					BroadcastChange ();
				}
			}
		}

		[Category ( "Filter" )]
		[DisplayName ( "Draw Cap Plate?" )]
		[BooleanText ( "Shown", "Hidden" )]
		[Description ( "Show or hide the cap plate in the graphic view." )]
		public bool DrawCapPlate
		{
			get { return mDrawCapPlate; }
			set
			{
				if ( DrawCapPlate != value )
				{
					mDrawCapPlate = value;
					BroadcastChange ();
				}
			}
		}

		[Category ( "Filter" )]
		[DisplayName ( "Draw Bolts?" )]
		[BooleanText ( "Shown", "Hidden" )]
		[Description ( "Show or hide the bolt in the graphic view." )]
		public bool DrawBolts
		{
			get { return mDrawBolts; }
			set
			{
				if ( DrawBolts != value )
				{
					mDrawBolts = value;
					BroadcastChange ();
				}
			}
		}

		[Category ( "Filter" )]
		[DisplayName ( "Draw Welds?" )]
		[BooleanText ( "Shown", "Hidden" )]
		[Description ( "Show or hide the welds view in the graphic view." )]
		public bool DrawWelds
		{
			get { return mDrawWelds; }
			set
			{
				if ( DrawWelds != value )
				{
					mDrawWelds = value;
					BroadcastChange ();
				}
			}
		}

		[Category ( "Filter" )]
		[DisplayName ( "Draw End View?" )]
		[BooleanText ( "Shown", "Hidden" )]
		[Description ( "Show or hide the end view in the graphic view." )]
		public bool DrawEndView
		{
			get { return mDrawEndView; }
			set
			{
				if ( DrawEndView != value )
				{
					mDrawEndView = value;
					BroadcastChange ();
				}
			}
		}

		#region STREAM IO

		// Write Key
		// 20220819: Initial version.

		public override void Write ( BinaryWriter stream )
		{
			// The key is written before and after the data so that Read can detect a misaligned
			// stream at both ends.
			stream.Write ( 20220819 );

			base.Write ( stream );

			// Changing this order requires a matching change in Read and a new version key.
			stream.Write ( DrawBeam );
			stream.Write ( DrawColumn );
			stream.Write ( DrawCapPlate );
			stream.Write ( DrawBolts );
			stream.Write ( DrawWelds );
			stream.Write ( DrawEndView );

			stream.Write ( 20220819 );
		}
		public override void Read ( BinaryReader stream )
		{
			// The value v returned for the leading key is kept and passed to DoubleCheckVersion
			// after the fields.
			var v = ReadFile.CheckVersion ( stream, "ViewFilter", 20220819 );

			base.Read ( stream );

			// Assigning the fields directly skips the setters, so loading raises no
			// BroadcastChange.
			mDrawBeam = stream.ReadBoolean ();
			mDrawColumn = stream.ReadBoolean ();
			mDrawCapPlate = stream.ReadBoolean ();
			mDrawBolts = stream.ReadBoolean ();
			mDrawWelds = stream.ReadBoolean ();
			mDrawEndView = stream.ReadBoolean ();

			ReadFile.DoubleCheckVersion ( stream, v );
		}

		#endregion
	}
}
