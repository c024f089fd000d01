/*
 * Checks block shear of a welded steel plate under in-plane demands along X and Y. For each axis
 * it picks the weakest of up to three tear-out patterns, then combines the two axes into one unity
 * value. The constructor does all the work: it measures the margins between the weld rectangle's
 * bounding box and the plate's bounding box, decides from the support flags and load signs which
 * patterns can form, and passes the lengths to GetWeaklinkBlockShear. That method builds one
 * WeldBSLS per allowed pattern and keeps the one with the lowest Strength. The chosen results then
 * set UnityValue, Demand, NominalCapacity, Applies and the report layout, and the properties only
 * read these stored values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
    [DisplayName("Block Shear")]
    [Summary("LoadKey", "PlateCount", "Fu", "Fy", "Rux", "Ruy", "DisplayPhiRnx", "DisplayPhiRny", "UnityValue")]
    public class WeldedPlateBSLS : BaseLS
    {
        /// <summary>
        /// Sense of a demand component; X only ever gets Left or Right and Y only Up or Down, taken
        /// from the sign of the raw demand.
        /// </summary>
        private enum LoadDirection{
            Up,
            Down,
            Left,
            Right
        }
        private readonly SteelPlate mPlate;
        private readonly Polygon3D mWelds;
        private readonly LoadDirection mDirectionX;
        private readonly LoadDirection mDirectionY;
        /// <summary>
        /// Weakest pattern for each axis, or a placeholder built from MaxValue inputs when no
        /// pattern applies; the area and force properties read directly from these.
        /// </summary>
        private BlockShearLS mBlockShearX;
        private BlockShearLS mBlockShearY;
        private readonly bool mConecntricDemandX;
        private readonly bool mConecntricDemandY;
        private readonly bool mTopSupport;
        private readonly bool mBottomSupport;
        private readonly bool mLeftSupport;
        private readonly bool mRightSupport;
        private readonly bool mCenterSupportHorizontal;
        private readonly bool mCenterSupportVertical;
        private readonly bool mOnlyParallelHorizontalWeld;
        private readonly bool mOnlyParallelVerticalWeld;
        /// <summary>
        /// True when block shear can form along X: the load does not push toward a supported edge,
        /// there is no vertical centre support, and at least one pattern is allowed. When false,
        /// UnityX is zero and DisplayPhiRnx shows N/A.
        /// </summary>
        private readonly bool mBSX;
        private readonly bool mBSY;
        private readonly string mReportPath;
        /// <summary>
        /// Stored as magnitudes; the sign of each demand survives only in mDirectionX and
        /// mDirectionY.
        /// </summary>
        private readonly double mDemandX;
        private readonly double mDemandY;
        private readonly int mPlateCount;
        private readonly double mPhiRny;
        private readonly double mPhiRnx;
        private readonly double mUnityX;
        private readonly double mUnityY;
        /// <summary>
        /// Sum of the squared axis unities, set only when both axes carry demand.
        /// </summary>
        private readonly double mUnityInteract;
        private readonly double mUnityZ;
        private readonly string mElement;
        /// <summary>
        /// Backs HasRealDemand; true only in the branches where a single axis governs.
        /// </summary>
        private readonly bool mHasDemand;
        protected override string mLocalReportPath
        {
            get { return mReportPath;}
        }

        public WeldedPlateBSLS(SteelPlate _plate, int plateCount, Polygon3D rectangleWeldBoundary, bool onlyParallelHorizontalWeld, bool onlyParallelVerticalWeld, double _demandX, double _demandY, bool concentricDemandX, bool concentricDemandY, bool supportAtTop, bool supportAtBottom, bool supportAtLeft, bool supportAtRight, bool supportAtCenterHorizontal, bool supportAtCenterVertical, string element, string loadset, string loadcombo, int loadkey) : base(loadset, loadcombo, loadkey)
        {
            mElement = element;
            mPlate = _plate;
            mWelds = rectangleWeldBoundary;

            mOnlyParallelHorizontalWeld = onlyParallelHorizontalWeld;
            mOnlyParallelVerticalWeld = onlyParallelVerticalWeld;
            mConecntricDemandX = concentricDemandX;
            mConecntricDemandY = concentricDemandY;
            mTopSupport = supportAtTop;
            mBottomSupport = supportAtBottom;
            mRightSupport = supportAtRight;
            mLeftSupport = supportAtLeft;
            mCenterSupportHorizontal = supportAtCenterHorizontal;
            mCenterSupportVertical = supportAtCenterVertical;
            mPlateCount = plateCount;
            // Rux and Ruy read these fields, so they must be assigned before GetWeaklinkBlockShear
            // is called below.
            mDemandX = Math.Abs(_demandX);
            mDemandY = Math.Abs(_demandY);
            // Bounding boxes of the plate and of the weld rectangle, taken from the min and max
            // corner coordinates, so the order of the corners does not matter.
            var p_Plate = new Point3D(mPlate.Boundary.CornerPoints.Select(s => s.X).Min(), mPlate.Boundary.CornerPoints.Select(s => s.Y).Min());
            var p_Plate1 = new Point3D(mPlate.Boundary.CornerPoints.Select(s => s.X).Max(), mPlate.Boundary.CornerPoints.Select(s => s.Y).Max());
            var p_Welds = new Point3D(mWelds.CornerPoints.Select(s => s.X).Min(), mWelds.CornerPoints.Select(s => s.Y).Min());
            var p_Welds1 = new Point3D(mWelds.CornerPoints.Select(s => s.X).Max(), mWelds.CornerPoints.Select(s => s.Y).Max());

            var WeldedWidth = p_Welds1.X - p_Welds.X;
            var WeldedHieght = p_Welds1.Y - p_Welds.Y;

            // Four clear margins from the weld box to the plate edges: left, right, top (plate max
            // Y minus weld max Y) and bottom. E.g. a plate spanning 0..10 in X with a weld
            // spanning 2..7 gives left 2 and right 3.
            var leftBelowPlateCornerToWeldedCoeff = p_Welds.X - p_Plate.X;
            var rightAbovePlateCornerToWeldedCoeff = p_Plate1.X - p_Welds1.X;
            var weldedWidthToPlateCoeff = p_Plate1.Y - p_Welds1.Y;
            var leftBelowWeldedCornerToPlateHieghtCoeff = p_Welds.Y - p_Plate.Y;

            Debugging.AssertCondition(mRightSupport || mLeftSupport || mTopSupport || mBottomSupport || mCenterSupportHorizontal || mCenterSupportVertical, "should be supported somewhere?");
            Debugging.AssertCondition(!mOnlyParallelHorizontalWeld || !mOnlyParallelVerticalWeld, "welds can be both OnlyParallelHorizontalWeld & OnlyParallelVeriticalWeld");
            // Each margin may be negative by up to 1e-05 to absorb rounding; a weld box that
            // overhangs the plate by more than that fails this check.
            Debugging.AssertCondition(leftBelowPlateCornerToWeldedCoeff >= -1e-05 && rightAbovePlateCornerToWeldedCoeff >= -1e-05 && weldedWidthToPlateCoeff >= -1e-05 && leftBelowWeldedCornerToPlateHieghtCoeff >= -1e-05, "The Rectangle Weld Boundary must fall on the plate");

            // A zero X demand counts as Right and a zero Y demand counts as Down, because only a
            // strictly negative X or a strictly positive Y changes the direction.
            mDirectionX = _demandX < 0 ? LoadDirection.Left : LoadDirection.Right;
            mDirectionY = _demandY > 0 ? LoadDirection.Up : LoadDirection.Down;
            // In every array below, index 0 is the X-load case and index 1 the Y-load case. For X,
            // the first pattern needs a margin both above and below the weld and no horizontal
            // centre support; for Y it needs left and right margins and no vertical centre
            // support.
            var uBlockShear = new[]
            {
                !(supportAtCenterHorizontal) && (weldedWidthToPlateCoeff > 0 && leftBelowWeldedCornerToPlateHieghtCoeff > 0),
                !(supportAtCenterVertical) && (leftBelowPlateCornerToWeldedCoeff > 0 && rightAbovePlateCornerToWeldedCoeff > 0)
            };

            // Second pattern: allowed unless the matching centre support exists or both edges
            // across the load are supported (top and bottom for X, left and right for Y).
            var lBlockShear = new[]
            {
                !(supportAtCenterHorizontal) && !(supportAtTop && supportAtBottom), 
                !(supportAtCenterVertical) && !(supportAtLeft && supportAtRight),
            };
            // Third pattern: allowed only when the weld is flagged as parallel-only on the
            // matching axis and neither edge across the load is supported.
            var llBlockShear = new[]
             {
                !supportAtTop && !supportAtBottom && mOnlyParallelHorizontalWeld, 
                !supportAtLeft && !supportAtRight && mOnlyParallelVerticalWeld
            };

             // Even when a pattern is allowed, the axis is dropped if the load pushes toward a
             // supported edge or a centre support crosses the load path. E.g. an X demand of −5
             // with supportAtLeft gives Left, so mBSX is false.
             mBSX = !((mDirectionX == LoadDirection.Left && supportAtLeft || mDirectionX == LoadDirection.Right && supportAtRight) || supportAtCenterVertical) && (uBlockShear[0] || lBlockShear[0] || llBlockShear[0]);
            mBSY = !((mDirectionY == LoadDirection.Up && supportAtTop || mDirectionY == LoadDirection.Down && supportAtBottom) || supportAtCenterHorizontal) && (uBlockShear[1] || lBlockShear[1] || llBlockShear[1]);

            // The shear planes run with the load, from the far weld edge to the plate edge the
            // load points toward: weld width plus that margin. E.g. a weld width of 5 with a right
            // margin of 3 and a Right load gives 8.
            var shearLength = new[]
            {
                WeldedWidth + (mDirectionX == LoadDirection.Right ? rightAbovePlateCornerToWeldedCoeff : leftBelowPlateCornerToWeldedCoeff),
                WeldedHieght + (mDirectionY == LoadDirection.Up ? weldedWidthToPlateCoeff : leftBelowWeldedCornerToPlateHieghtCoeff)
            };

            // Tension lengths per pattern, measured across the load: the weld extent alone, the
            // weld extent plus the smaller of the two side margins, or the plate size minus the
            // weld extent.
            var uTensionLength = new[]{ WeldedHieght, WeldedWidth};
            var lTensionLength = new[]
            {
                WeldedHieght + Math.Min(weldedWidthToPlateCoeff, leftBelowWeldedCornerToPlateHieghtCoeff),
                WeldedWidth + Math.Min(rightAbovePlateCornerToWeldedCoeff, leftBelowPlateCornerToWeldedCoeff)
            };

            var llTensionLength = new[]{mPlate.LengthY - WeldedHieght, mPlate.LengthX - WeldedWidth};

            var uniformStress = new[]{concentricDemandX,concentricDemandY};

            // X is evaluated first and Y second. Each result is kept even when its axis does not
            // apply, so the area and force properties always have a source, but the unity of a
            // ruled-out axis is forced to zero.
            mBlockShearX = GetWeaklinkBlockShear(true, Rux, uBlockShear, lBlockShear, llBlockShear, shearLength,uTensionLength, lTensionLength, llTensionLength, uniformStress, element);
            mPhiRnx = mBlockShearX.PhiTimesCapacity;
            mUnityX = mBSX ? mBlockShearX.UnityValue : 0;

            mBlockShearY = GetWeaklinkBlockShear(false, Ruy, uBlockShear, lBlockShear, llBlockShear, shearLength, uTensionLength, lTensionLength, llTensionLength, uniformStress, element);
            mPhiRny = mBlockShearY.PhiTimesCapacity;
            mUnityY = mBSY ? mBlockShearY.UnityValue : 0;

            // Both axes are active with nonzero demand, so the governing value is the largest of
            // the two unities and their interaction. E.g. 0.6 and 0.5 give 0.36 + 0.25 = 0.61,
            // which governs; 0.9 and 0.1 give 0.82, so 0.9 governs. Demand and NominalCapacity are
            // left unset in this branch.
            if (mBSX && mBSY && (Rux.NotZero() && Ruy.NotZero()))
            {
                mHasDemand = false;
                mUnityInteract = Math.Pow(mUnityX, 2) + Math.Pow(mUnityY, 2);
                mUnityZ = Math.Max(mUnityX, Math.Max(mUnityY, mUnityInteract));
                mReportPath = "IXRARIX.VAConnect.Design.Steel.LimitStates.BlockShear.WeldedPlateXYBSLS.rdlc";
            }
            else if ((!mBSX || Rux.IsZero()) && (!mBSY || Ruy.IsZero()))
            {
                // No axis has both an applicable pattern and a nonzero demand, so the check is
                // marked as not applying, with zero unity.
                mHasDemand = false;
                mUnityZ = 0;
                mReportPath = "IXRARIX.VAConnect.Design.Steel.LimitStates.DoesNotApplyLS.rdlc";
                Applies = false;
            }
            else if (!mBSY || Ruy.IsZero())
            {
                // Only X carries an effective demand, so the X result supplies Demand and the
                // nominal capacity.
                mHasDemand = true;
                Demand = Rux;
                NominalCapacity = mBlockShearX.Capacity;

                mUnityZ = mUnityX;
                mReportPath = "IXRARIX.VAConnect.Design.Steel.LimitStates.BlockShear.WeldedPlateXBSLS.rdlc";
            }
            else
            {
                // Only Y carries an effective demand, so the Y result supplies them.
                mHasDemand = true;
                Demand = Ruy;
                NominalCapacity = mBlockShearY.Capacity;
                mUnityZ = mUnityY;
                mReportPath = "IXRARIX.VAConnect.Design.Steel.LimitStates.BlockShear.WeldedPlateYBSLS.rdlc";
            }

            // Resistance factor for the base class; PhiRnx and PhiRny come from the WeldBSLS
            // results rather than from this value.
            Phi = 0.75;
            CodeText = "Plate Block Shear";
        }

        #region Properties
        /// <summary>
        /// Magnitudes of the input demands, never negative.
        /// </summary>
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Rux{get { return mDemandX; }}
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Ruy {get { return mDemandY; }}
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Thickness{get { return mPlate.Thickness; }}
        [DisplayName("Plate Count")]
        public int PlateCount { get { return mPlateCount;} }
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Agvx{get { return mBlockShearX.Agv; }}
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Antx{get { return mBlockShearX.Ant; }}
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Anvx{get { return mBlockShearX.Anv; }}
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Agvy {get { return mBlockShearY.Agv; }}
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Anty{get { return mBlockShearY.Ant; }}
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Anvy {get { return mBlockShearY.Anv; }}
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double UBSY { get { return mBlockShearY.Ubs; }}
        [Units(ETUnit.UNITLESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double UBSX { get { return mBlockShearX.Ubs; }}
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double XUBSFuAnt {get { return mBlockShearX.UbsFuAnt; }}
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double XFuAnv {get { return mBlockShearX.FuAnv; }}
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double XFyAgv {get { return mBlockShearX.FyAgv; }}
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("Rnx")]
        public double CapacityX {get { return mBlockShearX.Capacity; }}
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double YUBSFuAnt {get { return mBlockShearY.UbsFuAnt; }}
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double YFuAnv {get { return mBlockShearY.FuAnv;; }}
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double YFyAgv {get { return mBlockShearY.FyAgv; }}
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("Rny")]
        public double CapacityY { get { return mBlockShearY.Capacity; }}
        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Fu{get { return mPlate.Fu;; }}
        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Fy{get { return mPlate.Fy; }}
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("ϕRny")]
        public double PhiRny{get { return mPhiRny;; }}
        /// <summary>
        /// Shows N/A instead of a number when Y block shear was ruled out.
        /// </summary>
        [DisplayName("ϕRny")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public string DisplayPhiRny{get {return !mBSY ? "N/A" : Unit.show(ETUnit.FORCE_UNIT, PhiRny); }}
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("ϕRnx")]
        public double PhiRnx{get { return mPhiRnx;}}
        [DisplayName("ϕRnx")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public string DisplayPhiRnx{get {return !mBSX ? "N/A" : Unit.show(ETUnit.FORCE_UNIT, PhiRnx); }}
        /// <summary>
        /// Zero when the axis was ruled out, otherwise the unity of that axis's weakest pattern.
        /// </summary>
        [DisplayName("UnityX")]
        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double UnityX{get { return mUnityX; }}
        [DisplayName("UnityY")]
        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double UnityY{get { return mUnityY;; }}
        /// <summary>
        /// Keeps its default of zero unless both axes carry demand.
        /// </summary>
        [DisplayName("UnityInteraction")]
        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double UnityInteraction{get { return mUnityInteract;}}
        /// <summary>
        /// The governing value chosen by the constructor's branches: a single axis unity, the
        /// two-axis maximum, or zero.
        /// </summary>
        [DisplayName("Unity")]
        public override double UnityValue {get { return mUnityZ;; }}
        public string Element { get { return mElement; } }
        public override string Title {get { return BuildTitle(Element);} }
        public static string BuildTitle()
        {
            return "Block Shear";
        }

        public static string BuildTitle(string element)
        {
            return BuildTitle() + " - " + element;
        }

        /// <summary>
        /// False in the two-axis branch and the not-applicable branch, true when one axis alone
        /// governs.
        /// </summary>
        public override bool HasRealDemand {get { return mHasDemand; }}

        #endregion Properties

        /// <summary>
        /// Builds a WeldBSLS candidate for each pattern allowed on the given axis, using that
        /// axis's lengths together with the plate's Fy, Fu, thickness and PlateCount. It returns
        /// the candidate with the smallest Strength. The first and third patterns pass true for the
        /// flag after uniform stress, and the second pattern passes false.
        /// </summary>
        private WeldBSLS GetWeaklinkBlockShear(bool loadInX, double ru, bool[] uBlockShear, bool[] lBlockShear, bool[] llBlockShear, double[] shearLength, double[] uTensionLength, double[] lTensionLength, double[] llTensionLength, bool[] uniformStress, string element)
        {
            var index = loadInX ? 0 : 1;
            var blockShearResults = new List<WeldBSLS>();
            // Fallback used when no pattern is allowed: zero demand, with MaxValue for the
            // material values, lengths and thickness and Int32.MaxValue for the plate count.
            var blocakShearDoesNotApply = new WeldBSLS(element,0, double.MaxValue, double.MaxValue, double.MaxValue, double.MaxValue, double.MaxValue, Int32.MaxValue, true, true, "loadset", "combo", 0);
            if (uBlockShear[index])
            {
                var bs = new WeldBSLS(element,ru, mPlate.Fy, mPlate.Fu, shearLength[index], uTensionLength[index], mPlate.Thickness, PlateCount, uniformStress[index], true, "loadset", "combo", 0);
                blockShearResults.Add(bs);
            }
            if (lBlockShear[index])
            {
                var bs = new WeldBSLS(element, ru, mPlate.Fy, mPlate.Fu, shearLength[index], lTensionLength[index], mPlate.Thickness, PlateCount, uniformStress[index], false, "loadset", "combo", 0);
                blockShearResults.Add(bs);
            }
            if (llBlockShear[index])
            {
                var bs = new WeldBSLS(element, ru, mPlate.Fy, mPlate.Fu, shearLength[index], llTensionLength[index], mPlate.Thickness, PlateCount, uniformStress[index], true, "loadset", "combo", 0);
                blockShearResults.Add(bs);
            }
            // MinBy keeps the weakest pattern; the fallback is returned only when the candidate
            // list is empty.
            return !blockShearResults.Any() ? blocakShearDoesNotApply : blockShearResults.MinBy(x => x.Strength);
        }
    }
}
