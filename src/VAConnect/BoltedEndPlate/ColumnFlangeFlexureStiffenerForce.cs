/*
 * Column-side limit states for a bolted end plate connection: column flange flexure, web yielding,
 * web buckling and web crippling, plus the stiffener design force that combines them. Each check
 * takes a SpecCapacity from its caller and, in SetCapacity, sets the code reference, demand,
 * resistance factor and nominal capacity, then adds its detail lines. ColumnStiffenerDesignForce
 * takes four of these checks, keeps those that apply, picks the weakest by Strength, and reports
 * how far the flange force mFfu exceeds it. The three web checks all follow one pattern: when they
 * fail and continuity plates are present, the excess is recorded as stiffener demand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Results;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect.BoltedEndPlate {
	[DisplayName( "Column Flange Flexure (Unstiffened Flange)" )]
	public class ColumnFlangeFlexureStiffenerForce : BEPBaseLS {
		/// <summary>
		/// Column flange moment capacity; SetCapacity turns it into an equivalent flange force.
		/// </summary>
		private readonly SpecCapacity mMcf;

		public ColumnFlangeFlexureStiffenerForce( UltimateLoad l, Model m, SpecCapacity cfMoment )
			: base( l, m ) {
			// Must be assigned before SetCapacity runs, because SetCapacity reads it.
			mMcf = cfMoment;
			SetCapacity();
		}

		private void SetCapacity() {
			CodeText = mMcf.Reference;
			// Demand stays zero, so this check contributes only a strength, not a demand of its
			// own.
			Demand = 0;
			Phi = 0.90;
			// Dividing the moment by the lever arm d - tf gives a force; for example, a capacity
			// of 3000 with d = 24 and tf = 1 gives 3000 / 23 ≈ 130.4.
			NominalCapacity = mMcf.Capacity / ( mModel.Beam.Depth - mModel.Beam.FlangeThickness );

			mDetails.Add( new PhysicalDetail( "ϕ", ETUnit.UNITLESS_UNIT, Phi ) );
			// The moment capacity's own details follow the ϕ line, so the report lists the factor
			// first.
			mDetails.AddRange( mMcf.Details );
		}

		protected override string mLocalReportPath => null;

		protected override string Image => null;
	}

	[Summary( "LoadKey", "TotalDemand", "UnstiffenedColumnStrength", "UnstiffenedColumnLimit", "Demand" )]
	[DisplayName("Column Stiffener Design Force")]
	public class ColumnStiffenerDesignForce : BEPBaseLS {
		/// <summary>
		/// Assigned only when Applies is true; the report reads it only inside the Applies branch.
		/// </summary>
		private readonly IReadOnlyList<BEPBaseLS> mColumnLimits;
		public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

		protected override string Image => String.Empty;

		protected override string mLocalReportPath => "IXRARIX.VAConnect.Design.Steel.LimitStates.BoltedEndPlate.Reports.BEPDetailing.rdlc";

		public ColumnStiffenerDesignForce(UltimateLoad l, Model m, BEPBaseLS cfFlexure, BEPBaseLS cwYield, BEPBaseLS cwBuckle, BEPBaseLS cwCripple) : base(l, m) {
			// When continuity plates are absent, the check does not apply, and Demand,
			// UnstiffenedColumnStrength and UnstiffenedColumnLimit keep their defaults.
			Applies = mModel.ColumnDesignData.HasContinuityPlates;
			if (Applies) {
				CodeText = "DG 4 Section 3.2.19";

				// Only applicable checks take part, so a check that does not apply cannot set the
				// controlling strength.
				mColumnLimits = new[] {cfFlexure, cwYield, cwBuckle, cwCripple}.Enumerate().Where( ls => ls.Applies ).Execute();
				// The controlling limit is the one with the lowest Strength; its value and title
				// are stored for the summary and report.
				BEPBaseLS controlling = mColumnLimits.MinBy( ls => ls.Strength );
				UnstiffenedColumnStrength = controlling.Strength;
				UnstiffenedColumnLimit = controlling.Title;

				// Stiffener demand is the flange force left over after the unstiffened column's
				// share, floored at zero; for example, mFfu = 150 with strength 120 gives 30,
				// while strength 180 gives 0.
				Demand = Math.Max( mFfu - UnstiffenedColumnStrength, 0 );
			}
		}

		[Format( ETUnitFormat.NICE_UNIT, -1 )]
		[Units( ETUnit.FORCE_UNIT )]
		[DisplayName( "Stiffener Demand" )]
		public override double Demand { get; protected set; }

		/// <summary>
		/// This check reports a force, not a ratio, so it shows a fixed unity of 0 and the label
		/// "Info".
		/// </summary>
		public override double UnityValue => 0;

		public override string UnityDisplay => "Info";

		[DisplayName( "Total Demand" )]
		[Units( ETUnit.FORCE_UNIT )]
		[Format( ETUnitFormat.NICE_UNIT, -1 )]
		public double TotalDemand => mFfu;

		[Units( ETUnit.FORCE_UNIT )]
		[DisplayName( "Unstiffened Column Strength" )]
		[Format( ETUnitFormat.NICE_UNIT, -1 )]
		public double UnstiffenedColumnStrength { get; }

		[DisplayName( "Unstiffened Column Limit" )]
		public string UnstiffenedColumnLimit { get; }

		/// <summary>
		/// Builds a single-column table with one text row per line, then registers it as the report
		/// data source under the given name.
		/// </summary>
		protected override void InsertReportTable( LocalReport report, string dataSourceName ) {
			DataTable tbl = new DataTable();
			tbl.Columns.Add( "Messages", typeof( string ) );

			if (Applies) {
				InsertRow( $"Load Key: {LoadKey}; Load Combination: {LoadCombination}; Load Set: {LoadSet}" );
				InsertRow( "" );
				// These rows restate Ffu = Mu / (d - tf) with the model's beam depth and flange
				// thickness.
				InsertRow( "Demand = Ffu = Mu / (d - tf)" );
				InsertRow( "= " + FmtMoment( Mu ) + " / (" + FmtLength( mModel.Beam.Depth ) + " - " + FmtLength( mModel.Beam.FlangeThickness ) + ")" );
				InsertRow( "= " + Fmt( mFfu ) );
				InsertRow( "" );
				InsertRow( "Unstiffened Column Capacity" );
				// Lists every applicable column limit so the reader can see why one of them
				// controls.
				foreach (BEPBaseLS ls in mColumnLimits) {
					InsertRow( ls.Title + ": " + Fmt( ls.Strength ) );
				}

				InsertRow( "Capacity limited by " + UnstiffenedColumnLimit + " at " + Fmt( UnstiffenedColumnStrength ) );
				InsertRow( "" );

				// Because Demand is floored at zero, it is positive only when mFfu exceeds the
				// weakest unstiffened strength.
				if (Demand > 0) {
					InsertRow( "Stiffener Demand = " + Fmt( mFfu ) + " - " + Fmt( UnstiffenedColumnStrength ) + " = " + Fmt( Demand ) + " (" + CodeText + ")" );
				}
				else {
					InsertRow( Fmt( UnstiffenedColumnStrength ) + " > " + Fmt( mFfu ) );
					InsertRow( "Column strength is adequate for demand. Stiffeners are not required per " + CodeText );
				}
			}
			else {
				InsertRow( "Stiffeners are not present" );
			}

			// Added after all rows are inserted, so the report receives the complete table.
			report.DataSources.Add( new ReportDataSource( dataSourceName, tbl ) );

			// Local helper that appends one message row to the tbl captured above.
			void InsertRow( string s ) {
				tbl.Rows.Add( s );
			}
		}

		/// <summary>
		/// Against another stiffener force, the larger TotalDemand controls; a null other ranks
		/// below this one, and any other limit-state type ranks above it.
		/// </summary>
		public override int CompareControlling( BaseLS other ) {
			if (ReferenceEquals( this, other )) return 0;
			if (other == null) return 1;
			if (other is ColumnStiffenerDesignForce ls) return TotalDemand.CompareTo( ls.TotalDemand );
			return -1;
		}

		/// <summary>
		/// Shared formatting helpers that use the nice-unit format with units shown; they are also
		/// used by the report rows above.
		/// </summary>
		internal static string Fmt( double f ) {
			return Unit.show( ETUnit.FORCE_UNIT, f, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT );
		}

		internal static string FmtMoment( double m ) {
			return Unit.show( ETUnit.MOMENT_UNIT, m, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT );
		}

		internal static string FmtLength( double l ) {
			return Unit.show( ETUnit.LENGTH_SMALL_UNIT, l, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT );
		}
	}

	[Summary( "LoadKey", "Demand", "Strength", "UnityValue" )]
	[DisplayName( "Column Web Buckling" )]
	public class ColumnWebBuckling : BEPBaseLS {
		/// <summary>
		/// Nominal web buckling capacity from the caller; its Capacity and Reference feed
		/// SetCapacity.
		/// </summary>
		private readonly SpecCapacity mRn;
		public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

		protected override string Image => @"pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/ColumnWebBuckling.png";

		public ColumnWebBuckling( UltimateLoad l, Model m, SpecCapacity rn )
			: base( l, m ) {
			mRn = rn;
			// SetDemandCapacityStrings runs only after SetCapacity has filled in Demand, Phi and
			// NominalCapacity.
			SetCapacity();
			SetDemandCapacityStrings();
		}

		/// <summary>
		/// When the check fails but continuity plates exist, unity is reported as exactly 1 and the
		/// excess is listed as stiffener demand; otherwise the base ratio is used.
		/// </summary>
		[Format( ETUnitFormat.FIXED_UNIT, 3 )]
		[DisplayName( "Unity" )]
		[Units( ETUnit.UNITLESS_UNIT )]
		public override double UnityValue => Demand > Strength && mModel.ColumnDesignData.HasContinuityPlates ? 1 : base.UnityValue;

		private void SetCapacity() {
			CodeText = mRn.Reference;
			// The demand is the full beam flange force, which the same mFfu also gives to the
			// yield and crippling checks.
			Demand = mFfu;
			Phi = 0.90;
			NominalCapacity = mRn.Capacity;

			mDetails.Add( Detail( "Ffu", ETUnit.FORCE_UNIT, mFfu ) );
			mDetails.Add( Detail( "d", ETUnit.LENGTH_SMALL_UNIT, mModel.Beam.Depth ) );
			mDetails.Add( Detail( "tf", ETUnit.LENGTH_SMALL_UNIT, mModel.Beam.FlangeThickness ) );
			mDetails.AddRange( mRn.Details );

			// With plates present, the excess becomes a "Stiffener Demand" detail, for example 150
			// - 120 = 30; without plates, a message says stiffeners are needed.
			if (mModel.ColumnDesignData.HasContinuityPlates) mDetails.Add( Detail( "Column stiffeners are provided." ) );
			if (Demand > Strength) mDetails.Add( mModel.ColumnDesignData.HasContinuityPlates ? Detail( "Stiffener Demand", ETUnit.FORCE_UNIT, Demand - Strength ) : Detail( "The " + Title + " limit requires stiffeners to satisfy the demand." ) );
		}

		[Format( ETUnitFormat.NICE_UNIT, -1 )]
		[Units( ETUnit.FORCE_UNIT )]
		[DisplayName( "ϕRn" )]
		public override double Strength => base.Strength;

		[Units( ETUnit.FORCE_UNIT )]
		[Format( ETUnitFormat.NICE_UNIT, -1 )]
		[DisplayName( "Ffu" )]
		public override double Demand { get; protected set; }

		/// <summary>
		/// Two buckling checks are ranked first by unity and then by demand as a tie-breaker.
		/// </summary>
		public override int CompareControlling( BaseLS other ) {
			if (ReferenceEquals( this, other )) return 0;
			if (other == null) return 1;

			if (other is ColumnWebBuckling ls) {
				if (!DoubleUtility.Equals( UnityValue, ls.UnityValue )) return UnityValue.CompareTo( ls.UnityValue );
				return Demand.CompareTo( ls.Demand );
			}

			// A failing check that stiffeners cover ranks below any other type, so it does not
			// become the controlling limit.
			if (Demand > Strength && mModel.ColumnDesignData.HasContinuityPlates) return -1;

			return base.CompareControlling( other );
		}
	}
    [Summary( "LoadKey", "Demand", "Strength", "UnityValue" )]
	[DisplayName( "Column Web Crippling" )]
	public class ColumnWebCrippling : BEPBaseLS {
		/// <summary>
		/// Nominal web crippling capacity; its Reference also selects the image.
		/// </summary>
		private readonly SpecCapacity mRn;
		public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

		protected override string Image {
			get {
				// The image is chosen by the equation number found in the reference text; a
				// reference that contains none of the three numbers throws an exception.
				if (mRn.Reference.Contains( "3.29" )) return @"pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/ColumnWebCripplingA.png";
				if (mRn.Reference.Contains( "3.30" )) return @"pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/ColumnWebCripplingB.png";
				if (mRn.Reference.Contains( "3.31" )) return @"pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/ColumnWebCripplingC.png";
				throw new IXRARIXException( "Web crippling capacity should include a reference to the code equation." );
			}
		}

		public ColumnWebCrippling( UltimateLoad l, Model m, SpecCapacity rn )
			: base( l, m ) {
			mRn = rn;
			SetCapacity();
			SetDemandCapacityStrings();
		}

		[DisplayName( "Unity" )]
		[Format( ETUnitFormat.FIXED_UNIT, 3 )]
		[Units( ETUnit.UNITLESS_UNIT )]
		public override double UnityValue => Demand > Strength && mModel.ColumnDesignData.HasContinuityPlates ? 1 : base.UnityValue;

		private void SetCapacity() {
			CodeText = mRn.Reference;
			Demand = mFfu;
			// Crippling uses ϕ = 0.75, lower than the 0.90 used for buckling and flange flexure.
			Phi = 0.75;
			NominalCapacity = mRn.Capacity;

			mDetails.Add( Detail( "Ffu", ETUnit.FORCE_UNIT, mFfu ) );
			mDetails.Add( Detail( "d", ETUnit.LENGTH_SMALL_UNIT, mModel.Beam.Depth ) );
			mDetails.Add( Detail( "tf", ETUnit.LENGTH_SMALL_UNIT, mModel.Beam.FlangeThickness ) );
			mDetails.AddRange( mRn.Details );

			if (mModel.ColumnDesignData.HasContinuityPlates) mDetails.Add( Detail( "Column stiffeners are provided." ) );
			// With plates, the detail records Demand - Strength; without plates, it states that
			// this limit requires stiffeners.
			if (Demand > Strength) mDetails.Add( mModel.ColumnDesignData.HasContinuityPlates ? Detail( "Stiffener Demand", ETUnit.FORCE_UNIT, Demand - Strength ) : Detail( "The " + Title + " limit requires stiffeners to satisfy the demand." ) );
		}

		[DisplayName( "ϕRn" )]
		[Units( ETUnit.FORCE_UNIT )]
		[Format( ETUnitFormat.NICE_UNIT, -1 )]
		public override double Strength => base.Strength;

		[Format( ETUnitFormat.NICE_UNIT, -1 )]
		[DisplayName( "Ffu" )]
		[Units( ETUnit.FORCE_UNIT )]
		public override double Demand { get; protected set; }

		/// <summary>
		/// The same ranking as web buckling: unity first, then demand; a failing check with plates
		/// present is pushed below other types.
		/// </summary>
		public override int CompareControlling( BaseLS other ) {
			if (ReferenceEquals( this, other )) return 0;
			if (other == null) return 1;

			if (other is ColumnWebCrippling ls) {
				if (!DoubleUtility.Equals( UnityValue, ls.UnityValue )) return UnityValue.CompareTo( ls.UnityValue );
				return Demand.CompareTo( ls.Demand );
			}

			if (Demand > Strength && mModel.ColumnDesignData.HasContinuityPlates) return -1;

			return base.CompareControlling( other );
		}
	}
    [DisplayName( "Column Web Yield" )]
	[Summary( "LoadKey", "Demand", "Strength", "UnityValue" )]
	public class ColumnWebYield : BEPBaseLS {
		/// <summary>
		/// Nominal web yield capacity; with ϕ = 1, the strength uses the full nominal value.
		/// </summary>
		private readonly SpecCapacity mRn;
		public const ETUnit LSUnit = ETUnit.FORCE_UNIT;

		protected override string Image => @"pack://application:,,,/VAConnect;component/Design/Steel/LimitStates/BoltedEndPlate/Resources/ColumnWebYield.png";

		public ColumnWebYield( UltimateLoad l, Model m, SpecCapacity rn )
			: base( l, m ) {
			mRn = rn;
			SetCapacity();
			SetDemandCapacityStrings();
		}

		[Units( ETUnit.UNITLESS_UNIT )]
		[DisplayName( "Unity" )]
		[Format( ETUnitFormat.FIXED_UNIT, 3 )]
		public override double UnityValue => Demand > Strength && mModel.ColumnDesignData.HasContinuityPlates ? 1 : base.UnityValue;

		private void SetCapacity() {
			CodeText = mRn.Reference;
			Demand = mFfu;
			Phi = 1;
			NominalCapacity = mRn.Capacity;

			mDetails.Add( Detail( "Ffu", ETUnit.FORCE_UNIT, mFfu ) );
			mDetails.Add( Detail( "d", ETUnit.LENGTH_SMALL_UNIT, mModel.Beam.Depth ) );
			mDetails.Add( Detail( "tf", ETUnit.LENGTH_SMALL_UNIT, mModel.Beam.FlangeThickness ) );
			mDetails.AddRange( mRn.Details );

			if (mModel.ColumnDesignData.HasContinuityPlates) mDetails.Add( Detail( "Column stiffeners are provided." ) );
			// Adds the stiffener-demand amount or the stiffeners-required message, depending on
			// whether continuity plates are present.
			if (Demand > Strength) mDetails.Add( mModel.ColumnDesignData.HasContinuityPlates ? Detail( "Stiffener Demand", ETUnit.FORCE_UNIT, Demand - Strength ) : Detail( "The " + Title + " limit requires stiffeners to satisfy the demand." ) );
		}
		[Format( ETUnitFormat.NICE_UNIT, -1 )]
		[DisplayName( "ϕRn" )]
		[Units( ETUnit.FORCE_UNIT )]
		public override double Strength => base.Strength;

		[Format( ETUnitFormat.NICE_UNIT, -1 )]
		[Units( ETUnit.FORCE_UNIT )]
		[DisplayName( "Ffu" )]
		public override double Demand { get; protected set; }

		/// <summary>
		/// Ranks yield checks by unity, then by demand; failing checks covered by stiffeners rank
		/// below other types.
		/// </summary>
		public override int CompareControlling( BaseLS other ) {
			if (ReferenceEquals( this, other )) return 0;
			if (other == null) return 1;

			if (other is ColumnWebYield ls) {
				if (!DoubleUtility.Equals( UnityValue, ls.UnityValue )) return UnityValue.CompareTo( ls.UnityValue );
				return Demand.CompareTo( ls.Demand );
			}

			if (Demand > Strength && mModel.ColumnDesignData.HasContinuityPlates) return -1;

			return base.CompareControlling( other );
		}
	}
}
