/*
 * Property-grid wrappers for concrete beam and column design parameters. Each getter reads from
 * mOriginal. Most setters first clear mTemplate; only when the value differs do they call
 * UpdateTemplate to copy mOriginal into a new builder and set that one value on it. The base class
 * holds the shared concrete settings and the hooks the grid queries for enum names, categories,
 * drop-down lists, visibility and read-only state. The beam and column subclasses add their own
 * reinforcement and detail properties, hide categories that do not apply, and move the metric-bars
 * option into one of their own categories.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Immutable;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Members;

namespace IXRARIX.Design.Members.Concrete
{
    public abstract class UIBaseConcreteParams : UIDesignParameters<ConcreteParametersBuilder>
    {
        /// <summary>
        /// Maps display names to specification values. The lazy map is built once, on the first
        /// EnumConverter call for CodeType, and then shared by every instance.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<String, Enum>> mCodeTypeMap
           = MakeLazyMap<ConcreteCodes.Specification>(ConcreteCodes.MemberSpecifications, s => ConcreteCodes.Name(s));

        /// <summary>
        /// Fixed order in which the grid lists the categories; it is returned as-is by
        /// GetOrderedCategories.
        /// </summary>
        private static readonly ImmutableList<String> mCategoryOrder = ImmutableList<String>.Empty
            .Add("Concrete").Add("Size Constraints").Add("Beam Details").Add("Reinforcement");

        protected UIBaseConcreteParams(ConcreteParametersBuilder parameters, IEnumerable<Double> LLReductions)
            : base(parameters, LLReductions) { }

        [DisplayName("Specification"), Category("Concrete")]
        [Description("The specification used for code checks and design.")]
        public ConcreteCodes.Specification CodeType
        {
            get { return mOriginal.CodeType; }
            // Setting the same value leaves mTemplate null, so a no-op edit discards any earlier
            // pending template. A real change builds a fresh copy of mOriginal, so a template
            // carries at most one edited value from these setters.
            set { mTemplate = null; if (mOriginal.CodeType != value) { UpdateTemplate(); mTemplate.CodeType = value; } }
        }

        [DisplayName("High Seismic?"), Category("Concrete"), BooleanText("Yes", "No")]
        [Description("When this box is checked, lower capacity reduction factors (phi) will be used. See ACI 21.2.4")]
        public Boolean HighSeismic
        {
            get { return mOriginal.HighSeismic; }
            set { mTemplate = null; if (mOriginal.HighSeismic != value) { UpdateTemplate(); mTemplate.HighSeismic = value; } }
        }

        [DisplayName("Member Type")]
        [Category("Concrete")]
        [Description("The type of member that is being designed.")]
        [StringComboBox]
        public String MemberType
        {
            get { return mOriginal.IsColumn ? "Column" : "Beam"; }
            // Unlike the other setters, this one neither clears mTemplate first nor compares
            // values; it always rebuilds the template. Any string other than "Column" makes the
            // member a beam.
            set { UpdateTemplate(); mTemplate.IsColumn = (value == "Column"); }
        }

        [DisplayName("Use Metric Bars?"), Category("UseMetricBars"), BooleanText("Yes", "No")]
        [Description("Use metric rebar sizes during design checks?  \r\nUnits for length and stress fields are set globally in the Project Units Dialog.")]
        public Boolean UseMetricBars
        {
            get { return mOriginal.UseMetricBars; }
            // Compares through the getter, which reads mOriginal, so it behaves like the other
            // setters.
            set { mTemplate = null; if (UseMetricBars != value) { UpdateTemplate(); mTemplate.UseMetricBars = value; } }
        }

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "CodeType")
                return mCodeTypeMap.Value;

            return base.EnumConverter(propertyName);
        }

        public override string Category(string propertyName)
        {
            var category = base.Category(propertyName);
            // A base category of "Change This" is shown under "Concrete"; all other categories
            // pass through unchanged.
            if (category == "Change This")
                return "Concrete";
            return category;
        }

        public override IReadOnlyList<String> StringDropDownOptions(string propertyName)
        {
            if (propertyName == "MemberType")
                return new List<String>() { "Beam", "Column" };

            return base.StringDropDownOptions(propertyName);
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // Bracing properties and ShapeCategory are always hidden. HighSeismic is shown only
            // when the current specification is an ACI 318 one.
            if (categoryName == "Bracing")
                return false;

            if (propertyName == "ShapeCategory")
                return false;

            if (propertyName == "HighSeismic")
                return ConcreteCodes.IsACI318Spec(mOriginal.CodeType);

            return base.Visible(propertyName, categoryName);
        }

        protected override void UpdateTemplate()
        {
            // Each call starts again from mOriginal, so a template built earlier, with its edits,
            // is replaced rather than added to.
            mTemplate = new ConcreteParametersBuilder(mOriginal);
        }

        public override ImmutableList<String> GetOrderedCategories() { return mCategoryOrder; }

        public override bool IsPropertyReadOnly(string propertyName)
        {
            // Only CodeType's read-only state is driven by IsCodeReadOnly; other properties defer
            // to the base rules.
            if (propertyName == "CodeType")
                return IsCodeReadOnly;
            return base.IsPropertyReadOnly(propertyName);
        }

        /// <summary>
        /// Browsable(false) keeps this flag out of the grid; it is set by callers to lock the
        /// specification.
        /// </summary>
        [Browsable(false)]
        public Boolean IsCodeReadOnly { get; set; }
    }
    /// <summary>
    /// Beam version: exposes beam spacing, framing widths, shear-at-d options, reinforcement
    /// summaries and covers, and hides the Axial and deflection categories.
    /// </summary>
    [DisplayName("Concrete Beam Design")]
    public class UIConcreteBeamParams : UIBaseConcreteParams
    {
        public UIConcreteBeamParams(ConcreteParametersBuilder parameters, IEnumerable<Double> LLReductions)
            : base(parameters, LLReductions) { }

        public void SetReinforcement(BeamReinforcement longitReinf)
        {
            // Always rebuilds the template from mOriginal before assigning, so a pending edit from
            // a property setter is dropped. This also holds for the shear overload below.
            UpdateTemplate();
            mTemplate.BeamReinforcement = longitReinf;
        }

        public void SetReinforcement(ShearReinforcement shearReinf)
        {
            UpdateTemplate();
            mTemplate.BeamShear = shearReinf;
        }

        #region Beam Details

        [DisplayName("Beam Spacing"), Category("Beam Details"), Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE), Description("The distance between the centerlines (i.e. spacing) of T-Beams or Spandrels.")]
        public Double BeamSpacing
        {
            get { return mOriginal.BeamSpacing; }
            // Uses DoubleUtility.Equals instead of ==, so a value judged equal by that helper
            // counts as unchanged and leaves the template null.
            set { mTemplate = null; if (!DoubleUtility.Equals(mOriginal.BeamSpacing, value)) { UpdateTemplate(); mTemplate.BeamSpacing = value; } }
        }

        [DisplayName("Start Column Width"), Category("Beam Details"), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE), Description("Width of supporting columns at start of beam.  \r\nThe width is used for determining where critical shear \r\nand moment sections are at the ends of the beam.")]
        public Double StartFramingWidth
        {
            get { return mOriginal.FramingSizeAtStart; }
            // Framing widths may be zero (NOT_NEGATIVE_VALUE), unlike beam spacing, which must be
            // positive.
            set { mTemplate = null; if (!DoubleUtility.Equals(mOriginal.FramingSizeAtStart, value)) { UpdateTemplate(); mTemplate.FramingSizeAtStart = value; } }
        }

        [DisplayName("End Column Width"), Category("Beam Details"), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE), Description("Width of supporting columns at end of beam.  \r\nThe width is used for determining where critical shear \r\nand moment sections are at the ends of the beam.")]
        public Double EndFramingWidth
        {
            get { return mOriginal.FramingSizeAtEnd; }
            set { mTemplate = null; if (!DoubleUtility.Equals(mOriginal.FramingSizeAtEnd, value)) { UpdateTemplate(); mTemplate.FramingSizeAtEnd = value; } }
        }

        [DisplayName("Shear @ d from start?"), Category("Beam Details"), BooleanText("Yes", "No")]
        [Description("Calculate the critical shear \"@ d\" from the face of the supporting member?\r\nIf Yes, the shear value calculated \"@ d from the face\" of the support is used\r\nfor the shear and torsion checks when the check location is between the face of \r\nthe support and d.")]
        public Boolean ShearAtDFromStart
        {
            get { return mOriginal.CalcStartShearAtD; }
            set { mTemplate = null; if (mOriginal.CalcStartShearAtD != value) { UpdateTemplate(); mTemplate.CalcStartShearAtD = value; } }
        }

        [DisplayName("Shear @ d from end?"), Category("Beam Details"), BooleanText("Yes", "No")]
        [Description("Calculate the critical shear \"@ d\" from the face of the supporting member?\r\nIf Yes, the shear value calculated \"@ d from the face\" of the support is used\r\nfor the shear and torsion checks when the check location is between the face of \r\nthe support and d.")]
        public Boolean ShearAtDFromEnd
        {
            get { return mOriginal.CalcEndShearAtD; }
            set { mTemplate = null; if (mOriginal.CalcEndShearAtD != value) { UpdateTemplate(); mTemplate.CalcEndShearAtD = value; } }
        }
        #endregion
        #region Reinforcement
        [DisplayName("Define"), Category("Reinforcement")]
        [DialogControl]
        public String LongitudinalReinforcing { get { return "Longitudinal Bars..."; } }

        [DisplayName("  Top Bars"), Category("Reinforcement"), Description("TL = Top Left\r\nTC = Top Continuous\r\nTR = Top Right")]
        public String TopReinfDetails { get { return mOriginal.BeamReinforcement.Text(false); } }

        [DisplayName("  Bottom Bars"), Category("Reinforcement"), Description("BC = Bottom Continuous\r\nB = Bottom Center")]
        public String BottomReinfDetails { get { return mOriginal.BeamReinforcement.Text(true); } }

        [DisplayName("  Side Bars"), Category("Reinforcement")]
        public String SideReinfDetails { get { return mOriginal.BeamReinforcement.BarSet(BeamBarLocation.Side).Text(false); } }

        [DisplayName("  Fy"), Category("Reinforcement"), Units(ETUnit.STRESS_UNIT)]
        public Double LongitudinalFy { get { return mOriginal.BeamReinforcement.Fy; } }

        [DisplayName("Define"), Category("Reinforcement")]
        [DialogControl]
        public String TransverseReinforcing { get { return "Transverse Bars..."; } }

        [DisplayName("  Stirrup Info"), Category("Reinforcement")]
        public String StirrupDetails { get { return mOriginal.BeamShear.SizeDisplay; } }

        [DisplayName("  Stirrup Spacing"), Category("Reinforcement"), Description("L = Left, C = Center, R = Right")]
        public String StirrupSpacingDetails { get { return mOriginal.BeamShear.SpacingDisplay; } }

        [DisplayName("Top Cover"), Category("Reinforcement"), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Clear distance between the top of the beam and the stirrups.")]
        public Double TopCover
        {
            get { return mOriginal.BeamCover.Top; }
            // The new cover is derived from mOriginal's cover with one face changed. Editing top
            // and then bottom without committing keeps only the bottom change, because the
            // template is rebuilt each time.
            set { mTemplate = null; if (!DoubleUtility.Equals(TopCover, value)) { UpdateTemplate(); mTemplate.BeamCover = mOriginal.BeamCover.WithTop(value); } }
        }

        [DisplayName("Bottom Cover"), Category("Reinforcement"), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Clear distance between the bottom of the beam and the stirrups.")]
        public Double BottomCover
        {
            get { return mOriginal.BeamCover.Bottom; }
            set { mTemplate = null; if (!DoubleUtility.Equals(BottomCover, value)) { UpdateTemplate(); mTemplate.BeamCover = mOriginal.BeamCover.WithBottom(value); } }
        }

        [DisplayName("Side Cover"), Category("Reinforcement"), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Clear distance between the sides of the beam and the stirrups.")]
        public Double SideCover
        {
            get { return mOriginal.BeamCover.Side; }
            set { mTemplate = null; if (!DoubleUtility.Equals(SideCover, value)) { UpdateTemplate(); mTemplate.BeamCover = mOriginal.BeamCover.WithSide(value); } }
        }
        #endregion

        /// <summary>
        /// Beams hide the whole Axial category as well as both deflection categories.
        /// </summary>
        public override bool Visible(String propertyName, String categoryName)
        {
            if (categoryName == "Axial")
                return false;
            if (categoryName == "Deflections - Strong (dy)")
                return false;
            if (categoryName == "Deflections - Weak (dz)")
                return false;

            return base.Visible(propertyName, categoryName);
        }

        public override string Category(string propertyName)
        {
            var category = base.Category(propertyName);
            // The metric-bars option, declared under its own category name, is shown under Beam
            // Details for beams.
            if (category == "UseMetricBars")
                return "Beam Details";
            return category;
        }
    }
    /// <summary>
    /// Column version: exposes reinforcement summaries, cover, splice type, slenderness, the Parme
    /// beta and the moment magnifiers, and keeps the Axial category visible.
    /// </summary>
    [DisplayName("Concrete Column Design")]
    public class UIConcreteColumnParams : UIBaseConcreteParams
    {
        public UIConcreteColumnParams(ConcreteParametersBuilder parameters, IEnumerable<Double> LLReductions)
            : base(parameters, LLReductions) { }

        public void SetReinforcement(IColumnReinforcement reinforcement)
        {
            UpdateTemplate();
            // Like the beam overloads, this discards any pending property edit by rebuilding from
            // mOriginal.
            mTemplate.ColumnReinforcement = reinforcement;
        }

        #region Column Reinforcement
        [DisplayName("Define"), Category("Column Reinforcement")]
        [DialogControl]
        public String Reinforcement { get { return "Reinforcement..."; } }

        [DisplayName("  Pattern"), Category("Column Reinforcement")]
        public String ReinfPattern
        {
            // The pattern display shows "Rectangluar" for a rectangle pattern and "Round" for
            // every other pattern.
            get { return mOriginal.ColumnReinforcement.IsRectanglePattern() ? "Rectangluar" : "Round"; }
        }

        [DisplayName("  Longit. Bars"), Category("Column Reinforcement")]
        public String LongitBarDetails { get { return mOriginal.ColumnReinforcement.LongitudinalBarDetails(); } }

        [DisplayName("  Confinement"), Category("Column Reinforcement")]
        public String ConfinBarDetails { get { return mOriginal.ColumnReinforcement.ConfinementBarDetails(); } }

        [DisplayName("Cover"), Category("Column Reinforcement"), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Clear distance between the face of the column and the confining steel.")]
        public Double ColumnCover
        {
            get { return mOriginal.ColumnCover; }
            set { mTemplate = null; if (!DoubleUtility.Equals(mOriginal.ColumnCover, value)) { UpdateTemplate(); mTemplate.ColumnCover = value; } }
        }

        [DisplayName("Splice Type"), Category("Column Reinforcement")]
        [Description("Splice method used for main longitudinal reinforcement.\r\nDetailed bars will be checked to see if they fit in the column \r\nbased on the splice type selected.")]
        public SpliceType SpliceType
        {
            get { return mOriginal.SpliceType; }
            // Splice type decides how many bar diameters the minimum clear spacing check
            // subtracts.
            set { mTemplate = null; if (SpliceType != value) { UpdateTemplate(); mTemplate.SpliceType = value; } }
        }

        #endregion
        #region Axial
        [DisplayName("Allow Slender?"), Category("Axial"), BooleanText("Yes", "No")]
        [Description("Allow column sections to exceed a KL/r < 100 limit?")]
        public Boolean AllowSlender
        {
            get { return mOriginal.AllowSlender; }
            set { mTemplate = null; if (AllowSlender != value) { UpdateTemplate(); mTemplate.AllowSlender = value; } }
        }

        [DisplayName("Parme Beta"), Category("Axial"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Enter the Parme interaction equation beta coefficient. Used to analyze biaxial bending of concrete columns.")]   
        public Double ParmeBeta {
            get { return mOriginal.ParmeBeta; } 
            // Beta must be positive per its Units range, and changes are compared with
            // DoubleUtility.Equals.
            set { mTemplate = null; if (!DoubleUtility.Equals(ParmeBeta, value)) { UpdateTemplate(); mTemplate.ParmeBeta = value; } }
        }

        [DisplayName("Moment Magnifier, z"), Category("Axial"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("The combined delta-ns and delta-s moment magnifier used for the case where sidesway is allowed (unbraced frame). \r\nIn the case of braced frames, this factor is only delta-ns.")]
        public Double MagnifierZ
        {
            get { return mOriginal.MagnifierZ; }
            // Each axis has its own magnifier; both follow the same compare-then-rebuild setter
            // pattern.
            set { mTemplate = null; if (!DoubleUtility.Equals(MagnifierZ, value)) { UpdateTemplate(); mTemplate.MagnifierZ = value; } }
        }

        [DisplayName("Moment Magnifier, y"), Category("Axial"), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("The combined delta-ns and delta-s moment magnifier used for the case where sidesway is allowed (unbraced frame). \r\nIn the case of braced frames, this factor is only delta-ns.")]
        public Double MagnifierY
        {
            get { return mOriginal.MagnifierY; }
            set { mTemplate = null; if (!DoubleUtility.Equals(MagnifierY, value)) { UpdateTemplate(); mTemplate.MagnifierY = value; } }
        }
        #endregion

        /// <summary>
        /// Only the deflection categories are hidden here; Axial stays visible for columns.
        /// </summary>
        public override bool Visible(String propertyName, String categoryName)
        {
            if (categoryName == "Deflections - Strong (dy)")
                return false;
            if (categoryName == "Deflections - Weak (dz)")
                return false;

            return base.Visible(propertyName, categoryName);
        }

        public override string Category(string propertyName)
        {
            var category = base.Category(propertyName);
            // For columns the metric-bars option is shown under Column Reinforcement.
            if (category == "UseMetricBars")
                return "Column Reinforcement";
            return category;
        }

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            // SpliceType values are shown by name through a lazily built map; all other properties
            // use the base conversions.
            if (propertyName == "SpliceType")
                return mSpliceTypeDictionary.Value;
            return base.EnumConverter(propertyName);
        }

        /// <summary>
        /// Built once on first use and shared by every column instance, mapping each splice type's
        /// display name to its enum value.
        /// </summary>
        private static Lazy<IReadOnlyDictionary<String, Enum>> mSpliceTypeDictionary
            = MakeLazyMap<SpliceType>(ConcreteEnums.SpliceTypes, st => ConcreteEnums.Name(st));
    }
}
