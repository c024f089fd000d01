/*
 * Turns one wood CheckUnity result into a fixed limit-state record. Demand, capacity Z' and the
 * code reference are copied, and the check's details are rendered to display strings once, in the
 * constructor. Wood adjustment factors go to the C-factor list, the remaining details to the
 * limit-state list, and the load identifiers plus the resultant vector to the force list. Whether
 * the check applies follows from the absence of an error, and this drives the unity value, its
 * display and which report layout is used. Derived classes supply only the image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using IXRARIX.Design.Members.Wood;
using IXRARIX.Design.Results;
using IXRARIX.VAConnect.Design.Wood;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using static System.String;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Base class for Wood LS
    /// </summary>
    /// 
    public abstract class WoodLocalStressLS : WoodBaseLS
    {
        readonly double mDemand;

        DetailCollection mDetails;

        readonly IReadOnlyList<string> mLSDetails;

        readonly IReadOnlyList<string> mCFactorDetails;

        readonly IReadOnlyList<string> mForceDetails;

        readonly double mZprime;

        readonly string mTitle;

        protected WoodLocalStressLS(string loadSet, string loadCombo, int loadKey, bool isMain, CheckUnity check, IVector3D resultantLoad) 
        :base (loadSet, loadCombo, loadKey)
        {

            Debugging.AssertCondition(check.Demand >= 0,"demand should not be negative in WoodLocalStressLS");
            Debugging.AssertCondition(check.Capacity >= 0, "capacity should not be negative in WoodLocalStressLS");
            Debugging.AssertString(check.SpecReference, "must include reference in WoodLocalStressLS");
            // mDemand must be set before GetForceDetails runs below, since that method reads it
            // for the tension line.
            mDemand = check.Demand;

            // convert the details into a proper list
            mDetails = check.Details.ToDetailCollection();

            // Any error on the check marks the limit state as not applying, which zeroes
            // UnityValue and selects the does-not-apply report.
            Applies = check.Error == null;
            mZprime = check.Capacity;

            // get the C factors
            var coefficients = mDetails.OfType<WoodFactor>().ToList();
            mCFactorDetails = coefficients.Select(d => new CFactorDetail(d).Display).ToList();

            // LINQ Except also drops duplicate entries, so a detail repeated in the check appears
            // only once in LSDetails.
            mLSDetails = mDetails.Except(coefficients).Select(i=>i.Display).ToList();
            mForceDetails = GetForceDetails(resultantLoad);

            CodeText = check.SpecReference;

            // Computed once here from the base title, with ", Main" or ", Side" appended.
            mTitle = base.Title + ", " + (isMain ? "Main" : "Side");

        }

        public override IReadOnlyList<string> LSDetails => mLSDetails;

        public override IReadOnlyList<string> CFactorDetails => mCFactorDetails;

        public override IReadOnlyList<string> ForceDetails => mForceDetails;

        private IReadOnlyList<string> GetForceDetails(IVector3D resultantLoad)
        {
            // LoadSet, LoadCombination and LoadKey come from the base constructor, which has
            // already run by the time this is called.
            return new Detail[]
            {
                new TextDetail(LoadSet),
                new TextDetail("Load Combination: " + LoadCombination),
                new TextDetail($"Load Key: {LoadKey}"),
                new TextDetail("Resultant Load Vector = " + resultantLoad.PrintVector(-1)),
                new PhysicalDetail("Tension component of Resultant Load", ETUnit.FORCE_UNIT, mDemand)
            }.Select(i=>i.Display).ToList();
        }

        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("Z'")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        public override double Zprime => mZprime;

        public override string Title => mTitle;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public override double Demand => mDemand;

        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public override double NominalCapacity => Zprime;

        [DisplayName(@"Capacity")]
        [Format(ETUnitFormat.NICE_UNIT, -1)]
        [Units(ETUnit.FORCE_UNIT)]
        public override double Strength => Zprime;

        [Units(ETUnit.UNITLESS_UNIT)]
        [DisplayName(@"Unity")]
        [Format(ETUnitFormat.FIXED_UNIT,3)]
        public override double UnityValue => Applies ? base.UnityValue : 0;

        [DisplayName(@"Unity")]
        public override string UnityDisplay => !Applies
            ? Unit.show(ETUnit.UNITLESS_UNIT, UnityValue, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT)
            : base.UnityDisplay;
        

        protected override string mLocalReportPath => Applies
            ? $"IXRARIX.VAConnect.Design.Wood.LimitStates.Reports.WoodBaseLS.rdlc"
            : $"IXRARIX.VAConnect.Design.Wood.LimitStates.Reports.WoodBaseLS_DoesNotApply.rdlc";

        protected abstract string Image { get; }

        /// <summary>
        /// new Uri throws on a relative or malformed string, so Image must yield an absolute URI.
        /// </summary>
        protected override Uri GetUri() => new Uri(Image);
    }
}
