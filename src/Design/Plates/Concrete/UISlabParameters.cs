/*
 * Exposes a ConcreteSlabParameterBuilder to a property grid as editable slab-design settings,
 * leaving the builder itself unchanged. Getters read from the original builder. Each public setter
 * first discards any pending template. When the value differs, it builds a fresh copy through
 * UpdateTemplate and changes only that one setting, so a template carries at most one edit
 * relative to the original. The Template getter also derives a template lazily from edits held in
 * the environmental-parameter and bar sub-objects, while the overrides at the end decide
 * visibility, read-only state, category order and drop-down contents from the original's values.
 */
using IXRARIX.Core;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Env;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Plates.Concrete;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;

using Cartesian = IXRARIX.Core.Interfaces.Cartesian;

using static System.FormattableString;
using static IXRARIX.Design.Members.Concrete.Rebar;
using static IXRARIX.Design.Plates.Concrete.ConcreteSlabUtility;


namespace IXRARIX.Design.Plates.Concrete
{
    [DisplayName("Slab Design")]
    public class UISlabParameters : UIObject
    {
        #region Fields
        /// <summary>
        /// mOriginal is the builder that getters read and that every template is copied from;
        /// mTemplate holds the pending edited copy, or null when no edit is pending.
        /// </summary>
        private ConcreteSlabParameterBuilder mOriginal, mTemplate;
        /// <summary>
        /// Set once in the constructor and passed to the reinforcement's cover getters when
        /// TopCover and BottomCover are read.
        /// </summary>
        private readonly double mThickness;
        /// <summary>
        /// Kept here rather than read from the builder. It is computed from the original's rebar x
        /// vector in the constructor and afterwards changed only by the RebarXDirection setter, so
        /// choosing CUSTOM is remembered even though that choice leaves the builder's vector
        /// untouched.
        /// </summary>
        private ETRebarXDirection mXDirectionType = ETRebarXDirection.GLOBAL_X;

        /// <summary>
        /// Bar sizes and spacings edited apart from this object; the Template getter folds them
        /// back into a reinforcement through GetReinf.
        /// </summary>
        private readonly UISlabBars mBars;
        /// <summary>
        /// Environmental settings wrapper whose own Template, when it differs from the original's,
        /// takes priority over bar edits in the Template getter.
        /// </summary>
        private UIEnviroParameters mEnviroParameters;

        /// <summary>
        /// Order used by BrowsableProperties to list categories; a category missing from this list
        /// gets IndexOf -1 and so sorts ahead of all listed ones.
        /// </summary>
        private static readonly ImmutableList<string> mCategoryOrder
            = ImmutableList<string>.Empty.
            Add("Concrete").
            Add("Minimum Steel").
            Add("Reinforcement (General)").
            Add("Reinforcement (Top Mat)").
            Add("Reinforcement (Bottom Mat)").
            Add("Reinforcement (Single Mat)").
            Add("Environmental Structures");

        /// <summary>
        /// Label-to-value maps built on first use and then shared by all instances; EnumConverter
        /// returns them for the matching properties.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mCodeTypeMap
            = MakeLazyMap(ConcreteCodes.SlabSpecifications, ConcreteCodes.Name);

        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mMinimumSteelPlacementDictionary
            = MakeLazyMap(MinSteelPlacementTypes, (MinimumSteelPlacement p) => ConcreteSlabUtility.Description(p));

        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mMinimumSteelOptionDictionary
            = MakeLazyMap(MinSteelOptionTypes, (MinimumSteelOption m) => ConcreteSlabUtility.Description(m));

        /// <summary>
        /// Fixed label maps for the spacing-check and x-direction drop-downs, returned directly by
        /// EnumConverter without lazy construction.
        /// </summary>
        private static readonly Dictionary<string, Enum> mSpacingCheckDictionary = new Dictionary<string, Enum>
        {
            { "One-Way Slab", SpacingCheckOption.ONEWAYSLAB },
            { "Two-Way Slab", SpacingCheckOption.TWOWAYSLAB },
            { "Wall", SpacingCheckOption.WALL },
            { "None", SpacingCheckOption.NONE }
        };
        private static readonly Dictionary<string, Enum> mReinforcementLayoutDictionary = new Dictionary<string, Enum>
        {
            { "Global X", ETRebarXDirection.GLOBAL_X },
            { "Global Y", ETRebarXDirection.GLOBAL_Y },
            { "Global Z", ETRebarXDirection.GLOBAL_Z },
            { "Custom Direction", ETRebarXDirection.CUSTOM },
        };
        #endregion

