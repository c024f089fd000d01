/*
 * Presents the wood design parameters of a member group as property-grid rows. Getters read the
 * stored WoodParameters.Builder in mOriginal, and setters stage each edit in a new builder held in
 * mTemplate. Every setter first clears mTemplate. Only when the entered value differs from the
 * current one does it call UpdateTemplate and change that single field on the copy, so a no-op
 * edit leaves mTemplate null. Fields nested in Configuration or CData are changed through their
 * With methods, and the result is assigned back to the builder. The overrides near the end feed
 * the grid its enum maps, drop-down lists, row visibility, category names, collapse state and
 * category order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using System.Linq;

namespace IXRARIX.Design.Members.Wood
{

    /// <summary>
    /// Binds the generic grid base to WoodParameters.Builder, so mOriginal and mTemplate are wood
    /// builders throughout this class.
    /// </summary>
    [DisplayName("Wood Design"),]
    public class UIWoodParameters : UIDesignParameters<WoodParameters.Builder>
    {
        /// <summary>
        /// Both arguments go unchanged to the base constructor. The class declares no instance
        /// fields of its own; everything else is either computed from mOriginal on each read or
        /// held in static maps and lists.
        /// </summary>
        public UIWoodParameters(WoodParameters.Builder parameters, IEnumerable<double> LLReductions) : base(parameters, LLReductions) {
        }

        #region Property values.

        /// <summary>
        /// The drop-down labels for this enum come from mSpecificationMap through EnumConverter.
        /// The getter reads the stored CodeType, so the row shows the stored value rather than a
        /// pending edit.
        /// </summary>
        [DisplayName("Specification"),
         Category("Wood"),
         Description("The specification used for code checks and design.")]
        public WoodCodes.Specification Specification { 
            get => mOriginal.CodeType; 
            set { 
                // Clearing first means any builder left by an earlier edit is discarded, so an
                // unchanged value ends with mTemplate null rather than holding an older staged
                // change.
                mTemplate = null;
                if ( mOriginal.CodeType != value ) { 
                    // UpdateTemplate must run before the assignment: it replaces the null set just
                    // above with a builder copied from mOriginal, and writing to mTemplate first
                    // would dereference null.
                    UpdateTemplate(); 
                    mTemplate.CodeType = value;
                }
            }
        }

        #endregion
 
        #region Configuration properties.

        /// <summary>
        /// Stored in Configuration rather than on the builder directly. Visible also reads this
        /// flag to decide whether the BoltCount and BoltHoleDiameter rows appear.
        /// </summary>
        [Category("Configuration"),
         DisplayName("Has Bolt Holes"),
         Description("This allows you to specify the existence of bolt holes in the member.  Note that \r\n" +
                     "the bolt holes affect axial checks only (pure axial and combined axial + bending).  \r\n" +
                     "It is assumed that the bolts go through the width of the member (‘b’ dimension) and \r\n" +
                     "not the depth.  It is also assumed that all bolt holes are at the same section.  \r\n" +
                     "A third assumption is that the section is rectangular.  This option should not be \r\n" +
			         "used for shape groups with circular or other non-rectangular cross sections."),
         BooleanText("Yes", "No")]
        public bool HasBoltHoles {
            // mConfig is shorthand for mOriginal.Configuration, so the flag shown is the stored
            // one.
            get => mConfig.UseBoltHoleReduction;
            set {
                mTemplate = null;
                if ( mConfig.UseBoltHoleReduction != value ) {
                    UpdateTemplate();
                    // The builder's whole Configuration is replaced by a value built from the
                    // stored configuration. Because UpdateTemplate rebuilds from mOriginal on
                    // every call, a staged template carries only the most recent change, and an
                    // earlier Configuration edit that was not yet stored is not merged in.
                    mTemplate.Configuration = mConfig.WithBoltHoleReduction(value);
                }
            }
        }

        /// <summary>
        /// Shown only while HasBoltHoles is Yes (see Visible). The integer is compared exactly, so
        /// re-entering the same count leaves mTemplate null.
        /// </summary>
        [Category("Configuration"),
         IntValueRange(0, false),
         DisplayName("  # bolts"),
         Description("Specify the number of bolt holes through the member.")]
        public int BoltCount {
            get => mConfig.NumBolts;
            set { 
                mTemplate = null;
                  if ( mConfig.NumBolts != value ) {
                      UpdateTemplate();
                      mTemplate.Configuration = mConfig.WithNumBolts(value); 
                  }
              }
        }

        /// <summary>
        /// Like every double property here, the comparison uses DoubleUtility.Equals rather than
        /// the != operator. This row is hidden with BoltCount when bolt holes are off.
        /// </summary>
        [Category("Configuration"),
         Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName("  Hole Diameter"),
         Description("Specify the diameter of the bolt holes.  All bolt holes are assumed to have this diameter.")]
        public double BoltHoleDiameter {
            get => mConfig.BoltHoleDiameter;
            set { 
                mTemplate = null;
                 if ( !DoubleUtility.Equals(mConfig.BoltHoleDiameter, value)) {
                     UpdateTemplate();
                     mTemplate.Configuration = mConfig.WithBoltHoleDiameter(value); 
                 }
             }
        }

        /// <summary>
        /// Another Configuration flag, changed through WithMultiPieceLams. It follows the same
        /// clear, compare, copy and assign steps as HasBoltHoles.
        /// </summary>
        [Category("Configuration"),
         DisplayName("Multi-piece Lams"),
         Description("Use this option to indicate that a glued laminated timber member has multiple-piece\r\n" + 
                    "laminations that have not been edge glued.  This may determine which shear stress \r\n" +
		            "value is chosen from Table 5B."),
         BooleanText("Yes", "No")]
        public bool MultiPieceLams { 
            get => mConfig.HasMultiPieceLams;
            set { 
                mTemplate = null;
                if ( mConfig.HasMultiPieceLams != value ) {
                    UpdateTemplate();
                    mTemplate.Configuration = mConfig.WithMultiPieceLams(value);
                }
            }
        }
 
        #endregion

        #region Beam properties.

        /// <summary>
        /// Stored directly on the builder. Its drop-down labels come from mBeamTypeMap in
        /// EnumConverter.
        /// </summary>
        [Category("Beam"),
         DisplayName("Beam Type"),
         Description("This option allows you to specify whether a bending member is simply supported, continuous, \r\n" +
                     "or cantilevered.  Your choice here will affect the effective length (le) used in the calculation \r\n" +
                     "of the Beam Stability Factor, CL.  See NDS Table 3.3.3..")]
        public WoodBeamType BeamType { 
            get => mOriginal.BeamType; 
            set { 
                mTemplate = null;
                if ( mOriginal.BeamType != value ) {
                    UpdateTemplate();
                    mTemplate.BeamType = value; 
                }
            }
        }

        /// <summary>
        /// Stored directly on the builder, with labels from mLoadingPatternMap. Enum equality
        /// decides whether a template is built.
        /// </summary>
        [Category("Beam"),
         DisplayName("Loading Pattern"),
         Description("Specifies how a bending member is loaded.  Your selection here will affect the effective \r\n" +
                     "length (le) used in the calculation of the Beam Stability Factor, CL.  See NDS Table 3.3.3.")]
        public LoadingPattern LoadingPattern { 
            get => mOriginal.LoadingPattern; 
            set { 
                mTemplate = null;
                if ( mOriginal.LoadingPattern != value ) {
                    UpdateTemplate();
                    mTemplate.LoadingPattern = value; 
                }
            }
        }

        /// <summary>
        /// The comparison goes through the property getter, which reads mOriginal, so it behaves
        /// the same as comparing the stored field directly.
        /// </summary>
        [Category("Beam"),
         DisplayName("Tension Flange On Bottom?"),
         Description("Is the tension flange/side of the beam on the bottom (geometric -y face) of the member?\r\n" +
                     "Important: this refers to the shape's XY coordinate system, not the member's YZ system.\r\n" +
                     "Check the allowable stress in the design report to verify your setting."),
         BooleanText("Yes", "No")]
        public bool TensionFlangeOnBottom { 
            get => mOriginal.TensionFlangeOnBottom; 
            set {
                mTemplate = null;
                  if (TensionFlangeOnBottom != value) {
                      UpdateTemplate();
                      mTemplate.TensionFlangeOnBottom = value;
                 }
              } 
        }

        #region OverrideLbi
        /// <summary>
        /// No separate flag exists for this override. Whether it is on is read from whether the
        /// nullable Lbi holds a value, and switching it writes or clears that value.
        /// </summary>
        [DisplayName("Override Lbi?"), Category("Beam"), BooleanText("Yes", "No"),
        Description("This option allows you to set the length between inflection points to be used at all sections along the beam.\r\n" +
                    "This may be necessary in cases where the length between inflection points extends beyond the endpoint(s) of a model member.  \r\n" +
                    "This option is only used when calculating CV for glued laminated timber members.")]
        public bool OverrideLbi {
            get => mOriginal.Lbi.HasValue;
            set
            {
                mTemplate = null;

                // Switching on with Lbi null stores the default noted below, which makes the Lbi
                // row visible. Switching off stores null, discarding any length entered earlier
                // and hiding the row again.
                if (OverrideLbi != value) {
                    UpdateTemplate();
                    //LBi shold be nonnegative, defaulting to 0.1 if someone turns it on when it is off
                    mTemplate.Lbi = (value ? 0.1 : (double?)null); 
                }
            }
        }

        /// <summary>
        /// Shown only while Lbi has a value (see Visible). The getter falls back to 0.1, the same
        /// number OverrideLbi stores, so the row reads identically before and after the override is
        /// switched on.
        /// </summary>
        [Category("Beam"),
         DisplayName("Lbi"),
         Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE),
         Description("The length between inflection points to be used at all sections along the beam.  \r\n" +
                     "This may be necessary in cases where the length between inflection points extends beyond the endpoint(s) of a model member.  \r\n" +
                     "This option is only used when calculating CV for glued laminated timber members.")]
        public double Lbi {
            get => mOriginal.Lbi ?? (0.1); 
            set { 
                mTemplate = null; 
                // Because this compares against the defaulted getter, entering 0.1 while Lbi is
                // null counts as no change and leaves the override off. Any other value, for
                // example 2.5, is stored and so also turns the override on.
                if (!DoubleUtility.Equals(Lbi, value)) {
                    UpdateTemplate();
                    mTemplate.Lbi = value; 
                }
            }
        }

        #endregion

        /// <summary>
        /// Labels come from mNotchTypeMap. The chosen type controls Visible for NotchDepth and
        /// NotchOffset: a compression-face notch shows both, a tension-face notch shows only
        /// NotchDepth, and any other type hides both.
        /// </summary>
        [Category("Beam"),
         DisplayName("End Notch Type"),
         Description("Indicates whether or not the beam has end notches.  Refer to NDS 3.4.3.2 for information regarding shear strength effects.")]
        public NotchType EndNotchType { 
            get => mConfig.NotchType; 
            set { 
                mTemplate = null;
                if (mConfig.NotchType != value) {
                    UpdateTemplate();
                    mTemplate.Configuration = mConfig.WithNotchType(value); 
                }
            }
        }

        /// <summary>
        /// Held in Configuration. The attribute admits zero or positive lengths, unlike
        /// BoltHoleDiameter, which admits only positive ones.
        /// </summary>
        [Category("Beam"),
         Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE),
         DisplayName("Notch Depth"),
         Description("Specify the notch depth.  Refer to NDS 3.4.3.2.  The depth dn in Figure 3D is the total depth minus this entered value.")]
        public double NotchDepth { 
            get => mConfig.NotchDepth;
            set { 
                mTemplate = null;
                if ( !DoubleUtility.Equals(mConfig.NotchDepth, value) ) {
                    UpdateTemplate();
                    mTemplate.Configuration = mConfig.WithNotchDepth(value); 
                }
            }
        }

        /// <summary>
        /// Held in Configuration and shown only for a compression-face notch. An offset stays
        /// stored in Configuration even while its row is hidden.
        /// </summary>
        [Category("Beam"),
         Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE),
         DisplayName("Notch Offset, e"),
         Description("Specify the notch offset.  Refer to NDS Figure 3E.  The value entered is the e dimension shown in NDS Figure 3D.")]
        public double NotchOffset { 
            get => mConfig.NotchOffset;
            set { 
                mTemplate = null;
                if ( !DoubleUtility.Equals(mConfig.NotchOffset, value) ) {
                    UpdateTemplate();
                    mTemplate.Configuration = mConfig.WithNotchOffset(value); 
                }
            }
        }

        #region Stuff for Shear of End

        /// <summary>
        /// The bearing lengths are stored on the builder itself, not in Configuration or CData. A
        /// changed start length replaces BearingLengthStart on the copied builder.
        /// </summary>
        [Category("Beam"),
         DisplayName("Bearing length at start"),
         Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE),
         Description("The length of bearing at the start of the member.")]
        public double BearingLengthStart {
            get => mOriginal.BearingLengthStart;
            set { 
                mTemplate = null;
                if ( !DoubleUtility.Equals(mOriginal.BearingLengthStart, value) ) {
                    UpdateTemplate();
                    mTemplate.BearingLengthStart = value; 
                }
            }
        }

        /// <summary>
        /// Mirrors BearingLengthStart for the far end of the member, using the same tolerance
        /// comparison before any template is built.
        /// </summary>
        [Category("Beam"),
         DisplayName("Bearing length at end"),
         Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE),
         Description("The length of bearing at the end of the member.")]
        public double BearingLengthEnd {
            get => mOriginal.BearingLengthEnd;
            set { 
                mTemplate = null;
                if ( !DoubleUtility.Equals(mOriginal.BearingLengthEnd, value) ) {
                    UpdateTemplate();
                    mTemplate.BearingLengthEnd = value; 
                }
            }
        }

        /// <summary>
        /// Together with CheckBearingAtEnd, this decides in Visible whether the bearing force
        /// direction row appears. Turning either one on shows it.
        /// </summary>
        [Category("Beam"),
        DisplayName("Check bearing at start?"),
        Description("Should the design members be checked for bearing perpendicular to the grain at the start of the member?"),
        BooleanText("Yes", "No")]
        public bool CheckBearingAtStart {
            get => mOriginal.CheckBearingAtStart;
            set { 
                mTemplate = null;
                if ( CheckBearingAtStart != value ) {
                    UpdateTemplate();
                    mTemplate.CheckBearingAtStart = value; 
                }
            }
        }

        /// <summary>
        /// If both this flag and CheckBearingAtStart are off, the BearingForceIsVy row is hidden,
        /// although its stored value is kept.
        /// </summary>
        [Category("Beam"),
        DisplayName("Check bearing at end?"),
        Description("Should the design members be checked for bearing perpendicular to the grain at the end of the member?"),
        BooleanText("Yes", "No")]        
        public bool CheckBearingAtEnd {
            get => mOriginal.CheckBearingAtEnd;
            set { 
                mTemplate = null;
                if ( CheckBearingAtEnd != value ) {
                    UpdateTemplate();
                    mTemplate.CheckBearingAtEnd = value; 
                }
            }
        }

        /// <summary>
        /// A static pair of choices shared by all instances, built on the first read of Value.
        /// StringDropDownOptions hands it out for the BearingForceIsVy row.
        /// </summary>
        static readonly Lazy<IReadOnlyList<string>> mBearingDirectionValues = new Lazy<IReadOnlyList<string>>(() => new List<string> { "Vy", "Vz" });
 
        /// <summary>
        /// The grid edits a string, while the builder stores a bool. The getter maps true to "Vy"
        /// and false to "Vz".
        /// </summary>
        [Category("Beam"),
         DisplayName("Bearing force direction"),
         Description("The member force direction to use for bearing checks."),
         StringComboBox
         ]
        public string BearingForceIsVy { 
            get => mOriginal.BearingForceIsVy ? "Vy" : "Vz"; 
            set { 
                mTemplate = null;
                // The comparison uses the string getter, so choosing the text already shown does
                // not build a template.
                if ( BearingForceIsVy != value ) {
                    UpdateTemplate();
                    // This is an exact, case-sensitive match. Only "Vy" stores true; "Vz", "vy" or
                    // any other text stores false.
                    mTemplate.BearingForceIsVy= "Vy" == value;
                }
            }
        }

        /// <summary>
        /// Maps onto CalcStartShearAtD on the builder. The end-of-member counterpart follows below.
        /// </summary>
        [Category("Beam"),
         DisplayName("Shear @ d from start?"),
         Description("Calculate the critical shear \"@ d\" from the face of the supporting member?\r\n" +
                     "If Yes, locations between the face of the support and \"d\" are not checked for shear. See NDS 3.4.3.1(a)"),
         BooleanText("Yes", "No")]
        public bool ShearAtDFromStart {
            get => mOriginal.CalcStartShearAtD;
            set { 
                mTemplate = null;
                if ( mOriginal.CalcStartShearAtD != value ) {
                    UpdateTemplate();
                    mTemplate.CalcStartShearAtD = value; 
                }
            }
        }

        /// <summary>
        /// Maps onto CalcEndShearAtD. It is independent of the start flag, so the two ends can
        /// differ.
        /// </summary>
        [Category("Beam"),
         DisplayName("Shear @ d from end?"),
         Description("Calculate the critical shear \"@ d\" from the face of the supporting member?\r\n" +
                     "If Yes, locations between the face of the support and \"d\" are not checked for shear. See NDS 3.4.3.1(a)"),
         BooleanText("Yes", "No")]
        public bool ShearAtDFromEnd {
            get => mOriginal.CalcEndShearAtD;
            set { 
                mTemplate = null;
                if ( mOriginal.CalcEndShearAtD != value ) {
                    UpdateTemplate();
                    mTemplate.CalcEndShearAtD = value; 
                }
            }
        }

        #endregion

        #endregion

        #region C-Factors

        /// <summary>
        /// Read from CData, not from the builder fields. An edit replaces the builder's CData with
        /// the result of WithMoisture, with labels from mWoodMoistureMap.
        /// </summary>
        [Category("C-Factors"),
         DisplayName("Moisture Condition"),
         Description("Select the service moisture condition, which will influence the \r\n" +
                     "Wet Service Factor (CM) and the Temperature Factor (Ct).")]
        public WoodMoisture MoistureCondition {
            get => cData.MoistureCondition;
            set { 
                mTemplate = null;
                if ( cData.MoistureCondition != value ) {
                    UpdateTemplate();
                    mTemplate.CData = cData.WithMoisture(value);  
                }
            }
        }

        /// <summary>
        /// Also part of CData, changed through WithTemperature, with labels from mTempRangeMap.
        /// </summary>
        [Category("C-Factors"),
         DisplayName("Temp. Range"),
         Description("Specify the extreme temperature conditions which will influence the Temperature Factor (Ct).  See NDS 2.3.3.")]
        public WoodTemp TempRange {
            get => cData.Temperature;
            set { 
                mTemplate = null;
                if ( cData.Temperature != value ) {
                    UpdateTemplate();
                    mTemplate.CData = cData.WithTemperature(value);  
                }
            }
        }

        /// <summary>
        /// Each option row pairs with a value row. This getter reports the factor's UseOption, and
        /// the setter passes the chosen option through CFactorUsingOption.
        /// </summary>
        [Category("C-Factors"),
         DisplayName("Wet Service Factor, CM"),
         Description("Select how to use the Wet Service Factor, CM.  Reference design values are based on the moisture service conditions\r\n" + 
                     "specified in NDS 4.1.4 (sawn lumber) or 5.1.4 (glulam).  Note that by overriding this factor you cause the overridden\r\n" + 
                     "value to apply for checks made at every location on every member for every load case.  Some factors might otherwise\r\n" +
                     "have various different values calculated, so think carefully before deciding to override the factor.")]
        public CFactorOption CMOption
        {
            get => GetCFactorUseOption(CFactor.CM);
            set
            {
                mTemplate = null;
                if (GetCFactorUseOption(CFactor.CM) != value)
                {
                    UpdateTemplate();
                    // Example: choosing Override while CM is on Calculate goes through
                    // CFactorUsingOption and OverrideCFactor(CM, true) to SetOverriddenCFactor(CM,
                    // 1.0). The CM row then appears showing 1, and any earlier override value is
                    // not restored.
                    mTemplate.CData = CFactorUsingOption(CFactor.CM, value);
                }
            }
        }

        /// <summary>
        /// Visible only while CM is overridden. The getter shows 1 when the factor info holds no
        /// value.
        /// </summary>
        [Category("C-Factors"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName(" CM"),
         Description("The value you wish to set for the wet service factor, CM.")]
        public double CM
        {
            get => GetCFactorValue(CFactor.CM);
            set
            {
                mTemplate = null;
                // AreEqual compares against that defaulted 1, so entering 1 on a factor with no
                // stored value writes nothing. Any other value is stored through
                // SetOverriddenCFactor, which always records it as an override.
                if (!AreEqual(CFactor.CM, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.CM, value);
                }
            }
        }

        /// <summary>
        /// Same option-row pattern as CMOption, applied to the Ctemp factor. Its labels come from
        /// the shared mCFactorOptoinsMap.
        /// </summary>
        [Category("C-Factors"),
         DisplayName("Temperature Factor, Ct"),
         Description("Select how to use the Temperature Factor, Ct.  When structural members will experience sustained exposure to elevated\r\n" +
                     "temperatures, reference design values should be multiplied by Ct, specified inNDS 2.3.3.  Note that by overriding this \r\n" +
                     "factor you cause the overridden value to apply for checks made at every location on every member for every load case.  \r\n" +
                     "Some factors might otherwise have various different values calculated, so think carefully before deciding to override the factor.")]
        public CFactorOption CtempOption
        {
            get => GetCFactorUseOption(CFactor.Ctemp);
            set
            {
                mTemplate = null;
                if (GetCFactorUseOption(CFactor.Ctemp) != value)
                {
                    UpdateTemplate();
                    mTemplate.CData = CFactorUsingOption(CFactor.Ctemp, value);
                }
            }
        }

        /// <summary>
        /// Paired with CtempOption and hidden unless Ctemp is overridden. Setting a value records
        /// Override(value) for the factor.
        /// </summary>
        [Category("C-Factors"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName(" Ct"),
         Description("The value you wish to set for the temperature factor, Ct.")]
        public double Ctemp
        {
            get => GetCFactorValue(CFactor.Ctemp);
            set
            {
                mTemplate = null;
                if (!AreEqual(CFactor.Ctemp, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.Ctemp, value);
                }
            }
        }

        /// <summary>
        /// Option row for Cincising. Selecting Override stores 1.0 first, and the value row below
        /// then lets the user change it.
        /// </summary>
        [Category("C-Factors"),
         DisplayName("Incising Factor, Ci"),
         Description("Select how to use the Incising Factor (Ci) for the members in the design group.  If the factor is set\r\n" +
                     "to 'Override', the incising criteria listed in NDS 4.3.8 is assumed to be met and the value will be used\r\n" +
                     "at every location, for every member and every load case.  Calculated Ci factors might otherwise vary.")]
        public CFactorOption CincisingOption
        {
            get => GetCFactorUseOption(CFactor.Cincising);
            set
            {
                mTemplate = null;
                if (GetCFactorUseOption(CFactor.Cincising) != value)
                {
                    UpdateTemplate();
                    mTemplate.CData = CFactorUsingOption(CFactor.Cincising, value);
                }
            }
        }

        /// <summary>
        /// The value row for Cincising. Its getter falls back to 1 like the other factor values.
        /// </summary>
        [Category("C-Factors"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName(" Ci"),
         Description("The value to use for the incising factor, Ci.")]
        public double Cincising
        {
            get => GetCFactorValue(CFactor.Cincising);
            set
            {
                mTemplate = null;
                if (!AreEqual(CFactor.Cincising, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.Cincising, value);
                }
            }
        }

        /// <summary>
        /// Option row for Cr. Ignore, Calculate and Override map to CFactorInfo.Ignore,
        /// CFactorInfo.Calculate and an override of 1.0.
        /// </summary>
        [Category("C-Factors"),
         DisplayName("Repetitive Member Factor, Cr"),
         Description("Select how to use the Repetitive Factor (Cr) for the members in the design group.\r\n" +
                     "When set to Calculate, the repetitive factor will be uses per NDS 4.3.9.\r\n" +
                     "This option is only available for visually and mechanically graded dimension lumber.")]
        public CFactorOption CrOption
        {
            get => GetCFactorUseOption(CFactor.Cr);
            set
            {
                mTemplate = null;
                if (GetCFactorUseOption(CFactor.Cr) != value)
                {
                    UpdateTemplate();
                    mTemplate.CData = CFactorUsingOption(CFactor.Cr, value);
                }
            }
        }

        /// <summary>
        /// Shown only while Cr is overridden, as Visible checks IsOverride for it.
        /// </summary>
        [Category("C-Factors"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName(" Cr"),
         Description("The value to use for the repetitive member factor, Cr.")]
        public double Cr
        {
            get => GetCFactorValue(CFactor.Cr);
            set
            {
                mTemplate = null;
                if (!AreEqual(CFactor.Cr, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.Cr, value);
                }
            }
        }

        /// <summary>
        /// Besides its own value row, this option also gates KM: Visible shows KM only while the CT
        /// option is Calculate.
        /// </summary>
        [Category("C-Factors"),
         DisplayName("Buckling Stiffness Factor, CT"),
         Description("Select how to use the Buckling Stiffness Factor (CT) for the members in the design group. \r\n" +
                     "This option is only available for visually and mechanically graded dimension lumber \r\n" +
                     "and assumes the members meet the criteria listed in NDS 4.4.2.1.")]
        public CFactorOption CTOption
        {
            get => GetCFactorUseOption(CFactor.CT);
            set
            {
                mTemplate = null;
                if (GetCFactorUseOption(CFactor.CT) != value)
                {
                    UpdateTemplate();
                    mTemplate.CData = CFactorUsingOption(CFactor.CT, value);
                }
            }
        }

        /// <summary>
        /// The CT value row, visible only under an override. Entering a value other than the
        /// current one rewrites the CT factor info as an override.
        /// </summary>
        [Category("C-Factors"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName(" CT"),
         Description("The value to use for the buckling stiffness factor, CT.")]
        public double CT
        {
            get => GetCFactorValue(CFactor.CT);
            set
            {
                mTemplate = null;
                if (!AreEqual(CFactor.CT, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.CT, value);
                }
            }
        }

        /// <summary>
        /// Option row for Cb, sharing the same CFactorOption label map as the other option rows.
        /// </summary>
        [Category("C-Factors"),
         DisplayName("Bearing Area Factor, Cb"),
         Description("Select how to use the Bearing Area Factor (Cb) for the members in the design group, per NDS 3.10.4.")]
        public CFactorOption CbOption
        {
            get => GetCFactorUseOption(CFactor.Cb);
            set
            {
                mTemplate = null;
                if (GetCFactorUseOption(CFactor.Cb) != value)
                {
                    UpdateTemplate();
                    mTemplate.CData = CFactorUsingOption(CFactor.Cb, value);
                }
            }
        }

        /// <summary>
        /// Cb value row, gated by IsOverride(CFactor.Cb) in Visible.
        /// </summary>
        [Category("C-Factors"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName(" Cb"),
         Description("The value to use for the bearing area factor, Cb.")]
        public double Cb
        {
            get => GetCFactorValue(CFactor.Cb);
            set
            {
                mTemplate = null;
                if (!AreEqual(CFactor.Cb, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.Cb, value);
                }
            }
        }

        /// <summary>
        /// Stored in CData and changed through WithKM, with labels from mWoodKMMap. The row is
        /// hidden whenever the CT option is anything other than Calculate.
        /// </summary>
        [Category("C-Factors"),
         DisplayName(" KM Value"),
         Description("KM is a parameter used in calculating the buckling stiffness factor. KM = 2300 for wood seasoned \r\n" +
                     "to 19% moisture content or less at the time of plywood attachment. KM = 1200 for unseasoned or \r\n" +
                     "partially seasoned wood at the time of plywood attachment. See NDS 4.4.2.1.")]
        public WoodKM KM {
            get => cData.KM;
            set { 
                mTemplate = null;
                if ( cData.KM != value ) {
                    UpdateTemplate();
                    mTemplate.CData = cData.WithKM(value);  
                }
            }
        }

        /// <summary>
        /// A CData flag changed through WithSlendernessLimitIncrease. Its comparison uses the
        /// getter, which reads the stored CData.
        /// </summary>
        [Category("C-Factors"),
         DisplayName("Slenderness Limit Increase"),
         Description("Should the slenderness limit be increased to 75 when considering the Column Stability Factor, Cp.\r\n" +
                     "See NDS 3.7.1.4"),
         BooleanText("Yes", "No")]        
        public bool SlendernessLimitIncrease
        {
            get => cData.SlendernessLimitIncrease;
            set
            {
                mTemplate = null;
                if ( SlendernessLimitIncrease != value ) {
                    UpdateTemplate();
                    mTemplate.CData = cData.WithSlendernessLimitIncrease(value);
                }
            }
        }

        /// <summary>
        /// Cc has no option or flag row here, and Visible has no case for it, so the base class
        /// decides whether it shows. Any value differing from the current one (1 when none is
        /// stored) is written as an override.
        /// </summary>
        [Category("C-Factors"),
         DisplayName("Curvature Factor, Cc"),
         Description("Enter a Curvature Factor to use adjust the Reference Design Bending Value, Fb, for glued laminated beams only.\r\n" +
                     "The value entered here will apply for checks made at every location on every member for every load case.\r\n" +
                     "Think carefully before setting this to a value other than 1.0."),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Cc {
            get => GetCFactorValue(CFactor.Cc);
            set { 
                mTemplate = null;
                if ( !AreEqual(CFactor.Cc, value) ) {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.Cc, value);
                }
            }
        }

        /// <summary>
        /// Stored directly on the builder as ConditionTreatment, with labels from
        /// mConditionTreatmentMap.
        /// </summary>
        [Category("C-Factors"),
         DisplayName("Pole/Pile Treatment"),
         Description("Indicate what type of treatment this pole/pile has.  This affects the condition treatment factor, Cct.")]
        public ConditionTreatment Treatment { 
            get => mOriginal.ConditionTreatment; 
            set { 
                mTemplate = null;
                if ( mOriginal.ConditionTreatment != value ) {
                    UpdateTemplate();
                    mTemplate.ConditionTreatment = value;
                }
            }
        }

        /// <summary>
        /// An integer stored as PolePileGroupCount and compared exactly. The attribute sets its
        /// lower bound at 1.
        /// </summary>
        [Category("C-Factors"),
         DisplayName("Pole/Pile Group Count"),
         Description("Indicate how many piles are in a group sharing load.  This affects the load sharing factor, Cls."),
         IntValueRange(1, false)
        ]
        public int PoleGroupCount { 
            get => mOriginal.PolePileGroupCount; 
            set { 
                mTemplate = null;
                if ( mOriginal.PolePileGroupCount != value ) {
                    UpdateTemplate();
                    mTemplate.PolePileGroupCount = value;
                }
            }
        }

        #endregion

        #region Ovrerides

        /// <summary>
        /// In this category each factor has a Yes/No flag instead of a three-way option. The getter
        /// asks Factors whether the factor is overridden.
        /// </summary>
        [Category("Overrides"),
         DisplayName("Override CF"),
         Description("Checking this option allows you to override the size factor, CF.  Used when conditions meet those \r\n" +
                     "specified in NDS 4.3.6.  Note that by overriding this factor you cause the overridden value to apply \r\n" +
                     "for checks made at every location on every member for every load case.  Some factors might otherwise \r\n" +
                     "have various different values calculated, so think carefully before deciding to override the factor."),
         BooleanText("Yes", "No")]
        public bool OverrideCF 
        {
            get => IsOverride(CFactor.CF);
            set
            {
                mTemplate = null;
                if (IsOverride(CFactor.CF) != value)
                {
                    UpdateTemplate();
                    // True stores an override of 1.0. False resets the factor to Calculate, even
                    // if its option was Ignore before the override.
                    mTemplate.CData = OverrideCFactor(CFactor.CF, value);
                }
            }
        }

        /// <summary>
        /// The CF value row appears only while OverrideCF is Yes. Editing it keeps the factor
        /// overridden with the new value.
        /// </summary>
        [Category("Overrides"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName("CF"),
         Description("The value you wish to set for the size factor, CF.")]
        public double CF
        {
            get => GetCFactorValue(CFactor.CF);
            set
            {
                mTemplate = null;
                if (!AreEqual(CFactor.CF, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.CF, value);
                }
            }
        }

        /// <summary>
        /// Same flag pattern for CI. Switching it off discards the entered CI value and returns the
        /// factor to Calculate.
        /// </summary>
        [Category("Overrides"),
         DisplayName("Override CI"),
         Description("Checking this option allows you to override the stress interaction factor, CI.  Used for tapered \r\n" +
                     "glulam members, specified in NDS 5.3.9.  Note that by overriding this factor you cause the overridden \r\n" +
                     "value to apply for checks made at every location on every member for every load case.  Some factors \r\n" +
                     "might otherwise have various different values calculated, so think carefully before deciding to override \r\n" +
                     "the factor."),
         BooleanText("Yes", "No")]
        public bool OverrideCI 
        {
            get => IsOverride(CFactor.CI);
            set
            {
                mTemplate = null;
                if (IsOverride(CFactor.CI) != value)
                {
                    UpdateTemplate();
                    mTemplate.CData = OverrideCFactor(CFactor.CI, value);
                }
            }
        }

        /// <summary>
        /// CI value row. Its getter reports 1 when no value is stored.
        /// </summary>
        [Category("Overrides"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName("CI"),
         Description("The value you wish to set for the stress interaction factor, CI.")]
        public double CI
        {
            get => GetCFactorValue(CFactor.CI);
            set
            {
                mTemplate = null;
                if (!AreEqual(CFactor.CI, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.CI, value);
                }
            }
        }

        /// <summary>
        /// Override flag for CL, driving the CL row's visibility through IsOverride.
        /// </summary>
        [Category("Overrides"),
         DisplayName("Override CL"),
         Description("Checking this option allows you to override the Beam Stability Factor, CL.  Used for reference bending \r\n" +
                     "design values, Fb, specified in NDS 3.3.3.  Note that by overriding this factor you cause the overridden \r\n" +
                     "value to apply for checks made at every location on every member for every load case.  Some factors might \r\n" +
                     "otherwise have various different values calculated, so think carefully before deciding to override the factor."),
         BooleanText("Yes", "No")]
        public bool OverrideCL
        {
            get => IsOverride(CFactor.CL);
            set
            {
                mTemplate = null;
                if (IsOverride(CFactor.CL) != value)
                {
                    UpdateTemplate();
                    mTemplate.CData = OverrideCFactor(CFactor.CL, value);
                }
            }
        }

        /// <summary>
        /// CL value row. Entering a value equal to the current one leaves mTemplate null.
        /// </summary>
        [Category("Overrides"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName("CL"),
         Description("The value you wish to set for the Beam Stability Factor, CL.")]
        public double CL
        {
            get => GetCFactorValue(CFactor.CL);
            set
            {
                mTemplate = null;
                if (!AreEqual(CFactor.CL, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.CL, value);
                }
            }
        }

        /// <summary>
        /// Override flag for CP. Switching it on shows the CP row preset to 1.
        /// </summary>
        [Category("Overrides"),
         DisplayName("Override CP"),
         Description("Checking this option allows you to override the column stability factor, CP.  Used for reference design \r\n" +
                     "values parallel to grain, Fc, specified in NDS 3.7.  Note that by overriding this factor you cause the \r\n" +
                     "overridden value to apply for checks made at every location on every member for every load case.  Some \r\n" +
                     "factors might otherwise have various different values calculated, so think carefully before deciding to \r\n" +
                     "override the factor."),
         BooleanText("Yes", "No")]
        public bool OverrideCP
        {
            get => IsOverride(CFactor.CP);
            set
            {
                mTemplate = null;
                if (IsOverride(CFactor.CP) != value)
                {
                    UpdateTemplate();
                    mTemplate.CData = OverrideCFactor(CFactor.CP, value);
                }
            }
        }

        /// <summary>
        /// CP value row, stored as CFactorInfo.Override(value).
        /// </summary>
        [Category("Overrides"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName("CP"),
         Description("The value you wish to set for the column stability factor, CP.")]
        public double CP
        {
            get => GetCFactorValue(CFactor.CP);
            set
            {
                mTemplate = null;
                if (!AreEqual(CFactor.CP, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.CP, value);
                }
            }
        }

        /// <summary>
        /// Override flag for CV, following the same on-equals-1.0, off-equals-Calculate rule.
        /// </summary>
        [Category("Overrides"),
         DisplayName("Override CV"),
         Description("Checking this option allows you to override the volume factor, CV.  Used when structural glulam or structural composite lumber members \r\n" +
                     "are loaded in bending about the x-x axis, specified in NDS 5.3.6.  Note that by overriding this factor you \r\n" +
                     "cause the overridden value to apply for checks made at every location on every member for every load case.  \r\n" +
                     "Some factors might otherwise have various different values calculated, so think carefully before deciding \r\n" +
                     "to override the factor."),
         BooleanText("Yes", "No")]
        public bool OverrideCV
        {
            get => IsOverride(CFactor.CV);
            set
            {
                mTemplate = null;
                if (IsOverride(CFactor.CV) != value)
                {
                    UpdateTemplate();
                    mTemplate.CData = OverrideCFactor(CFactor.CV, value);
                }
            }
        }

        /// <summary>
        /// CV value row, visible only while CV is overridden.
        /// </summary>
        [Category("Overrides"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName("CV"),
         Description("The value you wish to set for the volume factor, CV.")]
        public double CV
        {
            get => GetCFactorValue(CFactor.CV);
            set
            {
                mTemplate = null;
                if (!AreEqual(CFactor.CV, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.CV, value);
                }
            }
        }

        /// <summary>
        /// Override flag for Ccs. The code sets no upper limit; the attribute on the value row only
        /// requires a positive number.
        /// </summary>
        [Category("Overrides"),
         DisplayName("Override Ccs"),
         Description("Checking this option allows you to override the critical section factor, Ccs.  Compression design \r\n" +
                    "values for piles and poles are based on the strength at the tip.  The increase for location of critical \r\n" +
                    "section shall not exceed 10% (Ccs<= 1.10), specified in NDS 6.3.9.  Note that by overriding this factor \r\n" +
                    "you cause the overridden value to apply for checks made at every location on every member for every load \r\n" +
                    "case.  Some factors might otherwise have various different values calculated, so think carefully before \r\n" +
                    "deciding to override the factor."),
         BooleanText("Yes", "No")]
        public bool OverrideCcs
        {
            get => IsOverride(CFactor.Ccs);
            set
            {
                mTemplate = null;
                if (IsOverride(CFactor.Ccs) != value)
                {
                    UpdateTemplate();
                    mTemplate.CData = OverrideCFactor(CFactor.Ccs, value);
                }
            }
        }

        /// <summary>
        /// Ccs value row, using the shared AreEqual tolerance comparison.
        /// </summary>
        [Category("Overrides"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName("Ccs"),
         Description("The value you wish to set for the critical section factor, Ccs.")]
        public double Ccs
        {
            get => GetCFactorValue(CFactor.Ccs);
            set
            {
                mTemplate = null;
                if (!AreEqual(CFactor.Ccs, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.Ccs, value);
                }
            }
        }

        /// <summary>
        /// Override flag for Cct, independent of the Treatment selection above.
        /// </summary>
        [Category("Overrides"),
         DisplayName("Override Cct"),
         Description("Checking this option allows you to override the condition treatment factor, Cct.  This factor is applied \r\n" +
                     "to piles and poles if conditioning other than air-dried was used prior to treatment, specified in NDS 6.3.5.  \r\n" +
                     "Note that by overriding this factor you cause the overridden value to apply for checks made at every location \r\n" +
                     "on every member for every load case.  Some factors might otherwise have various different values calculated, \r\n" +
                     "so think carefully before deciding to override the factor."),
         BooleanText("Yes", "No")]
        public bool OverrideCct
        {
            get => IsOverride(CFactor.Cct);
            set
            {
                mTemplate = null;
                if (IsOverride(CFactor.Cct) != value)
                {
                    UpdateTemplate();
                    mTemplate.CData = OverrideCFactor(CFactor.Cct, value);
                }
            }
        }

        /// <summary>
        /// Cct value row. When it shows, it reads the stored override value.
        /// </summary>
        [Category("Overrides"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName("Cct"),
         Description("The value you wish to set for the condition treatment factor, Cct.")]
        public double Cct
        {
            get => GetCFactorValue(CFactor.Cct);
            set
            {
                mTemplate = null;
                if (!AreEqual(CFactor.Cct, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.Cct, value);
                }
            }
        }

        /// <summary>
        /// Override flag for Cfu.
        /// </summary>
        [Category("Overrides"),
         DisplayName("Override Cfu"),
         Description("Checking this option allows you to override the flat use factor, Cfu.  Used when sawn lumber 2 to 4 \r\n" +
                    "in. thick is loaded on the wide face, specified in NDS 4.3.7.  Note that by overriding this factor you \r\n" +
                    "cause the overridden value to apply for checks made at every location on every member for every load case.  \r\n" +
                    "Some factors might otherwise have various different values calculated, so think carefully before deciding \r\n" +
                    "to override the factor."),
        BooleanText("Yes", "No")]
        public bool OverrideCfu
        {
            get => IsOverride(CFactor.Cfu);
            set
            {
                mTemplate = null;
                if (IsOverride(CFactor.Cfu) != value)
                {
                    UpdateTemplate();
                    mTemplate.CData = OverrideCFactor(CFactor.Cfu, value);
                }
            }
        }

        /// <summary>
        /// Cfu value row, hidden unless Cfu is overridden.
        /// </summary>
        [Category("Overrides"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName("Cfu"),
         Description("The value you wish to set for the flat use factor, Cfu.")]
        public double Cfu
        {
            get => GetCFactorValue(CFactor.Cfu);
            set
            {
                mTemplate = null;
                if (!AreEqual(CFactor.Cfu, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.Cfu, value);
                }
            }
        }

        /// <summary>
        /// Override flag for Cls, separate from PoleGroupCount, which is a plain builder field.
        /// </summary>
        [Category("Overrides"),
         DisplayName("Override Cls"),
         Description("Checking this option allows you to override the load sharing factor, Cls.  For piles, reference design \r\n" +
                    "values are based on single piles.  If multiple piles are connected by force distributing elements so that \r\n" +
                    "the pile group deforms as a single element, this factor is used, specified in NDS 6.3.11.  Note that by \r\n" +
                    "overriding this factor you cause the overridden value to apply for checks made at every location on every \r\n" +
                    "member for every load case.  Some factors might otherwise have various different values calculated, so think \r\n" +
                    "carefully before deciding to override the factor."),
         BooleanText("Yes", "No")]
        public bool OverrideCls
        {
            get => IsOverride(CFactor.Cls);
            set
            {
                mTemplate = null;
                if (IsOverride(CFactor.Cls) != value)
                {
                    UpdateTemplate();
                    mTemplate.CData = OverrideCFactor(CFactor.Cls, value);
                }
            }
        }

        /// <summary>
        /// Cls value row, written as an override through SetOverriddenCFactor.
        /// </summary>
        [Category("Overrides"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName("Cls"),
         Description("The value you wish to set for the load sharing factor, Cls.")]
        public double Cls
        {
            get => GetCFactorValue(CFactor.Cls);
            set
            {
                mTemplate = null;
                if (!AreEqual(CFactor.Cls, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.Cls, value);
                }
            }
        }

        /// <summary>
        /// Override flag for Cvr, the last factor flag in this category.
        /// </summary>
        [Category("Overrides"),
         DisplayName("Override Cvr"),
         Description("Checking this option allows you to override the shear reduction factor, Cvr.  Used for the design of \r\n" +
                    "non-prismatic members, members subject to impact or cyclic loading, members at notches, or members at \r\n" +
                    "connections, specified in NDS 5.3.10.  Note that by overriding this factor you cause the overridden value \r\n" +
                    "to apply for checks made at every location on every member for every load case.  Some factors might otherwise \r\n" +
                    "have various different values calculated, so think carefully before deciding to override the factor."),
         BooleanText("Yes", "No")]
        public bool OverrideCvr
        {
            get => IsOverride(CFactor.Cvr);
            set
            {
                mTemplate = null;
                if (IsOverride(CFactor.Cvr) != value)
                {
                    UpdateTemplate();
                    mTemplate.CData = OverrideCFactor(CFactor.Cvr, value);
                }
            }
        }

        /// <summary>
        /// Cvr value row. Like every factor value row, editing it implies an override.
        /// </summary>
        [Category("Overrides"),
         Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName("Cvr"),
         Description("The value you wish to set for the shear reduction factor, Cvr.")]
        public double Cvr
        {
            get => GetCFactorValue(CFactor.Cvr);
            set
            {
                mTemplate = null;
                if (!AreEqual(CFactor.Cvr, value))
                {
                    UpdateTemplate();
                    mTemplate.CData = SetOverriddenCFactor(CFactor.Cvr, value);
                }
            }
        }

        #region Override Ft and Fcp

        #region OverrideFt
        /// <summary>
        /// Like OverrideLbi, the override state is whether the nullable Ft on the builder holds a
        /// value. Switching it off clears Ft to null and hides the Ft row.
        /// </summary>
        [Category("Material Overrides"),
         DisplayName("Override Ft (Poles & Piles)"),
         Description("Checking this option allows you to override the allowable stress for axial tension, Ft."),
         BooleanText("Yes", "No")]
        public bool OverrideFt {
            get => mOriginal.Ft.HasValue;
            set {
                mTemplate = null;
                if (OverrideFt != value) {
                    UpdateTemplate();
                    //ft should be nonnegative, default to 1 if it turns on
                    mTemplate.Ft = value ? 1d : (double?)null;
                }
            }
        }

        /// <summary>
        /// Visible only while Ft has a value. The getter's fallback of 1 matches the default stored
        /// when the override is switched on.
        /// </summary>
        [Category("Material Overrides"),
         Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName("Ft (Poles & Piles)"),
         Description("The value you wish to set for the allowable stress for axial tension, Ft.")]
        public double Ft {
            get => mOriginal.Ft ?? (1);
            set {
                mTemplate = null;
                // Because the comparison uses the defaulted getter, entering 1 while Ft is null is
                // treated as no change and leaves the override off.
                if (!DoubleUtility.Equals(Ft, value)) {
                    UpdateTemplate();
                    mTemplate.Ft = value;
                }
            }
        }
        #endregion

        #region OverrideFcp
        /// <summary>
        /// Same nullable-flag scheme for Fcp. Switching on stores 1 and switching off stores null.
        /// </summary>
        [Category("Material Overrides"),
         DisplayName("Override Fcp"),
         Description("Checking this option allows you to override the allowable stress for compression perpendicular to grain, Fcp."),
         BooleanText("Yes", "No")]
        public bool OverrideFcp{
            get => mOriginal.Fcp.HasValue; 
            set {
                mTemplate = null;
                if (OverrideFcp != value) {
                    UpdateTemplate();
                    //ditto ft
                    mTemplate.Fcp = value ? 1d : (double?)null;
                }
            }
        }

        /// <summary>
        /// Shown only while Fcp has a value, with 1 as the getter's fallback.
        /// </summary>
        [Category("Material Overrides"),
         Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE),
         DisplayName("Fcp"),
         Description("The value you wish to set for the allowable stress for compression perpendicular to grain, Fcp.")]
        public double Fcp { 
            get => mOriginal.Fcp ?? (1d);
            set {
                mTemplate = null;
                // Unlike Ft, this passes the stored nullable value and the entry, cast to double?,
                // to DoubleUtility.Equals instead of comparing through the getter.
                if (!DoubleUtility.Equals(mOriginal.Fcp, (double?)value)) {
                    UpdateTemplate();
                    mTemplate.Fcp = value;
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// A plain flag on the builder, placed under Material Overrides but unrelated to the factor
        /// overrides.
        /// </summary>
        [Category("Material Overrides"),
         DisplayName("Neglect Size Constraints?"),
         BooleanText("Yes", "No"),
         Description("Should the Size Checks allow a Beam/Stringer material to be used with Post/Timber shapes? Ref. NDS 4.1.3.3")]
        public bool NeglectBeamStringerSizeConstraints
        {
            get => mOriginal.NeglectBeamStringerSizeConstraints;
            set {
                mTemplate = null;
                if ( NeglectBeamStringerSizeConstraints != value ) {
                    UpdateTemplate();
                    mTemplate.NeglectBeamStringerSizeConstraints = value;
                }
            }
        }

        #endregion

        #region Converters, category, etc.
        /// <summary>
        /// The property names are matched as literal strings, so renaming a property without
        /// changing its string here makes it fall through to the base converter. The six
        /// CFactorOption rows share one label map; unmatched names go to the base class.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName) {
            if ( propertyName == "Specification" ) { return mSpecificationMap.Value; }
            if ( propertyName == "BeamType" ) { return mBeamTypeMap.Value; }   
            if ( propertyName == "LoadingPattern" ) { return mLoadingPatternMap.Value; }   
            if ( propertyName == "EndNotchType" ) { return mNotchTypeMap.Value; }  
            if ( propertyName == "MoistureCondition" ) { return mWoodMoistureMap.Value; }   
            if ( propertyName == "TempRange" ) { return mTempRangeMap.Value; }   
            if ( propertyName == "KM" ) { return mWoodKMMap.Value; }   
            if ( propertyName == "Treatment" ) { return mConditionTreatmentMap.Value; }
            if (propertyName == "CrOption") { return mCFactorOptoinsMap.Value; }
            if (propertyName == "CMOption") { return mCFactorOptoinsMap.Value; }
            if (propertyName == "CtempOption") { return mCFactorOptoinsMap.Value; }
            if (propertyName == "CincisingOption") { return mCFactorOptoinsMap.Value; }
            if (propertyName == "CTOption") { return mCFactorOptoinsMap.Value; }
            if (propertyName == "CbOption") { return mCFactorOptoinsMap.Value; }
            return base.EnumConverter(propertyName); 
        }

        /// <summary>
        /// Only the bearing direction row gets a string list here; every other property name goes
        /// to the base class.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == "BearingForceIsVy")
                return mBearingDirectionValues.Value;
            return base.StringDropDownOptions(propertyName);
        }

        /// <summary>
        /// Visibility is computed from stored state in mOriginal, not from a staged template. Value
        /// rows appear only under their enabling flag or option; names not listed fall back to the
        /// base.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName){
            if (propertyName == "BoltCount") {
                return mConfig.UseBoltHoleReduction;
            }
            if (propertyName == "BoltHoleDiameter") {
                return mConfig.UseBoltHoleReduction;
            }
            if (propertyName == "NotchDepth"){
                return ((mConfig.NotchType == NotchType.CompressionFace) || (mConfig.NotchType == NotchType.TensionFace));
            }
            if (propertyName == "NotchOffset"){
                return ((mConfig.NotchType == NotchType.CompressionFace));
            }
            if(propertyName == "CM") {
                return IsOverride(CFactor.CM);
            }
            if(propertyName == "Ctemp") {
                return IsOverride(CFactor.Ctemp);
            }
            if(propertyName == "Cincising") {
                return IsOverride(CFactor.Cincising);
            }
            if(propertyName == "Cr") {
                return IsOverride(CFactor.Cr);
            }
            if(propertyName == "CT") {
                return IsOverride(CFactor.CT);
            }
            // KM keys off the CT option being Calculate, not off an override, so it is hidden both
            // when CT is ignored and when it is overridden.
            if (propertyName == "KM") {
                return GetCFactorUseOption(CFactor.CT) == CFactorOption.Calculate;
            }
            if(propertyName == "Cb") {
                return IsOverride(CFactor.Cb);
            }
            if(propertyName == "CF") {
                return IsOverride(CFactor.CF);
            }
            if(propertyName == "CI") {
                return IsOverride(CFactor.CI);
            }
            if(propertyName == "CL") {
                return IsOverride(CFactor.CL);
            }
            if(propertyName == "CP") {
                return IsOverride(CFactor.CP);
            }
            if(propertyName == "CV") {
                return IsOverride(CFactor.CV);
            }
            if(propertyName == "Ccs") {
                return IsOverride(CFactor.Ccs);
            }
            if(propertyName == "Cct") {
                return IsOverride(CFactor.Cct);
            }
            if(propertyName == "Cfu") {
                return IsOverride(CFactor.Cfu);
            }
            if(propertyName == "Cls") {
                return IsOverride(CFactor.Cls);
            }
            if(propertyName == "Cvr") {
                return IsOverride(CFactor.Cvr);
            }
            if (propertyName == "Lbi") {
                return mOriginal.Lbi.HasValue;
            }
            if(propertyName == "Ft") {
                return mOriginal.Ft.HasValue;
            }
            if(propertyName == "Fcp") {
                return mOriginal.Fcp.HasValue;
            }
            // Either bearing check being on is enough to show the direction choice.
            if (propertyName == "BearingForceIsVy") {
                return mOriginal.CheckBearingAtStart || mOriginal.CheckBearingAtEnd;
            }
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Takes the category from the base class and replaces the name "Change This" with "Wood".
        /// Every other category name passes through unchanged.
        /// </summary>
        public override string Category(string propertyName) {
            string cat = base.Category(propertyName);

            if ( cat == "Change This" ) { cat = "Wood"; }

            return cat;
        }

        /// <summary>
        /// These three categories open collapsed; every other category defers to the base class.
        /// </summary>
        public override bool CategoryStartsExpanded(string categoryName) {
            if (categoryName == "Axial") return false;
            if (categoryName == "Overrides") return false;
            if (categoryName == "Material Overrides") return false;
            return base.CategoryStartsExpanded(categoryName);
        }

        /// <summary>
        /// A static, immutable list of eleven category names, built once and giving the order in
        /// which the grid groups rows.
        /// </summary>
        private static readonly ImmutableList<string> mCategoryOrder = ImmutableList<string>.Empty
                                                                           .Add("Wood")
                                                                           .Add("Bracing")
                                                                           .Add("Size Constraints")
                                                                           .Add("Configuration")
                                                                           .Add("Axial")
                                                                           .Add("Beam")
                                                                           .Add("Deflections - Strong (dy)")
                                                                           .Add("Deflections - Weak (dz)")
                                                                           .Add("C-Factors")
                                                                           .Add("Overrides")
                                                                           .Add("Material Overrides");

        /// <summary>
        /// Returns the same shared instance on every call; being immutable, it cannot be changed by
        /// callers.
        /// </summary>
        public override ImmutableList<string> GetOrderedCategories() {
            return mCategoryOrder;
        }
        #endregion

        #region UIParameters

        /// <summary>
        /// Each call builds a new builder from mOriginal, replacing whatever mTemplate held, so
        /// staged edits never accumulate across setters.
        /// </summary>
        protected override void UpdateTemplate() {
            mTemplate = new WoodParameters.Builder(mOriginal);
        }

        #endregion

        #region CFactor private members.

        /// <summary>
        /// Read through mOriginal on every access, so helpers and getters never see a value staged
        /// in mTemplate.
        /// </summary>
        private CData cData => mOriginal.CData;

        /// <summary>
        /// Same as cData, but for the Configuration that holds the bolt, notch and lamination
        /// settings.
        /// </summary>
        private ConfigurationParameters mConfig => mOriginal.Configuration;

        /// <summary>
        /// Every factor helper below starts from this lookup in the stored CData's factor set.
        /// </summary>
        private CFactorInfo GetCFactorInfo(CFactor factor) => cData.Factors.Info(factor);

        /// <summary>
        /// A factor with no stored value reads as 1. For example, a Calculate factor with no value
        /// shows 1 in its row, the same number an override starts at.
        /// </summary>
        private double GetCFactorValue(CFactor factor) => GetCFactorInfo(factor).Value ?? 1d;

        private CFactorOption GetCFactorUseOption(CFactor factor) => GetCFactorInfo(factor).UseOption;

        /// <summary>
        /// Asks the factor set directly rather than checking UseOption. Visible and the Override
        /// flag rows depend on this.
        /// </summary>
        private bool IsOverride(CFactor factor) => cData.Factors.IsFactorOverriden(factor);

        /// <summary>
        /// Compares against the defaulted value from GetCFactorValue, so a missing value equals 1.
        /// </summary>
        private bool AreEqual(CFactor factor, double value) => DoubleUtility.Equals(GetCFactorValue(factor), value);

        /// <summary>
        /// Shared by the flag rows and by CFactorUsingOption. Turning an override on always starts
        /// at 1.0, and turning it off always returns to Calculate.
        /// </summary>
        private CData OverrideCFactor(CFactor factor, bool ovrRide) => ovrRide ? SetOverriddenCFactor(factor, 1d)
                                                                               : SetCFactor(factor, CFactorInfo.Calculate);

        /// <summary>
        /// Wraps the number in CFactorInfo.Override, so writing any value also marks the factor
        /// overridden.
        /// </summary>
        private CData SetOverriddenCFactor(CFactor factor, double value) => SetCFactor(factor, CFactorInfo.Override(value));

        /// <summary>
        /// Builds the replacement CData from the stored cData and its factor set with one factor's
        /// info replaced. Callers assign the result to mTemplate.CData, so other factors are
        /// carried over from mOriginal.
        /// </summary>
        private CData SetCFactor(CFactor factor, CFactorInfo info) => cData.WithFactors(cData.Factors.WithOverride(factor, info));

        /// <summary>
        /// Turns a grid option into factor info: Ignore and Calculate map directly, and Override
        /// goes through OverrideCFactor, so it starts at 1.0.
        /// </summary>
        private CData CFactorUsingOption(CFactor factor, CFactorOption option) { 
            switch(option) {
            case CFactorOption.Ignore:    return SetCFactor(factor, CFactorInfo.Ignore);
            case CFactorOption.Calculate: return SetCFactor(factor, CFactorInfo.Calculate);
            case CFactorOption.Override:  return OverrideCFactor(factor, true);
            // Any CFactorOption outside these three cases throws instead of leaving the factor
            // unchanged.
            default: throw new IXRARIXException("was a new CFactorOption added?");
            }
        }
        #endregion
     
        #region Enum maps.

        /// <summary>
        /// Static lazy maps from display name to enum value, each made by MakeLazyMap from an enum
        /// list and its naming function and shared by all instances. EnumConverter returns their
        /// Value for the matching property.
        /// </summary>
        private static Lazy<IReadOnlyDictionary<string, Enum>> mSpecificationMap = MakeLazyMap(WoodCodes.Specifications, s => WoodCodes.Name(s));
        private static Lazy<IReadOnlyDictionary<string, Enum>> mBeamTypeMap = MakeLazyMap(WoodParameterEnums.BeamTypes, bt => WoodParameterEnums.Name(bt));
        private static Lazy<IReadOnlyDictionary<string, Enum>> mLoadingPatternMap = MakeLazyMap(WoodParameterEnums.LoadingPatterns, lp => WoodParameterEnums.Name(lp));
        private static Lazy<IReadOnlyDictionary<string, Enum>> mNotchTypeMap = MakeLazyMap(WoodParameterEnums.NotchTypes, nt => WoodParameterEnums.Name(nt));
        private static Lazy<IReadOnlyDictionary<string, Enum>> mConditionTreatmentMap = MakeLazyMap(WoodParameterEnums.ConditionTreatments, ct => WoodParameterEnums.Name(ct));
        private static Lazy<IReadOnlyDictionary<string, Enum>> mWoodKMMap = MakeLazyMap(WoodParameterEnums.WoodKMs, km => WoodParameterEnums.Name(km));
        private static Lazy<IReadOnlyDictionary<string, Enum>> mWoodMoistureMap = MakeLazyMap(WoodParameterEnums.WoodMoistures, m => WoodParameterEnums.Name(m));
        private static Lazy<IReadOnlyDictionary<string, Enum>> mTempRangeMap = MakeLazyMap(WoodParameterEnums.WoodTemps, t => WoodParameterEnums.Name(t));
        private static Lazy<IReadOnlyDictionary<string, Enum>> mCFactorOptoinsMap = MakeLazyMap(WoodParameterEnums.CFactorOptions, cf => WoodParameterEnums.Name(cf));
        #endregion
    }
}
