/*
 * Presents steel member design parameters as attributed properties for a grid-style editor, with
 * each property backed by a SteelParameters.Builder. Getters read current values from mOriginal.
 * Every setter first discards mTemplate, and only when the new value differs does it rebuild
 * mTemplate as a copy of mOriginal carrying that one change. Composite slab, deck and stud
 * settings live in CompositeBeamParameters, and torsion and bracing settings live in their own
 * objects; all three are changed through With methods. The Category, Visible, EnumConverter,
 * CategoryStartsExpanded and GetOrderedCategories overrides reshape the grid from the composite
 * flag, the construction type and the specification edition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.Immutable;
using IXRARIX.Core;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using SteelParameters = IXRARIX.Design.Members.Steel.SteelParameters;
using IXRARIX.Data.Shapes.Database;
using t = System.Enum;
using IXRARIX.Design.Members.Model;

namespace IXRARIX.Design.Members.Steel
{
    /// <summary>
    /// Edits one SteelParameters.Builder. mOriginal holds the current values and mTemplate holds at
    /// most one pending single-property change built from it.
    /// </summary>
    [DisplayName("Steel Design")]
    public class UISteelParameters : UIDesignParameters<SteelParameters.Builder>
    {
        /// <summary>
        /// Each map is wrapped in Lazy, so its dictionary is built by MakeLazyMap only when
        /// EnumConverter first asks for it. Each map pairs the listed enum values with the text
        /// from the given Name function.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, t>> mCodeTypeMap
            = MakeLazyMap<SteelCodes.Specification>(SteelCodes.Specifications, s => SteelCodes.Name(s));

        private static readonly Lazy<IReadOnlyDictionary<string, t>> mConcreteWeightMap
            = MakeLazyMap<ConcreteWeight>(SteelParameterEnums.ConcreteWeights, cw => SteelParameterEnums.Name(cw));

        private static readonly Lazy<IReadOnlyDictionary<string, t>> mDeckTypeMap
            = MakeLazyMap<MetalDeck>(SteelParameterEnums.MetalDecks, md => SteelParameterEnums.Name(md));

        private static readonly Lazy<IReadOnlyDictionary<string, t>> mBoundaryConditionMap
            = MakeLazyMap<TorsionBC>(SteelParameterEnums.TorsionBCs, tbc => SteelParameterEnums.Name(tbc));

        private static readonly Lazy<IReadOnlyDictionary<string, t>> mSeismicCompactMap
            = MakeLazyMap<SeismicCompact2005>(SteelParameterEnums.SeismicCompact2005Types, sc => SteelParameterEnums.Name(sc));

        /// <summary>
        /// This map serves the SeismicCompact2010 property, whose type is SeismicDuctility2010,
        /// even though its name suggests the 2005-style compactness map above.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, t>> mSeismicCompact2010Map
            = MakeLazyMap<SeismicDuctility2010>(SteelParameterEnums.SeismicDuctilityTypes, sd => SteelParameterEnums.Name(sd));

        private static readonly Lazy<IReadOnlyDictionary<string, t>> mCompositeConstructionMap
            = MakeLazyMap<CompositeConstructionType>(SteelParameterEnums.CompositeConstructionTypes, i => SteelParameterEnums.Name(i));

        /// <summary>
        /// Starts the pending change from a fresh builder copied from mOriginal, so only the one
        /// change a setter applies next differs from the current parameters.
        /// </summary>
        protected override void UpdateTemplate()
        {
            mTemplate = new SteelParameters.Builder(mOriginal);
        }

        /// <summary>
        /// The live-load reduction values are only handed on to the base class; nothing in this
        /// class reads them.
        /// </summary>
        public UISteelParameters(SteelParameters.Builder parameters, IEnumerable<double> LLReductions) 
            : base(parameters, LLReductions)
        { }

        /// <summary>
        /// Applies all four deck values from a database profile as one template change. Calling the
        /// four Deck setters in turn would not work, because each setter nulls mTemplate and
        /// rebuilds it from mOriginal, so only the last value would survive.
        /// </summary>
        public void SetDeckProperties(SteelDeck deck)
        {
            UpdateTemplate();
            mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithDeckRibHeight(deck.RibHeight)
                .WithDeckRibWidth(deck.RibWidth)
                .WithDeckRibSpacing(deck.RibSpacing)
                .WithDeckWeight(deck.Weight);
        }

        /// <summary>
        /// Replaces the stud definition in one step, in the same way as SetDeckProperties. The
        /// composite parameters are taken from mOriginal, not from any earlier pending template.
        /// </summary>
        public void SetStudParameters(StudParameters studs)
        {
            UpdateTemplate();
            mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithStuds(studs);
        }

        [Category("Change This")]
        [DisplayName("Specification")]
        [Description("The specification used for code checks and design.")]
        public SteelCodes.Specification CodeType
        {
            get => mOriginal.CodeType;
            // Every setter in this class follows the same steps: clear mTemplate, compare against
            // the getter (which reads mOriginal), and build a new template only on a real change.
            set
            {
                // The template is cleared before the comparison, so setting a value equal to the
                // current one leaves mTemplate null rather than keeping an earlier pending change.
                mTemplate = null;
                // The comparison uses the getter, which reads mOriginal. A value set here is held
                // only in mTemplate and is not reflected by this getter.
                if (CodeType != value)
                {
                    UpdateTemplate();
                    mTemplate.CodeType = value;
                }
            }
        }

        [Category("Change This")]
        [DisplayName("Composite Beam?")]
        [Description("Is the member intended to be a composite beam?")]
        [BooleanText("Yes", "No")]
        public bool IsCompositeBeam
        {
            // Composite status is not a stored flag. It is true exactly when mOriginal carries
            // CompositeBeamParameters.
            get => mOriginal.CompositeBeamParameters != null;
            set
            {
                mTemplate = null;
                if (IsCompositeBeam != value)
                {
                    UpdateTemplate();
                    // Turning composite on installs the preferred composite parameters. Turning it
                    // off removes them, after which the slab and deck getters fall back to
                    // CompositeBeamParameters.Default.
                    mTemplate.CompositeBeamParameters = value ? CompositeBeamParameters.GetPrefered() : null;
                }
            }
        }

        /// <summary>
        /// This shares its display name with SeismicCompact2010. Visible shows this one only for
        /// AISC 2005 specifications and the other for later editions, so the grid lists one
        /// "Seismic Compactness" row.
        /// </summary>
        [DisplayName("Seismic Compactness")]
        [Description("Specify whether sections should be checked for seismic compactness per the AISC" + "\r\n" +
                     "Seismic Provisions (341). Special Moment Frame and Buckling-Restrained Braced " + "\r\n" +
                     "Frame systems have special compactness criteria.")]
        [Category("Change This")]
        public SeismicCompact2005 SeismicCompact
        {
            get => mOriginal.SeismicCompact2005;
            set
            {
                mTemplate = null;
                if (SeismicCompact != value)
                {
                    UpdateTemplate();
                    mTemplate.SeismicCompact2005 = value;
                }
            }
        }

        [DisplayName("Seismic Compactness")]
        [Description("Specify whether sections should be checked for seismic compactness per the AISC" + "\r\n" +
                     "Seismic Provisions (341).")]
        [Category("Change This")]
        public SeismicDuctility2010 SeismicCompact2010
        {
            get => mOriginal.SeismicDuctileType;
            set
            {
                mTemplate = null;
                if (SeismicCompact2010 != value)
                {
                    UpdateTemplate();
                    mTemplate.SeismicDuctileType = value;
                }
            }
        }

        /// <summary>
        /// The Units attribute gives a unitless range of 1.0 to 2.0. This class itself does no
        /// range checking.
        /// </summary>
        [DisplayName("  Material Ry")]
        [Category("Change This")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 1.0, 2.0)]
        [Description("Ratio of the expected yield stress to the specified minimum yield stress, Fy")]
        public double MaterialRy
        {
            get => mOriginal.MaterialRy;
            set
            {
                mTemplate = null;
                // Doubles are compared through DoubleUtility.Equals instead of !=, and the result
                // decides whether a change is recorded.
                if (!DoubleUtility.Equals(MaterialRy, value))
                {
                    UpdateTemplate();
                    mTemplate.MaterialRy = value;
                }
            }
        }

        [Category("Change This")]
        [DisplayName("Check Constrained Axis FTB?")]
        [Description("Should the limit state of Constrained Axis Flexural-Torsional Buckling be checked?" + "\r\n"
                   + "This Limit State only applies to I-shaped members with minor-axis lateral bracing at the flange. See AISC 360 Section E4.(d)")]
        [BooleanText("Yes", "No")]
        public bool CheckConstrainedFTB
        {
            get => mOriginal.CheckConstrainedFTB;
            set
            {
                mTemplate = null;
                if (CheckConstrainedFTB != value)
                {
                    UpdateTemplate();
                    mTemplate.CheckConstrainedFTB = value;
                }
            }
        }

        /// <summary>
        /// Gives the slab, deck and construction getters values to show when the member is not
        /// composite. For example, with no composite parameters Fc reads
        /// CompositeBeamParameters.Default.Fc.
        /// </summary>
        private CompositeBeamParameters CompositeParams => mOriginal.CompositeBeamParameters ?? CompositeBeamParameters.Default;
        [DisplayName("Construction Type")]
        [Category("Concrete Slab")]
        [Description("Define the pre-composite demands (strength and deflection) for the beam-slab system." + "\n"
                + "Shored: The beam is continuously shored during construction resulting in no pre-composite demands." + "\n"
                + "Unshored (Approximate): Calculate the pre-composite demands using a simple-span beam model loaded uniformly by the weight of the beam, slab, and deck." + "\n"
                + "Unshored (Defined Loads): Use the analysis results from load combinations marked as 'Construction' to determine pre-composite demands.")]
        public CompositeConstructionType ConstructionType
        {
            get => CompositeParams.ConstructionType;
            set
            {
                mTemplate = null;
                if (ConstructionType != value)
                {
                    UpdateTemplate();
                    // The setters build on mOriginal.CompositeBeamParameters directly, not on the
                    // CompositeParams fallback. They therefore apply to the member's own composite
                    // parameters and do not bring in Default values.
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithConstructionType(value);
                }
            }
        }

        [DisplayName("Strength, f'c")]
        [Category("Concrete Slab")]
        [Description("Specifies the 28-day compressive strength of the concrete.")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Fc
        {
            get => CompositeParams.Fc;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Fc, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithFc(value);
                }
            }
        }

        [DisplayName("Thickness")]
        [Category("Concrete Slab")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Specifies the slab height, as measured from the top of the slab to the top of the steel beam.")]
        public double SlabThickness
        {
            get => CompositeParams.SlabThickness;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(SlabThickness, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithSlabThickness(value);
                }
            }
        }

        [DisplayName("Weight")]
        [Category("Concrete Slab")]
        [Description("Selects from typical concrete unit weights.  Normal-weight concrete is the default.  " + "\r\n" +
                     "Lightweight concrete may reduce shear stud capacities.")]
        public ConcreteWeight ConcreteWeight
        {
            get => CompositeParams.ConcreteWeight;
            set
            {
                mTemplate = null;
                if (this.ConcreteWeight != value)
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithConcreteWeight(value);
                }
            }
        }

        [DisplayName("Beam Spacing")]
        [Category("Concrete Slab")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Defines the distance between adjacent beams.  Effective slab width is based on this value." + "\r\n" +
                     "You should conservatively use the smallest applicable distance.")]
        public double BeamSpacing
        {
            get => CompositeParams.BeamSpacing;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(BeamSpacing, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithBeamSpacing(value);
                }
            }
        }

        [Category("Concrete Slab")]
        [DisplayName("Is Spandrel?")]
        [Description("If members in this group are spandrel beams (at the edge of the slab), check this box and" + "\r\n" +
                                "enter the slab overhang below.")]
        [BooleanText("Yes", "No")]
        public bool IsSpandrel
        {
            get => CompositeParams.IsSpandrel;
            set
            {
                mTemplate = null;
                if (IsSpandrel != value)
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithIsSpandrel(value);
                }
            }
        }

        [DisplayName("  Overhang")]
        [Description("Specifies the distance from the centerline of the beam to the edge of the slab for spandrel beams." + "\r\n"
                   + "This value is used in determining the effective width of the slab.")]
        [Category("Concrete Slab")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double SpandrelOverhang
        {
            get => CompositeParams.EdgeDistance;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(SpandrelOverhang, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithEdgeDistance(value);
                }
            }
        }

        /// <summary>
        /// Returns only fixed label text for a DialogControl row. No stud value is stored or
        /// changed through this property.
        /// </summary>
        [Category("Deck and Anchors")]
        [DisplayName("Anchors")]
        [Description("Click to define the anchor parameters.")]
        [DialogControl]
        public String StudParameters => "Define...";

        /// <summary>
        /// The null-conditional yields null when the member has no composite parameters. Visible
        /// also hides this row in that case.
        /// </summary>
        [Category("Deck and Anchors")]
        [DisplayName("  Type")]
        [Description("The stud Type, Length, and Number of transverse rows.")]
        public String StudText => mOriginal.CompositeBeamParameters?.Studs.PrintStuds;

        [Category("Deck and Anchors")]
        [DisplayName("  Spacing")]
        [Description("The number of equal member divisions and the corresponding stud spacing values.")]
        public String StudSpacingText => mOriginal.CompositeBeamParameters?.Studs.PrintSpacing;

        [Category("Deck and Anchors")]
        [DisplayName("Deck Type")]
        [Description("Selects whether or not there is a metal deck and the deck's orientation.  This choice" + "\r\n" +
                     "affects shear stud capacities, size and spacing requirements.")]
        public MetalDeck DeckType
        {
            get => CompositeParams.DeckType;
            set
            {
                mTemplate = null;
                if (DeckType != value)
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithDeckType(value);
                }
            }
        }
        /// <summary>
        /// Returns fixed label text for a DialogControl row. Deck values chosen from the database
        /// arrive through SetDeckProperties.
        /// </summary>
        [DisplayName("  Database Profile")]
        [Category("Deck and Anchors")]
        [Description("Select deck properties from the steel deck database.")]
        [DialogControl]
        public String DatabaseDeckProfile => "Select...";

        [DisplayName("  Rib Height")]
        [Category("Deck and Anchors")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Total height, or depth, of the metal deck.  This height reduces the effective thickness of the slab.")]
        public double DeckRibHeight
        {
            get => CompositeParams.DeckRibHeight;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(DeckRibHeight, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithDeckRibHeight(value);
                }
            }
        }

        [DisplayName("  Rib Width")]
        [Category("Deck and Anchors")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Specifies the average rib width of the metal deck.  You may enter the haunch width" + "\r\n" +
                     "if the deck is split over the beam.")]
        public double DeckRibWidth
        {
            get => CompositeParams.DeckRibWidth;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(DeckRibWidth, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithDeckRibWidth(value);
                }
            }
        }

        [DisplayName("  Rib Spacing")]
        [Category("Deck and Anchors")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Specifies the rib spacing of the metal deck.")]
        public double DeckRibSpacing
        {
            get => CompositeParams.DeckRibSpacing;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(DeckRibSpacing, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithDeckRibSpacing(value);
                }
            }
        }

        [DisplayName("  Deck Weight")]
        [Category("Deck and Anchors")]
        [Units(ETUnit.PRESSURE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("The weight of the metal decking.")]
        public double DeckWeight
        {
            get => CompositeParams.DeckWeight;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(DeckWeight, value))
                {
                    UpdateTemplate();
                    mTemplate.CompositeBeamParameters = mOriginal.CompositeBeamParameters.WithDeckWeight(value);
                }
            }
        }

        [Category("Overrides")]
        [DisplayName("Override Fy?")]
        [Description("Specify a Fy value to use in all checks, and ignore material Fy defined in the model " + "\r\n" +
                     "and the design material.  (If you have mill certification that a material yield is " + "\r\n" +
                     "greater than the minimum you may be able to use the extra capacity.)")]
        [BooleanText("Yes", "No")]
        public bool OverrideFy
        {
            // The override flag is derived from whether Fy has a value. Clearing it removes the
            // override entirely rather than keeping a stored number.
            get => mOriginal.Fy.HasValue;
            set
            {
                mTemplate = null;
                if (OverrideFy != value)
                {
                    UpdateTemplate();
                    // Enabling the override stores 36. When it is disabled, the Fy getter below
                    // shows 50.0, but Visible hides that row while no override exists.
                    mTemplate.Fy = value ? (double?)36 : null;
                }
            }
        }

        [Category("Overrides")]
        [DisplayName(" Fy")]
        [Description("Enter a yield stress to use for material properties instead of the minimum yield stress" + "\r\n" +
                     "specified in the database material.  This is an optional override.")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Fy
        {
            // The 50.0 is only what the hidden Fy row reads when no override is stored.
            get => mOriginal.Fy ?? 50.0;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Fy, value))
                {
                    UpdateTemplate();
                    mTemplate.Fy = value;
                }
            }
        }

        [Category("Overrides")]
        [DisplayName("Override Cb?")]
        [Description("Disables the automatic determination of Cb.  In situations where beams are split into " + "\r\n" +
                     "multiple elements, Cb may be conservatively determined in the software.  Checking this" + "\r\n" +
                     "allows you to perform your own calculation.")]
        [BooleanText("Yes", "No")]
        public bool OverrideCb
        {
            get => mOriginal.Cb.HasValue;
            set
            {
                mTemplate = null;
                if (OverrideCb != value)
                {
                    UpdateTemplate();
                    // Enabling the override seeds Cb with 1, which equals the 1.0 the Cb getter
                    // shows when no override is stored, so the shown value does not jump.
                    mTemplate.Cb = value ? 1 : (double?)null;
                }
            }
        }

        [DisplayName(" Cb")]
        [Description("The Bending Coefficient (Cb), which depends on the moment gradient along the member.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Overrides")]
        public double Cb
        {
            // The Cb row is shown only for a non-composite member with an override (see Visible),
            // so this default is normally not displayed.
            get => mOriginal.Cb ?? 1.0;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Cb, value))
                {
                    UpdateTemplate();
                    mTemplate.Cb = value;
                }
            }
        }

        [Category("Overrides")]
        [DisplayName("Override HSS t_des?")]
        [Description("Allows for the HSS design wall thickness, t_des, to be overridden." + "\r\n"
                   + "This setting is ignored for shapes that do not have a rectangular tube or pipe profile.")]
        [BooleanText("Yes", "No")]
        public bool OverrideHSStdes
        {
            get => mOriginal.HSStdes.HasValue;
            set
            {
                mTemplate = null;
                if (OverrideHSStdes != value)
                {
                    UpdateTemplate();
                    // The HSS wall thickness override is seeded with 0.01, matching the getter's
                    // fallback below. The number is in the small-length units declared on HSStdes.
                    mTemplate.HSStdes = value ? 0.01 : (double?)null;
                }
            }
        }

        [Category("Overrides")]
        [DisplayName(" HSS t_des")]
        [Description("The HSS design wall thickness, t_des, to be used in calculations involving wall thickness." + "\r\n"
                   + "Note, this does not affect overall section properties of the shape.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double HSStdes
        {
            get => mOriginal.HSStdes ?? 0.01;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(HSStdes, value))
                {
                    UpdateTemplate();
                    mTemplate.HSStdes = value;
                }
            }
        }

        [DisplayName("Advanced Torsion")]
        [Category("Overrides")]
        [Description("Calculate warping stresses for torsion.")]
        [BooleanText("Yes", "No")]
        public bool AdvancedTorsionCheck
        {
            // Torsion settings are read from and replaced through mOriginal.TorsionParameters with
            // With methods, just as composite settings are.
            get => mOriginal.TorsionParameters.PerformAdvancedTorsion;
            set
            {
                mTemplate = null;
                if (AdvancedTorsionCheck != value)
                {
                    UpdateTemplate();
                    mTemplate.TorsionParameters = mOriginal.TorsionParameters.WithAdvancedTorsionCheck(value);
                }
            }
        }

        [DisplayName(" Start Boundary")]
        [Category("Overrides")]
        [Description("Specify the type of warping restraint at the start of the member.")]
        public TorsionBC StartTorsionBC
        {
            get => mOriginal.TorsionParameters.StartBC;
            set
            {
                mTemplate = null;
                if (StartTorsionBC != value)
                {
                    UpdateTemplate();
                    mTemplate.TorsionParameters = mOriginal.TorsionParameters.WithStartBC(value);
                }
            }
        }

        [DisplayName(" End Boundary")]
        [Category("Overrides")]
        [Description("Specify the type of warping restraint at the end of the member.")]
        public TorsionBC EndTorsionBC
        {
            get => mOriginal.TorsionParameters.EndBC;
            set
            {
                mTemplate = null;
                if (EndTorsionBC != value)
                {
                    UpdateTemplate();
                    mTemplate.TorsionParameters = mOriginal.TorsionParameters.WithEndBC(value);
                }
            }
        }

        [DisplayName("Lateral Top (+y)")]
        [Category("Torsional Bracing")]
        [Description("Do the braces at the specified locations provide torsional restraint?" + "\r\n" +
                     "This is used to determine the Torsional Unbraced Length")]
        [BooleanText("Torsion Restrained", "Torsion Unrestrained")]
        public bool TopBraceIsTorsion
        {
            // Each torsional bracing flag asks the bracing object about one BraceLocation, and its
            // setter replaces the whole bracing with that single location changed.
            get => mOriginal.Bracing.IsTorsionalRestraint(BraceLocation.TopLateral);
            set
            {
                mTemplate = null;
                if (TopBraceIsTorsion != value)
                {
                    UpdateTemplate();
                    mTemplate.Bracing = mOriginal.Bracing.WithTorsionalRestraint(BraceLocation.TopLateral, value);
                }
            }
        }

        [DisplayName("Lateral Bottom (-y)")]
        [Category("Torsional Bracing")]
        [Description("Do the braces at the specified locations provide torsional restraint?" + "\r\n" +
                     "This is used to determine the Torsional Unbraced Length")]
        [BooleanText("Torsion Restrained", "Torsion Unrestrained")]
        public bool BottomBraceIsTorsion
        {
            get => mOriginal.Bracing.IsTorsionalRestraint(BraceLocation.BottomLateral);
            set
            {
                mTemplate = null;
                if (BottomBraceIsTorsion != value)
                {
                    UpdateTemplate();
                    mTemplate.Bracing = mOriginal.Bracing.WithTorsionalRestraint(BraceLocation.BottomLateral, value);
                }
            }
        }

        [DisplayName("Strong (z)")]
        [Category("Torsional Bracing")]
        [Description("Do the braces at the specified locations provide torsional restraint?" + "\r\n" +
                     "This is used to determine the Torsional Unbraced Length")]
        [BooleanText("Torsion Restrained", "Torsion Unrestrained")]
        public bool StrongBraceIsTorsion
        {
            get => mOriginal.Bracing.IsTorsionalRestraint(BraceLocation.Strong);
            set
            {
                mTemplate = null;
                if (StrongBraceIsTorsion != value)
                {
                    UpdateTemplate();
                    mTemplate.Bracing = mOriginal.Bracing.WithTorsionalRestraint(BraceLocation.Strong, value);
                }
            }
        }

        /// <summary>
        /// Returns the display-name-to-enum table for enum-typed properties. Any property not
        /// listed falls through to the base class.
        /// </summary>
        public override IReadOnlyDictionary<string, t> EnumConverter(string propertyName)
        {
            if (propertyName == nameof(CodeType)) return mCodeTypeMap.Value;
            // Start and end boundary conditions use the same TorsionBC value set, so they share
            // one map.
            if (propertyName == nameof(StartTorsionBC) || 
                propertyName == nameof(EndTorsionBC)) return mBoundaryConditionMap.Value;
            if (propertyName == nameof(ConstructionType)) return mCompositeConstructionMap.Value;
            
            if (propertyName == nameof(ConcreteWeight)) return mConcreteWeightMap.Value;
            if (propertyName == nameof(DeckType)) return mDeckTypeMap.Value;
            if (propertyName == nameof(SeismicCompact)) return mSeismicCompactMap.Value;
            if (propertyName == nameof(SeismicCompact2010)) return mSeismicCompact2010Map.Value;
            return base.EnumConverter(propertyName);
        }

        /// <summary>
        /// Takes the category from the base class and renames it by composite status. "Change This"
        /// becomes "Composite Beam" or "Steel", and "Bracing" becomes "Bracing (Pre-composite)" for
        /// composite members. These names match entries in mCategoryOrder.
        /// </summary>
        public override string Category(string propertyName)
        {
            var str = base.Category(propertyName);
            if (str == "Change This") return IsCompositeBeam ? "Composite Beam" : "Steel";
            if (str == "Bracing" && IsCompositeBeam) return str + " (Pre-composite)";
            return str;
        }

        /// <summary>
        /// The checks run in order and the first match returns, so category-wide rules come before
        /// property rules. A property in a hidden category never reaches its own rule.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            // Torsional bracing is shown only for non-composite members. Returning here also keeps
            // this category out of the broader "Bracing" check below.
            if (categoryName == "Torsional Bracing") return !IsCompositeBeam;
            // A shored composite beam hides every other bracing category. For example, composite
            // with ShoredBeam makes "Bracing (Pre-composite)" return false.
            if (categoryName.Contains("Bracing") && IsCompositeBeam
                && ConstructionType == CompositeConstructionType.ShoredBeam) return false;
            // Referenced by string because this property is not declared in this class. It is
            // shown only for non-composite members.
            if (propertyName == "StrongBraceType") return !IsCompositeBeam;

            // For a composite member the slab and deck categories do not return here. Control
            // falls through to the property checks below, such as SpandrelOverhang and the deck
            // rows.
            if (categoryName == "Concrete Slab" || categoryName == "Deck and Anchors")
                if (!IsCompositeBeam) return false;
            // The weak-axis deflection settings must pass both tests: the member must be
            // non-composite and the base class must also allow the row.
            if (propertyName == nameof(WeakDeflectionType) ||
                propertyName == nameof(LiveDeflectionLimitWeak) ||
                propertyName == nameof(WindOrSnowDeflectionLimitWeak) ||
                propertyName == nameof(DeadPlusLiveDeflectionLimitWeak) ||
                propertyName == nameof(OtherDeflectionLimitWeak))
                return !IsCompositeBeam && base.Visible(propertyName, categoryName);

            // The value rows Fy, Cb and HSStdes are shown only while their override holds a value,
            // so switching an Override flag on makes its value row appear.
            if (propertyName == "Fy") return mOriginal.Fy.HasValue;
            // Cb stays hidden for composite members even when an override is stored.
            if (propertyName == nameof(Cb)) return !IsCompositeBeam && mOriginal.Cb.HasValue;
            if (propertyName == nameof(HSStdes)) return mOriginal.HSStdes.HasValue;
            if (propertyName == nameof(AdvancedTorsionCheck)) return !IsCompositeBeam;
            if (propertyName == nameof(StartTorsionBC) || 
                propertyName == nameof(EndTorsionBC))
                return !IsCompositeBeam && AdvancedTorsionCheck;
            // The edition checks choose one of the two seismic rows: 2005 shows SeismicCompact,
            // while 2010, 2016 and 2022 show SeismicCompact2010.
            if (propertyName == nameof(SeismicCompact)) return mOriginal.CodeType.IsAISC2005();
            if (propertyName == nameof(SeismicCompact2010)) return mOriginal.CodeType.IsAISC2010()
                                    || mOriginal.CodeType.IsAISC2016() || mOriginal.CodeType.IsAISC2022();
            // MaterialRy shows for every AISC 2016 specification. For AISC 2022 it shows only when
            // the seismic ductility type is not DuctilityNotApplicable, and for other editions it
            // is hidden.
            if (propertyName == nameof(MaterialRy)) return mOriginal.CodeType.IsAISC2016()
                               || (mOriginal.CodeType.IsAISC2022() && mOriginal.SeismicDuctileType != SeismicDuctility2010.DuctilityNotApplicable);
            if (propertyName == nameof(CheckConstrainedFTB)) return mOriginal.CodeType.IsAISC2016() || mOriginal.CodeType.IsAISC2022();
            // The overhang row appears only for a composite spandrel beam. It reads
            // CompositeParams, which is the member's own composite data once IsCompositeBeam is
            // true.
            if (propertyName == nameof(SpandrelOverhang)) return IsCompositeBeam && CompositeParams.IsSpandrel;
            // The deck profile and dimension rows are hidden when the deck type is NoDeck, since
            // there are no rib values to edit.
            if (propertyName == nameof(DatabaseDeckProfile) ||
                propertyName == nameof(DeckRibHeight) ||
                propertyName == nameof(DeckRibWidth) ||
                propertyName == nameof(DeckRibSpacing) ||
                propertyName == nameof(DeckWeight)) return IsCompositeBeam && CompositeParams.DeckType != MetalDeck.NoDeck;
            // The stud rows depend only on composite status. They are shown whatever the deck
            // type.
            if (propertyName == nameof(StudParameters) ||
                propertyName == nameof(StudText) ||
                propertyName == nameof(StudSpacingText)) return IsCompositeBeam;
            // Anything not matched above, including properties in the slab and deck categories
            // without their own rule, uses the base visibility.
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Only the listed names are decided here. "Composite Beam", "Concrete Slab" and "Deck and
        /// Anchors" fall through to the base class.
        /// </summary>
        public override bool CategoryStartsExpanded(string categoryName)
        {
            if (categoryName == "Steel") return true;
            // "Bracing" and "Bracing (Pre-composite)" start expanded, while "Torsional Bracing"
            // starts collapsed.
            if (categoryName.Contains("Bracing")) return !categoryName.Contains("Torsional");
            if (categoryName == "Deflections - Strong (dy)") return true;
            if (categoryName == "Deflections - Weak (dz)") return true;
            if (categoryName == "Axial") return false;
            if (categoryName == "Size Constraints") return true;
            if (categoryName == "Overrides") return false;
            return base.CategoryStartsExpanded(categoryName);
        }

        /// <summary>
        /// Every call returns the same static list, so the category order does not depend on
        /// composite status. Hidden categories simply do not appear.
        /// </summary>
        public override ImmutableList<string> GetOrderedCategories() => mCategoryOrder;
        /// <summary>
        /// Lists both the renamed forms from Category ("Steel", "Composite Beam", "Bracing
        /// (Pre-composite)") and the plain names, so the order covers composite and non-composite
        /// members alike.
        /// </summary>
        private static readonly ImmutableList<string> mCategoryOrder = ImmutableList<string>.Empty
            .Add("Steel")
            .Add("Composite Beam")
            .Add("Bracing")
            .Add("Bracing (Pre-composite)")
            .Add("Torsional Bracing")
            .Add("Deflections - Strong (dy)")
            .Add("Deflections - Weak (dz)")
            .Add("Concrete Slab")
            .Add("Deck and Anchors")
            .Add("Axial")
            .Add("Size Constraints")
            .Add("Overrides");
    }
}