        #region Public Properties
        /// <summary>
        /// Builder the getters read; there is no setter, and only ClearTemplate replaces it.
        /// </summary>
        [Browsable(false)]
        public ConcreteSlabParameterBuilder Original { get { return mOriginal; } }

        /// <summary>
        /// Pending edit for the caller to apply, or null when nothing differs from the original.
        /// </summary>
        [Browsable(false)]
        public ConcreteSlabParameterBuilder Template
        {
            get
            {
                // A template already made by a setter is returned as is; only when none is pending
                // is one derived from the sub-objects.
                if (mTemplate == null)
                {
                    // An environmental change wins: when both it and a bar change are pending,
                    // only the environmental one is copied into this template on this call.
                    if (EnviroParameters.Template != null &&
                        EnviroParameters.Template != mOriginal.EnviroParameters)
                    {
                        UpdateTemplate();
                        mTemplate.EnviroParameters = EnviroParameters.Template;
                    }
                    else
                    {
                        // Bars edited through Bars are rebuilt into a reinforcement and compared
                        // with Equals; if the result is null or equal to the original's, no
                        // template is made and null is returned.
                        var reinf = GetReinf();
                        if (reinf != null && !reinf.Equals(mOriginal.Reinforcement))
                        {
                            UpdateTemplate();
                            mTemplate.Reinforcement = reinf;
                        }
                    }
                }

                return mTemplate;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Adopts a new original and resynchronizes the sub-objects. mOriginal must be assigned
        /// first because ResetTemplate and GetSlabBars read it. The previous bar set is captured
        /// before it is replaced, and the result is true when the set derived from the new original
        /// compares equal to it with ==. The stored RebarXDirection choice is not recomputed here.
        /// </summary>
        public bool ClearTemplate(ConcreteSlabParameterBuilder original)
        {
            mOriginal = original;
            mTemplate = null;
            EnviroParameters.ResetTemplate(mOriginal.EnviroParameters, mOriginal.CodeType);
            var bars = Bars.Bars;
            Bars.Bars = GetSlabBars();
            Bars.UseOneLayer = mOriginal.UseOneLayer;
            Bars.UseMetric = mOriginal.UseMetricBars;
            return Bars.Bars == bars;
        }

        /// <summary>
        /// Starts a fresh copy of the original, discarding any earlier pending edit; setters call
        /// it just before changing their one field.
        /// </summary>
        public void UpdateTemplate() { mTemplate = new ConcreteSlabParameterBuilder(mOriginal); }

        /// <summary>
        /// Like the setters, this replaces any pending edit with a copy of the original carrying
        /// only the given x vector.
        /// </summary>
        public void SetCustomRebarXVector(ImmutableVector barX)
        {
            UpdateTemplate();
            mTemplate.RebarXVector = barX;
        }

        /// <summary>
        /// The original must be assigned before EnviroParameters and mBars are built, since both
        /// constructors receive values read from it.
        /// </summary>
        public UISlabParameters(ConcreteSlabParameterBuilder parameters, double thickness)
        {
            // Asserts the builder is present, because every following line dereferences it.
            Debugging.AssertObject(parameters, "parameters sent to UISlabParameters");
            mOriginal = parameters;
            EnviroParameters = new UIEnviroParameters(mOriginal.EnviroParameters,
                mOriginal.CodeType);
            mBars = new UISlabBars(parameters.UseOneLayer, GetSlabBars(),
                        parameters.UseMetricBars);
            mTemplate = null;
            mThickness = thickness;
            mXDirectionType = SetRebarXDirection(mOriginal.RebarXVector);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Classifies a vector by testing alignment with X, then Y, then Z, and the first match
        /// wins; a vector aligned with none is CUSTOM. For example, a vector aligned with Y but not
        /// with X yields GLOBAL_Y without Z being tested.
        /// </summary>
        private ETRebarXDirection SetRebarXDirection(ImmutableVector rebarXVector)
        {
            if (!rebarXVector.IsAligned(Cartesian.X, true))
            {
                if (!rebarXVector.IsAligned(Cartesian.Y, true))
                {
                    if (!rebarXVector.IsAligned(Cartesian.Z, true)) { return ETRebarXDirection.CUSTOM; }
                    else { return ETRebarXDirection.GLOBAL_Z; }
                }
                else { return ETRebarXDirection.GLOBAL_Y; }
            }
            else { return ETRebarXDirection.GLOBAL_X; }

        }
        #endregion

        #region Global Slab parameters
        /// <summary>
        /// Read-only in the grid because it is fixed at construction.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Concrete slab thickness.")]
        [Category("Concrete")]
        [DisplayName("Thickness")]
        public double Thickness { get { return mThickness; } }

        [DisplayName("Specification")]
        [Description("The specification used for code checks and design.")]
        [Category("Concrete")]
        public ConcreteCodes.Specification CodeType
        {
            get { return mOriginal.CodeType; }
            set
            {
                // Pattern shared by the setters: drop the pending template first, so setting a
                // value equal to the original leaves no edit at all, then copy the original and
                // change only this field.
                mTemplate = null;
                if (mOriginal.CodeType != value)
                {
                    UpdateTemplate();
                    mTemplate.CodeType = value;
                    // Only this setter calls InvalidateCategories on a change; Visible decides
                    // EnviroParameters and HighSeismic visibility from the code type.
                    InvalidateCategories();
                }
            }
        }

        /// <summary>
        /// Shown only for ACI 318 or ACI 350 codes, as decided in Visible.
        /// </summary>
        [Description("When this box is checked, lower capacity reduction factors (phi) will be used. " +
            "See ACI 21.2.4")]
        [BooleanText("Yes", "No")]
        [DisplayName("High Seismic?")]
        [Category("Concrete")]
        public bool HighSeismic
        {
            get { return mOriginal.HighSeismic; }
            set
            {
                mTemplate = null;
                if (HighSeismic != value)
                {
                    UpdateTemplate();
                    mTemplate.HighSeismic = value;
                }
            }
        }

        [Category("Concrete")]
        [BooleanText("Yes", "No")]
        [Description("Should the elements use the seismic overstrength load combinations for design?")]
        [DisplayName("Overstrength?")]
        public bool UseSeismicOverstrength
        {
            get { return mOriginal.UseSeismicOverstrength; }
            set
            {
                mTemplate = null;
                if (UseSeismicOverstrength != value)
                {
                    UpdateTemplate();
                    mTemplate.UseSeismicOverstrength = value;
                }
            }
        }

        [Category("Concrete")]
        [BooleanText("Yes", "No")]
        [DisplayName("Disable Checks?")]
        [Description("When turned on, plates in this mesh will not be checked.")]
        public bool DisableChecks
        {
            // Inverts the builder's Enabled flag, so setting true here stores Enabled = false on
            // the template.
            get { return !mOriginal.Enabled; }
            set
            {
                mTemplate = null;
                if (DisableChecks != value)
                {
                    UpdateTemplate();
                    mTemplate.Enabled = !value;
                }
            }
        }
        #endregion

        #region Minimum Steel Group
        /// <summary>
        /// Its value drives Visible: IsXVerticalDirection shows only for Wall, the two custom
        /// ratios only for UserSpecifiedRatio, and placement is hidden for None.
        /// </summary>
        [DisplayName("Min. Steel Ratio")]
        [Category("Minimum Steel")]
        [Description("Select the method used to calculate the minimum reinforcement ratio for design checks.")]
        public MinimumSteelOption MinimumSteelOption
        {
            get { return mOriginal.MinimumSteelOption; }
            set
            {
                mTemplate = null;
                if (MinimumSteelOption != value)
                {
                    UpdateTemplate();
                    mTemplate.MinimumSteelOption = value;
                }
            }
        }

        [Description("Should the flexural AsMin provisions be included in checking the minimum required area of flexural reinforcement?")]
        [BooleanText("Yes", "No")]
        [DisplayName("Check Flexural AsMin Provision?")]
        [Category("Minimum Steel")]
        public bool CheckFlexuralAsMin
        {
            get { return mOriginal.CheckFlexuralAsMin; }
            set
            {
                mTemplate = null;
                if (CheckFlexuralAsMin != value)
                {
                    UpdateTemplate();
                    mTemplate.CheckFlexuralAsMin = value;
                }
            }
        }

        [Description("Select the method used to check the maximum bar spacing limits." +
            "\r\nMinimum spacing limits are always checked.")]
        [DisplayName("Max Spacing Limits")]
        [Category("Minimum Steel")]
        public SpacingCheckOption SpacingCheckOption
        {
            get { return mOriginal.SpacingCheckOption; }
            set
            {
                mTemplate = null;
                if (SpacingCheckOption != value)
                {
                    UpdateTemplate();
                    mTemplate.SpacingCheckOption = value;
                }
            }
        }

        /// <summary>
        /// Hidden in Visible when the minimum steel option is None or the original uses a single
        /// mat.
        /// </summary>
        [Category("Minimum Steel")]
        [Description("Select where the minimum steel should be placed in the cross section during desing checks.")]
        [DisplayName("Min. Steel Placement")]
        public MinimumSteelPlacement MinimumSteelPlacement
        {
            get { return mOriginal.MinimumSteelPlacement; }
            set
            {
                mTemplate = null;
                if (MinimumSteelPlacement != value)
                {
                    UpdateTemplate();
                    mTemplate.MinimumSteelPlacement = value;
                }
            }
        }

        [BooleanText("Yes", "No")]
        [Description("Are the x-direction bars oriented vertically? Used for wall minimum steel calculations.")]
        [DisplayName("Are x-bars Vertical?")]
        [Category("Minimum Steel")]
        public bool IsXVerticalDirection
        {
            get { return mOriginal.IsXVerticalDirection; }
            set
            {
                mTemplate = null;
                if (IsXVerticalDirection != value)
                {
                    UpdateTemplate();
                    mTemplate.IsXVerticalDirection = value;
                }
            }
        }

        /// <summary>
        /// Limited to 0 through 1 by the Units attribute; the setter compares with
        /// DoubleUtility.Equals rather than ==.
        /// </summary>
        [Description("Minimum reinforcement ratio to be used for the x-direction bars during design checks.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0, 1)]
        [DisplayName("As/Ag (x-dir)")]
        [Category("Minimum Steel")]
        public double CustomXRhoMin
        {
            get { return mOriginal.XdirectionRhoMin; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(CustomXRhoMin, value))
                {
                    UpdateTemplate();
                    mTemplate.XdirectionRhoMin = value;
                }
            }
        }

        [Category("Minimum Steel")]
        [DisplayName("As/Ag (y-dir)")]
        [Description("Minimum reinforcement ratio to be used for the y-direction bars during design checks.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0, 1)]
        public double CustomYRhoMin
        {
            get { return mOriginal.YdirectionRhoMin; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(CustomYRhoMin, value))
                {
                    UpdateTemplate();
                    mTemplate.YdirectionRhoMin = value;
                }
            }
        }
        #endregion

        #region Steel reinforcement parameters
        /// <summary>
        /// Reinforcement of the original; getters read it, and setters give the template modified
        /// copies built from it with its With methods.
        /// </summary>
        private ISlabReinforcement Reinf { get { return mOriginal.Reinforcement; } }

        /// <summary>
        /// Also chooses between the metric and imperial size maps that EnumConverter returns for
        /// size properties.
        /// </summary>
        [Category("Reinforcement (General)")]
        [DisplayName("Use Metric Bars?")]
        [Description("Use metric rebar sizes during design checks?  " +
            "\r\nAlso causes design results to be reported on a per meter basis." +
            "\r\nUnits for spacing and yield stress are set globally in the Project Units Dialog.")]
        [BooleanText("Yes", "No")]
        public bool UseMetricBars
        {
            get { return mOriginal.UseMetricBars; }
            set
            {
                mTemplate = null;
                if (UseMetricBars != value)
                {
                    UpdateTemplate();
                    mTemplate.UseMetricBars = value;
                }
            }
        }

        [Description("Yield stress of the main longitudinal steel reinforcement in the wall/slab.")]
        [DisplayName("Steel Fy")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Reinforcement (General)")]
        public double SteelFy
        {
            get { return Reinf.Fy; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(SteelFy, value))
                {
                    UpdateTemplate();
                    // The new Fy is applied to the original's reinforcement, not to a previously
                    // edited one, in keeping with the one-edit-per-template pattern.
                    mTemplate.Reinforcement = Reinf.WithFy(value);
                }
            }
        }

        /// <summary>
        /// Bar editor variant that labels each size and spacing field with its direction; for an x
        /// location, it yields "Size (x-dir)" and "Spacing (x-dir)". Size and spacing share one
        /// description built from MatName and the direction.
        /// </summary>
        private class UIBars : UISlabBars
        {
            public UIBars(bool oneLayer, SlabBars bars, bool? useMetric)
                : base(oneLayer, bars, useMetric) { }

            protected override string SizeName(Location location) { return "Size (" + Dir(location) + "-dir)"; }

            protected override string SizeDescription(Location location) { return Description(location); }

            protected override string SpacingName(Location location) { return "Spacing (" + Dir(location) + "-dir)"; }

            protected override string SpacingDescription(Location location)
            {
                return Description(location);
            }

            private static string Description(Location location)
            {
                return MatName(location) + " reinforcement details in the local " +
                    Dir(location) + "-direction for the wall/slab.";
            }

            /// <summary>
            /// Any location that IsX rejects is reported as y.
            /// </summary>
            private static string Dir(Location location) { return IsX(location) ? "x" : "y"; }
        }

        /// <summary>
        /// The RebarXDirection setter maps the three global values to the global unit vectors;
        /// CUSTOM keeps whatever vector the Delta properties or SetCustomRebarXVector supply.
        /// </summary>
        public enum ETRebarXDirection { GLOBAL_X, GLOBAL_Y, GLOBAL_Z, CUSTOM }

        [Description("Choose the global direction for the x-reinforcement.")]
        [DisplayName("Direction of x-bars")]
        [Category("Reinforcement (General)")]
        public ETRebarXDirection RebarXDirection
        {
            get { return mXDirectionType; }
            set
            {
                mTemplate = null;
                if (RebarXDirection != value)
                {
                    // Stored before the switch, so even CUSTOM is remembered here although it
                    // writes nothing to a template.
                    mXDirectionType = value;
                    switch (value)
                    {
                        case ETRebarXDirection.GLOBAL_X:
                            UpdateTemplate();
                            mTemplate.RebarXVector = ImmutableVector.GlobalX;
                            break;
                        case ETRebarXDirection.GLOBAL_Y:
                            UpdateTemplate();
                            mTemplate.RebarXVector = ImmutableVector.GlobalY;
                            break;
                        case ETRebarXDirection.GLOBAL_Z:
                            UpdateTemplate();
                            mTemplate.RebarXVector = ImmutableVector.GlobalZ;
                            break;
                        // CUSTOM only records the choice: the template, already cleared above,
                        // stays null, so the builder's vector is unchanged until a Delta property
                        // or SetCustomRebarXVector supplies one.
                        default:
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Text form of the original's x vector with no units, shown only when the direction is
        /// CUSTOM; it has no setter.
        /// </summary>
        [Category("Reinforcement (General)")]
        [DialogControl]
        [DisplayName("  X-Bar Vector")]
        public string CustomXVector
        {
            get
            {
                return mOriginal.RebarXVector.PrintVector(ETUnitFormat.NICE_UNIT, 1, ETShowUnit.NO_UNIT);
            }
        }

        /// <summary>
        /// Hidden components of the original's x vector. Each setter rebuilds the vector from the
        /// new component plus the other two read from the original, so editing two components in
        /// turn keeps only the latest change relative to the original.
        /// </summary>
        [Browsable(false)]
        public double DeltaX
        {
            get { return mOriginal.RebarXVector.X; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(DeltaX, value))
                {
                    UpdateTemplate();
                    mTemplate.SetCustomRebarXVector(value, DeltaY, DeltaZ);
                }
            }
        }

        [Browsable(false)]
        public double DeltaY
        {
            get { return mOriginal.RebarXVector.Y; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(DeltaY, value))
                {
                    UpdateTemplate();
                    mTemplate.SetCustomRebarXVector(DeltaX, value, DeltaZ);
                }
            }
        }

        [Browsable(false)]
        public double DeltaZ
        {
            get { return mOriginal.RebarXVector.Z; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(DeltaZ, value))
                {
                    UpdateTemplate();
                    mTemplate.SetCustomRebarXVector(DeltaX, DeltaY, value);
                }
            }
        }

        /// <summary>
        /// Any string other than "Single Mat" selects two mats; the allowed strings come from
        /// StringDropDownOptions.
        /// </summary>
        [StringComboBox]
        [Description("Configuration of the reinforcement in the wall/slab.")]
        [DisplayName("Bar Configuration")]
        [Category("Reinforcement (General)")]
        public string BarConfiguration
        {
            get { return mOriginal.UseOneLayer ? "Single Mat" : "Double Mat"; }
            set
            {
                mTemplate = null;
                if (BarConfiguration != value)
                {
                    UpdateTemplate();
                    mTemplate.UseOneLayer = value == "Single Mat";
                }
            }
        }

        /// <summary>
        /// Read-only for a single mat through IsPropertyReadOnly. If it is set while the
        /// reinforcement is not two-mat, the template becomes a plain copy with no change.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Clear distance between the outter reinforcing mat and the top of the wall/slab.")]
        [DisplayName("Top Cover")]
        [Category("Reinforcement (General)")]
        public double TopCover
        {
            get { return Reinf.GetTopCover(mThickness); }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(TopCover, value))
                {
                    UpdateTemplate();
                    
                    if (Reinf is TwoMatReinforcement reinfValues)
                    {
                        mTemplate.Reinforcement = reinfValues.WithTopCover(value);
                    }
                }
            }
        }

        /// <summary>
        /// Both two-mat and single-mat reinforcement accept a bottom cover; any other reinforcement
        /// type leaves the template as an unchanged copy.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Clear distance between the outter reinforcing mat and the bottom of the wall/slab.")]
        [Category("Reinforcement (General)")]
        [DisplayName("Bottom Cover")]
        public double BottomCover
        {
            get { return Reinf.GetBottomCover(mThickness); }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(BottomCover, value))
                {
                    UpdateTemplate();

                    if (Reinf is TwoMatReinforcement reinfValues)
                    {
                        mTemplate.Reinforcement = reinfValues.WithBottomCover(value);
                    }
                    else if (Reinf is SingleMatReinforcement reinfValues2)
                    {
                        mTemplate.Reinforcement = reinfValues2.WithBottomCover(value);
                    }
                }
            }
        }

        /// <summary>
        /// Its edits reach a template only when the Template getter compares them through GetReinf.
        /// </summary>
        public UISlabBars Bars { get { return mBars; } }

        /// <summary>
        /// The top- and bottom-mat categories are visible only for two mats, and the single-mat
        /// category only for one, as Visible decides.
        /// </summary>
        [Description("Are the x-direction bars the top layer (local +z side) of the mat?")]
        [Category("Reinforcement (Top Mat)")]
        [DisplayName("Are x-bars Top Layer?")]
        [BooleanText("Yes", "No")]
        public bool AreTopMatXBarsTopLayer
        {
            // Reads false when the reinforcement is not two-mat.
            get { return GetDoubleMatOrientation(true); }
            set
            {
                mTemplate = null;
                if (AreTopMatXBarsTopLayer != value)
                {
                    UpdateTemplate();
                    SetDoubleMatOrientation(value, true);
                }
            }
        }

        [Category("Reinforcement (Bottom Mat)")]
        [DisplayName("Are x-bars Top Layer?")]
        [Description("Are the x-direction bars the top layer (local +z side) of the mat?")]
        [BooleanText("Yes", "No")]
        public bool AreBottomMatXBarsTopLayer
        {
            get { return GetDoubleMatOrientation(false); }
            set
            {
                mTemplate = null;
                if (AreBottomMatXBarsTopLayer != value)
                {
                    UpdateTemplate();
                    SetDoubleMatOrientation(value, false);
                }
            }
        }

        [Category("Reinforcement (Single Mat)")]
        [BooleanText("Yes", "No")]
        [Description("Are the x-direction bars the top layer (local +z side) of the mat?")]
        [DisplayName("Are x-bars Top Layer?")]
        public bool AreSingleMatXBarsTopLayer
        {
            get { return GetSingleMatOrientation(); }
            set
            {
                mTemplate = null;
                if (AreSingleMatXBarsTopLayer != value)
                {
                    UpdateTemplate();
                    SetSingleMatOrientation(value);
                }
            }
        }
        #endregion

        /// <summary>
        /// Shown only for ACI 350 codes; its Template is what the Template getter compares against
        /// the original's environmental parameters.
        /// </summary>
        public UIEnviroParameters EnviroParameters
        {
            get { return mEnviroParameters; }
            private set { mEnviroParameters = value; }
        }

        /// <summary>
        /// Rules are checked in order, and the first one that applies decides. The mat-category
        /// check returns for any property in those categories, so the checks after it never see
        /// those properties. Every read uses the original, so visibility reflects the original
        /// rather than a pending template.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == "IsXVerticalDirection" &&
                MinimumSteelOption != MinimumSteelOption.Wall)
            { return false; }

            // Placement is meaningless when no minimum steel is used or when there is only one mat
            // to place it in.
            if (propertyName == "MinimumSteelPlacement")
            {
                if (MinimumSteelOption == MinimumSteelOption.None ||
                    mOriginal.UseOneLayer) { return false; }
            }

            if (propertyName == "CustomXRhoMin" &&
                MinimumSteelOption != MinimumSteelOption.UserSpecifiedRatio) { return false; }

            if (propertyName == "CustomYRhoMin" &&
                MinimumSteelOption != MinimumSteelOption.UserSpecifiedRatio) { return false; }

            if (propertyName == "CustomXVector" &&
                RebarXDirection != ETRebarXDirection.CUSTOM) { return false; }

            // Mat-specific categories follow the original's layer count, regardless of what the
            // base class would say.
            if (categoryName == "Reinforcement (Top Mat)" ||
                categoryName == "Reinforcement (Bottom Mat)")
            {
                return !mOriginal.UseOneLayer;
            }
            else if (categoryName == "Reinforcement (Single Mat)")
            {
                return mOriginal.UseOneLayer;
            }

            if (propertyName == "EnviroParameters")
            {
                return mOriginal.CodeType.IsACI350Spec();
            }

            if (propertyName == "HighSeismic")
            {
                return mOriginal.CodeType.IsACI318Spec() ||
                    mOriginal.CodeType.IsACI350Spec();
            }

            return base.Visible(propertyName, categoryName);
        }

