/*
 * Checks block shear of a bolted steel plate under separate horizontal and vertical demands, and
 * chooses which result to report. The constructor takes the plate's corner points and bolt
 * locations to get the edge distances and bolt spans. From the support flags and the sign of each
 * load, it decides which of the u, l and ll tear-out candidates can form in each direction. It
 * then calls CloseLoadedBolt once for X and once for Y; that helper builds a BoltBSLS for each
 * allowed candidate and keeps the weakest. The two results set the unity values, the demand and
 * the report path, and most properties read straight from them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// The Summary attribute lists the property names shown in summary output, so renaming any of
    /// those properties needs a matching edit here.
    /// </summary>
    [DisplayName("Block Shear")][Summary("LoadKey", "PlateCount", "CountTotal", "BoltSize", "SpacingX", "SpacingY", "Fu", "Fy", "Rux", "Ruy", "DisplayPhiRnx", "DisplayPhiRny", "UnityValue")]
    public class PlateBSLS : BaseLS
    {
        #region Constructor vars

        private readonly SteelPlate mPlate;
        private readonly BoltGroup mBolts;

        /// <summary>
        /// The load's sign picks a direction, and the direction picks which edge distance lengthens
        /// the shear plane and which support blocks tear-out.
        /// </summary>
        private enum LoadDirection{Up, Down, Left, Right}
        private readonly LoadDirection mDirectionX;
        private readonly LoadDirection mDirectionY;
        
        /// <summary>
        /// These hold the weakest candidate chosen for each direction. They are set once in the
        /// constructor, and the area, force and capacity properties below read them.
        /// </summary>
        private BlockShearLS mBlockShearX;
        private BlockShearLS mBlockShearY;

        private readonly bool mConecntricDemandX;
		private readonly bool mConecntricDemandY;
		
        /// <summary>
        /// Each support flag marks one side, or one centre line, of the plate as held. A support on
        /// the loaded side, or on the centre line across the load, turns that direction's check
        /// off.
        /// </summary>
        private readonly bool mTopSupport;
        private readonly bool mBottomSupport;
        private readonly bool mLeftSupport;
        private readonly bool mRightSupport;
        private readonly bool mCenterSupportHorizontal;
        private readonly bool mCenterSupportVertical;
        /// <summary>
        /// mBSX and mBSY record whether block shear is checked at all in X and Y. When either is
        /// false, its unity is forced to 0 and its displayed ϕRn reads "N/A".
        /// </summary>
        private readonly bool mBSX;
        private readonly bool mBSY;

        #endregion
        
        /// <summary>
        /// This names the embedded report layout. The constructor sets it in every branch of the
        /// demand logic.
        /// </summary>
        protected override string mLocalReportPath { get; }

        /// <summary>
        /// This overload takes a single plate and passes a plate count of 1 to the full
        /// constructor.
        /// </summary>
        public PlateBSLS(SteelPlate _plate, BoltGroup _bolts, 
                         double _demandX, double _demandY, 
                         bool concentricDemandX, bool concentricDemandY, 
                         bool supportAtTop, bool supportAtBottom, bool supportAtLeft, bool supportAtRight, bool supportAtCenterHorizontal, bool supportAtCenterVertical, 
                         string element, string loadset, string loadcombo, int loadkey) 
        : this(_plate, 1, _bolts, _demandX, _demandY, concentricDemandX, concentricDemandY, supportAtTop, supportAtBottom, supportAtLeft, supportAtRight, supportAtCenterHorizontal, supportAtCenterVertical, element, loadset, loadcombo, loadkey)
        { }

        public PlateBSLS(SteelPlate _plate, int plateCount, BoltGroup _bolts, 
                         double _demandX, double _demandY, 
                         bool concentricDemandX, bool concentricDemandY, 
                         bool supportAtTop, bool supportAtBottom, bool supportAtLeft, bool supportAtRight, bool supportAtCenterHorizontal, bool supportAtCenterVertical, 
                         string element, string loadset, string loadcombo, int loadkey) : base(loadset, loadcombo, loadkey)
        {
            Element = element;
			
            mPlate = _plate;
            mBolts = _bolts;

            mConecntricDemandX = concentricDemandX;
            mConecntricDemandY = concentricDemandY;

            mTopSupport = supportAtTop;
            mBottomSupport = supportAtBottom;
            mRightSupport = supportAtRight;
            mLeftSupport = supportAtLeft;
            mCenterSupportHorizontal = supportAtCenterHorizontal;
            mCenterSupportVertical = supportAtCenterVertical;

            PlateCount = plateCount;
            // Demands are stored as magnitudes; their signs are kept only in mDirectionX and
            // mDirectionY. For example, a demand of -5 gives Rux = 5 with the direction Left.
            Rux = System.Math.Abs(_demandX);
            Ruy = System.Math.Abs(_demandY);
            SpacingX = mBolts.SpacingX;
            SpacingY = mBolts.SpacingY;
            CountX = mBolts.CountX;
            CountY = mBolts.CountY;
            CountTotal = CountX * CountY;
            // The hole diameter comes from the typical bolt size. Every candidate below uses it to
            // reduce net areas.
            HoleSize = Spec.CalcStandardHoleDiameter(mBolts.Typical.Size, true);

			// If no side or centre line is supported, this only raises a debug assertion, and the
			// constructor carries on.
			Debugging.AssertCondition(mRightSupport || mLeftSupport || mTopSupport || mBottomSupport || mCenterSupportHorizontal || mCenterSupportVertical, 
                                            "should be supported somewhere?");

            // A zero demand falls into Right for X and Down for Y, because X tests < 0 and Y tests
            // > 0.
            mDirectionX = (_demandX < 0) ? LoadDirection.Left : LoadDirection.Right;
            mDirectionY = (_demandY > 0) ? LoadDirection.Up : LoadDirection.Down;

            // In each of these arrays, index 0 is for load in X and index 1 for load in Y. The u
            // candidate for X needs more than one bolt row in Y and no horizontal centre support.
            bool[] uBlockShear = new bool[]{ CountY > 1 && !supportAtCenterHorizontal, CountX > 1 && !supportAtCenterVertical };
            // The l candidate is ruled out by a centre support across the load, or by supports on
            // both sides it would tear toward.
            bool[] lBlockShear = new bool[]{ !supportAtCenterHorizontal && !(supportAtTop && supportAtBottom), !supportAtCenterVertical && !(supportAtLeft && supportAtRight) };
            // The ll candidate needs both edges across the load to be unsupported.
            bool[] llBlockShear = new bool[]{ !supportAtTop && !supportAtBottom, !supportAtLeft && !supportAtRight };

			// X is checked only if the side the load pulls toward is free, there is no vertical
			// centre support, and at least one candidate applies. For example, a load to the Right
			// with supportAtRight set gives mBSX = false.
			mBSX = !((mDirectionX == LoadDirection.Left && supportAtLeft || mDirectionX == LoadDirection.Right && supportAtRight) || supportAtCenterVertical)
                        && (uBlockShear[0] || lBlockShear[0] || llBlockShear[0]);

			mBSY = !((mDirectionY == LoadDirection.Up && supportAtTop || mDirectionY == LoadDirection.Down && supportAtBottom) || supportAtCenterHorizontal)
                        && (uBlockShear[1] || lBlockShear[1] || llBlockShear[1]);

            #region Geometry
            // This is the plate's bounding box, built from its corner points. Only X and Y are
            // used.
            var pmin = new Point3D(mPlate.Boundary.CornerPoints.Min(s => s.X), 
                                   mPlate.Boundary.CornerPoints.Min(s => s.Y));
            var pmax = new Point3D(mPlate.Boundary.CornerPoints.Max(s => s.X), 
                                   mPlate.Boundary.CornerPoints.Max(s => s.Y));

            // This is the bounding box of the bolt locations. An empty bolt group makes Min and
            // Max throw.
            var bmin = new Point3D(mBolts.Bolts.Min(b => b.Location.X), 
                                   mBolts.Bolts.Min(b => b.Location.Y));
            var bmax = new Point3D(mBolts.Bolts.Max(b => b.Location.X), 
                                   mBolts.Bolts.Max(b => b.Location.Y));

            // Despite the name, this is the span between the outermost bolts, not a centre
            // coordinate.
            var centerX = bmax.X - bmin.X;
            var centerY = bmax.Y - bmin.Y;

            // These are clear distances from the outer bolts to each plate edge. For example, with
            // bolts at x = 1, 4 and 7 on a plate from 0 to 10, centerX = 6, dleft = 1 and dright =
            // 3.
            var dleft = bmin.X - pmin.X;
            var dright = pmax.X - bmax.X;
            var dtop = pmax.Y - bmax.Y;
            var dbottom = bmin.Y - pmin.Y;

            // The shear plane runs from the far bolt to the edge in the load direction. With the
            // numbers above and a load to the Right, shearLength[0] = 6 + 3 = 9.
            var shearLength = new double[]{ centerX + (mDirectionX == LoadDirection.Right ? dright : dleft), 
                                            centerY + (mDirectionY == LoadDirection.Up ? dtop : dbottom) };
            // For the u candidate, the tension plane only spans the bolts across the load: centerY
            // for X and centerX for Y.
            var uTensionLength = new double[]{ centerY, 
                                               centerX };
            // The l candidate adds the shorter edge distance across the load. In the example,
            // lTensionLength[1] = 6 + min(3, 1) = 7.
            var lTensionLength = new double[]{ centerY + System.Math.Min(dtop, dbottom),
                                               centerX + System.Math.Min(dright, dleft) }; 
            // The ll candidate takes the full plate length across the load less one bolt spacing.
            var llTensionLength = new double[]{ mPlate.LengthY - SpacingY, 
                                                mPlate.LengthX - SpacingX };
            
            #endregion

			// For load in X, the bolt count along shear is CountX and the count along tension is
			// CountY; for Y the two swap.
			int[] boltsAlongShear = new int[]{ CountX, CountY };
            int[] boltsAlongTension = new int[]{ CountY, CountX };
            // Stress is treated as uniform when the demand is flagged concentric, or when there is
            // only one bolt line across the load.
            bool[] uniformStress = new bool[]{ concentricDemandX || CountY == 1, concentricDemandY || CountX == 1 };

            // The X result is computed even when mBSX is false, so the area and capacity
            // properties always have a value to show.
            mBlockShearX = CloseLoadedBolt(true, Rux, uBlockShear, lBlockShear, llBlockShear, shearLength, uTensionLength, lTensionLength, llTensionLength, boltsAlongShear, boltsAlongTension, uniformStress);
            PhiRnx = mBlockShearX.PhiTimesCapacity;
            UnityX = mBSX ? mBlockShearX.UnityValue : 0;
            
            mBlockShearY = CloseLoadedBolt(false, Ruy, uBlockShear, lBlockShear, llBlockShear, shearLength, uTensionLength, lTensionLength, llTensionLength, boltsAlongShear, boltsAlongTension, uniformStress);    
            PhiRny = mBlockShearY.PhiTimesCapacity; 
            UnityY = mBSY ? mBlockShearY.UnityValue : 0;

            // When both directions are checked and both carry load, the interaction term is also
            // considered.
            if (mBSX && mBSY && Rux.NotZero() && Ruy.NotZero()) // Both Exist
            {
                HasRealDemand = false;
                // The squares of the two unities are summed, and the largest of the three values
                // governs. For example, 0.6 and 0.7 give 0.36 + 0.49 = 0.85, so UnityValue = 0.85.
                UnityInteraction = System.Math.Pow(UnityX, 2) + System.Math.Pow(UnityY, 2); 
                UnityValue = System.Math.Max(UnityX, System.Math.Max(UnityY, UnityInteraction));
                mLocalReportPath = "IXRARIX.VAConnect.Design.Steel.LimitStates.BlockShear.PlateXYBSLS.rdlc";
            }
            else if ((!mBSX || Rux.IsZero()) && (!mBSY || Ruy.IsZero()))  // Neither Exist
            {
                HasRealDemand = false;
                UnityValue = 0;
                mLocalReportPath = "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
                // With no checked and loaded direction, the limit state is marked as not applying
                // and reports through the does-not-apply layout.
                Applies = false;
            }
            else //  One or the other Exists
            {
                // Reaching this branch means exactly one direction is checked and loaded. If Y is
                // out, X is the one reported.
                if (!mBSY || Ruy.IsZero())
                {
                    HasRealDemand = true;
                    Demand = Rux;
                    NominalCapacity = mBlockShearX.Capacity;
                    UnityValue = UnityX;
                    mLocalReportPath = "IXRARIX.VAConnect.Design.Steel.LimitStates.BlockShear.PlateXBSLS.rdlc";
                }
                else
                {
                    HasRealDemand = true;
                    Demand = Ruy;
                    NominalCapacity = mBlockShearY.Capacity;
                    UnityValue = UnityY;
                    mLocalReportPath = "IXRARIX.VAConnect.Design.Steel.LimitStates.BlockShear.PlateYBSLS.rdlc";
                }
            }

            // Phi and CodeText are assigned after the branching, so every case gets the same
            // values.
            Phi = 0.75;
            CodeText = "Plate Block Shear";
        }

        #region Localization

        [Units(ETUnit.FORCE_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double Rux { get; }
        [Units(ETUnit.FORCE_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double Ruy { get; }
        [Units(ETUnit.LENGTH_SMALL_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double SpacingX { get; }
        [Units(ETUnit.LENGTH_SMALL_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double SpacingY { get; }
        [DisplayName("Bolts X")] public int CountX { get; }
        [DisplayName("Bolts Y")] public int CountY { get; }
        [DisplayName("Bolts Total")] public int CountTotal { get; }
        [Units(ETUnit.LENGTH_SMALL_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double Thickness => mPlate.Thickness;
        [DisplayName("Plate Count")] public int PlateCount { get; }
        [DisplayName("Bolt Size")][Format(ETUnitFormat.NICE_UNIT)] [Units(ETUnit.LENGTH_SMALL_UNIT)] public double BoltSize => mBolts.Typical.Diameter;
        [Units(ETUnit.LENGTH_SMALL_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double HoleSize { get; }

        /// <summary>
        /// These pass the gross and net areas straight through from the governing candidate in each
        /// direction.
        /// </summary>
        [Units(ETUnit.AREA_SMALL_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double Agvx => mBlockShearX.Agv;
        [Units(ETUnit.AREA_SMALL_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double Antx => mBlockShearX.Ant;
        [Units(ETUnit.AREA_SMALL_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double Anvx => mBlockShearX.Anv;
        [Units(ETUnit.AREA_SMALL_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double Agvy => mBlockShearY.Agv;
        [Units(ETUnit.AREA_SMALL_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double Anty => mBlockShearY.Ant;
        [Units(ETUnit.AREA_SMALL_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double Anvy => mBlockShearY.Anv;

        [Units(ETUnit.UNITLESS_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double UBSY => mBlockShearY.Ubs;
        [Units(ETUnit.UNITLESS_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double UBSX => mBlockShearX.Ubs;
        [Units(ETUnit.FORCE_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double XUBSFuAnt => mBlockShearX.UbsFuAnt;
        [Units(ETUnit.FORCE_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double XFuAnv => mBlockShearX.FuAnv;
        [Units(ETUnit.FORCE_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double XFyAgv => mBlockShearX.FyAgv;
        [Units(ETUnit.FORCE_UNIT)][DisplayName("Rnx")] [Format(ETUnitFormat.NICE_UNIT)] public double CapacityX => mBlockShearX.Capacity;
        [Units(ETUnit.FORCE_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double YUBSFuAnt => mBlockShearY.UbsFuAnt;
        [Units(ETUnit.FORCE_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double YFuAnv => mBlockShearY.FuAnv;
        [Units(ETUnit.FORCE_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double YFyAgv => mBlockShearY.FyAgv;
        [Units(ETUnit.FORCE_UNIT)][DisplayName("Rny")] [Format(ETUnitFormat.NICE_UNIT)] public double CapacityY => mBlockShearY.Capacity;

        [Units(ETUnit.STRESS_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double Fu => mPlate.Fu;
        [Units(ETUnit.STRESS_UNIT)] [Format(ETUnitFormat.NICE_UNIT)] public double Fy => mPlate.Fy;

        [DisplayName("ϕRny")][Format(ETUnitFormat.NICE_UNIT)][Units(ETUnit.FORCE_UNIT)] public double PhiRny { get; }
        /// <summary>
        /// Returns the formatted ϕRny only when Y is checked, and otherwise "N/A". The numeric
        /// PhiRny is still kept.
        /// </summary>
        [Units(ETUnit.FORCE_UNIT)] [Format(ETUnitFormat.NICE_UNIT)][DisplayName("ϕRny")]
        public string DisplayPhiRny
       => mBSY ? Unit.show(ETUnit.FORCE_UNIT, PhiRny, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT) : "N/A"; 
        [Units(ETUnit.FORCE_UNIT)] [Format(ETUnitFormat.NICE_UNIT)][DisplayName("ϕRnx")] public double PhiRnx { get; }
        [Units(ETUnit.FORCE_UNIT)][DisplayName("ϕRnx")] [Format(ETUnitFormat.NICE_UNIT)]
        public string DisplayPhiRnx
        => mBSX ? Unit.show(ETUnit.FORCE_UNIT, PhiRnx, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT) : "N/A";
        
        [Format(ETUnitFormat.FIXED_UNIT, 3)] [Units(ETUnit.UNITLESS_UNIT)] [DisplayName("UnityX")] public double UnityX{get;}
        [Format(ETUnitFormat.FIXED_UNIT, 3)] [DisplayName("UnityY")] [Units(ETUnit.UNITLESS_UNIT)] public double UnityY{get;}
        [Format(ETUnitFormat.FIXED_UNIT, 3)] [DisplayName("UnityInteraction")] [Units(ETUnit.UNITLESS_UNIT)] public double UnityInteraction{get;}
        /// <summary>
        /// Set in the constructor, this is the interaction maximum, a single direction's unity, or
        /// 0.
        /// </summary>
        [DisplayName("Unity")] public override double UnityValue{get;}
        
		public string Element { get; }

        /// <summary>
        /// The title joins the fixed "Block Shear" label to the element name, for example "Block
        /// Shear - B1".
        /// </summary>
        public override string Title => BuildTitle(Element);

        public static string BuildTitle()
        {
            return $"Block Shear";
        }
        public static string BuildTitle(string element)
        {
            return $"{BuildTitle()} - {element}";
        }

        #endregion

        /// <summary>
        /// This is true only in the single-direction branch. That is the same branch that also sets
        /// Demand and NominalCapacity.
        /// </summary>
        public override bool HasRealDemand { get; }

        #region Direction-frame Computation

        /// <summary>
        /// Builds one candidate for each pattern enabled at directionIndex, using that direction's
        /// lengths and bolt counts. It returns the one with the lowest Strength.
        /// </summary>
        private BoltBSLS CloseLoadedBolt(bool loadInX, double ru,
                                         bool[] uBlockShear, bool[] lBlockShear, bool[] llBlockShear,
                                         double[] shearLength, double[] uTensionLength, double[] lTensionLength, double[] llTensionLength,
                                         int[] boltsAlongShear, int[] boltsAlongTension, bool[] uniformStress)
        {
            // Index 0 selects the X entries of each array and index 1 the Y entries, matching how
            // the constructor built them.
            int directionIndex = loadInX ? 0 : 1;

            var list = new List<BoltBSLS>();
            // This is returned when no candidate is enabled. It is built with zero demand and with
            // double and int MaxValue for the other inputs.
            var defaultValue = new BoltBSLS(Element, 0.0, double.MaxValue, double.MaxValue, 
                double.MaxValue, double.MaxValue, double.MaxValue, int.MaxValue, 0, 0, HoleSize, true, true,
                "loadset", "combo", 0);

            // The u and ll candidates pass true for the flag after uniformStress, while the l
            // candidate passes false.
            if (uBlockShear[directionIndex])
            {
                BoltBSLS block = new BoltBSLS(Element, ru, mPlate.Fy, mPlate.Fu, shearLength[directionIndex], uTensionLength[directionIndex],
                    mPlate.Thickness, PlateCount, boltsAlongShear[directionIndex], boltsAlongTension[directionIndex], HoleSize, 
                    uniformStress[directionIndex], true, "loadset", "combo", 0);
                list.Add(block);
            }

            if (lBlockShear[directionIndex])
            {
                BoltBSLS block = new BoltBSLS(Element, ru, mPlate.Fy, mPlate.Fu, shearLength[directionIndex], lTensionLength[directionIndex],
                    mPlate.Thickness, PlateCount, boltsAlongShear[directionIndex], boltsAlongTension[directionIndex], HoleSize, 
                    uniformStress[directionIndex], false, "loadset", "combo", 0);
                list.Add(block);
            }

            if (llBlockShear[directionIndex])
            {
                BoltBSLS block = new BoltBSLS(Element, ru, mPlate.Fy, mPlate.Fu, shearLength[directionIndex], llTensionLength[directionIndex],
                    mPlate.Thickness, PlateCount, boltsAlongShear[directionIndex], boltsAlongTension[directionIndex], HoleSize, 
                    uniformStress[directionIndex], true, "loadset", "combo", 0);
                list.Add(block);
            }

            // MinBy keeps the first candidate with the lowest Strength, so the weakest enabled
            // pattern governs this direction.
            return list.Any() ? list.MinBy(x => x.Strength) : defaultValue;
        }
        #endregion
    }
}