        public override bool IsPropertyReadOnly(string propertyName)
        {
            // TopCover is read-only for a single mat, matching its setter, which changes only
            // two-mat reinforcement.
            if (propertyName == "TopCover") { return mOriginal.UseOneLayer; }

            return base.IsPropertyReadOnly(propertyName);
        }

        public override IEnumerable<IXRARIXPropertyInfo> BrowsableProperties()
        {
            // OrderBy is stable, so properties keep their base order within a group, and groups
            // with equal index, such as all unlisted categories at -1, keep their first-seen
            // order.
            return base.BrowsableProperties().GroupBy(p => p.Category)
                .OrderBy(category => mCategoryOrder.IndexOf(category.Key))
                .SelectMany(group => group);
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            // BarConfiguration offers exactly the two labels its getter produces and its setter
            // understands.
            if (propertyName == "BarConfiguration")
            {
                return new List<string> { "Double Mat", "Single Mat" };
            }

            return new List<string> { "work needed" };
        }

        /// <summary>
        /// Returns the label map for each enum-valued property; the lazy maps are built on the
        /// first request.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "MinimumSteelOption")
            {
                return mMinimumSteelOptionDictionary.Value;
            }

            if (propertyName == "MinimumSteelPlacement")
            {
                return mMinimumSteelPlacementDictionary.Value;
			}

            if (propertyName == "SpacingCheckOption")
            {
                return mSpacingCheckDictionary;
            }

            if (propertyName == "RebarXDirection")
            {
                return mReinforcementLayoutDictionary;
            }

            if (propertyName == "CodeType")
            {
                return mCodeTypeMap.Value;
            }

            // Checked after the named cases. Any other property whose name contains "size" in any
            // letter case gets a bar size map, metric or imperial according to the original's
            // UseMetricBars.
            if (propertyName.ToLower().Contains("size"))
            {
                return UseMetricBars ? MetricSizeMap : ImperialSizeMap;
            }

            return base.EnumConverter(propertyName);
        }

        public override string DisplayName(string propertyName)
        {
            // The label depends on the code: it is the code's flexural minimum-steel reference
            // followed by " Min Steel".
            if (propertyName == "CheckFlexuralAsMin") { return FlexuralAsMinReference() + " Min Steel"; }

            return base.DisplayName(propertyName);
        }

        public override string Description(string propertyName)
        {
            if (propertyName == "CheckFlexuralAsMin")
            {
                return Invariant($"Should the minimum steel requirements of {FlexuralAsMinReference()} be checked for flexural bars in tension?");
            }

            return base.Description(propertyName);
        }

        #region Helpers
        private string FlexuralAsMinReference() { return mOriginal.CodeType.FlexuralAsMinReference(); }

        /// <summary>
        /// Reads the x-on-top flag of the chosen mat, or false when the reinforcement is not
        /// two-mat.
        /// </summary>
        private bool GetDoubleMatOrientation(bool isTop)
        {
            var reinfValues = Reinf as TwoMatReinforcement;
            if (reinfValues == null) { return false; }
            else { return isTop ? reinfValues.Top.IsXOnTop : reinfValues.Bottom.IsXOnTop; }
        }

        /// <summary>
        /// Builds the chosen mat with x or y on top and stores it in the template's reinforcement,
        /// taking the other mat unchanged from the original. It needs mTemplate to exist, which the
        /// callers ensure through UpdateTemplate, and it does nothing for other reinforcement
        /// kinds.
        /// </summary>
        private void SetDoubleMatOrientation(bool isXTopLayer, bool isTopMat)
        {
            var reinfValues = Reinf as TwoMatReinforcement;
            if (reinfValues != null)
            {
                var newMat = isXTopLayer ?
                    isTopMat ? reinfValues.Top.WithXOnTop() : reinfValues.Bottom.WithXOnTop() :
                    isTopMat ? reinfValues.Top.WithYOnTop() : reinfValues.Bottom.WithYOnTop();
                mTemplate.Reinforcement = isTopMat ?
                    reinfValues.WithTopMat(newMat) : reinfValues.WithBottomMat(newMat);
            }
        }

        /// <summary>
        /// Reads false when the reinforcement is not single-mat.
        /// </summary>
        private bool GetSingleMatOrientation()
        {
            var reinfValues = Reinf as SingleMatReinforcement;
            return reinfValues != null && reinfValues.Mat.IsXOnTop;
        }

        /// <summary>
        /// Single-mat counterpart of SetDoubleMatOrientation, with the same requirement that
        /// mTemplate already exists.
        /// </summary>
        private void SetSingleMatOrientation(bool isXTopLayer)
        {
            var reinfValues = Reinf as SingleMatReinforcement;
            if (reinfValues != null)
            {
                var newMat = isXTopLayer ?
                    reinfValues.Mat.WithXOnTop() : reinfValues.Mat.WithYOnTop();
                mTemplate.Reinforcement = reinfValues.WithMat(newMat);
            }
        }

        /// <summary>
        /// Splits the original's reinforcement into the six-slot SlabBars. A single mat fills the
        /// first two slots and leaves the four mat slots null; otherwise, the reinforcement is read
        /// as two mats filling the last four slots, with the first two null.
        /// </summary>
        private SlabBars GetSlabBars()
        {
            var singleReinfValue = mOriginal.Reinforcement as SingleMatReinforcement;
            if (singleReinfValue != null)
            {
                return new SlabBars(singleReinfValue.Mat.XBars, singleReinfValue.Mat.YBars, null, null, null, null);
            }

            var reinfValue = mOriginal.Reinforcement as TwoMatReinforcement;
            return new SlabBars(null, null, reinfValue.Top.XBars, reinfValue.Top.YBars,
                                reinfValue.Bottom.XBars, reinfValue.Bottom.YBars);
        }

        /// <summary>
        /// Inverse of GetSlabBars: it puts the bars currently held in Bars back into a copy of the
        /// original reinforcement and keeps each mat's other settings. The Template getter compares
        /// the result with the original's reinforcement to detect bar edits.
        /// </summary>
        private ISlabReinforcement GetReinf()
        {
            var bars = Bars.Bars;
            var singleReinfValue = mOriginal.Reinforcement as SingleMatReinforcement;
            if (singleReinfValue != null)
            {
                var newMat = singleReinfValue.Mat.WithXBars(bars.SingleX).WithYBars(bars.SingleY);
                return singleReinfValue.WithMat(newMat);
            }

            var reinfValue = mOriginal.Reinforcement as TwoMatReinforcement;

            var topMat = reinfValue.Top.WithXBars(bars.TopX).WithYBars(bars.TopY);
            var bottomMat = reinfValue.Bottom.WithXBars(bars.BottomX).WithYBars(bars.BottomY);
            return reinfValue.WithTopMat(topMat).WithBottomMat(bottomMat);
        }
        #endregion
    }
}
