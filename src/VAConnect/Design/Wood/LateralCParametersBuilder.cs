/*
 * Exposes lateral connection C-factors as editable properties, one option/value pair per factor,
 * over the Factors collection held by the base builder. Each option getter reads the factor's
 * UseOption, and each value getter reads its Value, falling back to 1 when that is null. Setters
 * first compare against the current getter result. Only when it differs do they replace Factors
 * with the result of CFactorUsingOption or SetOverriddenCFactor, so Factors is reassigned rather
 * than edited in place. The EnumConverter, Visible, DisplayName and Description overrides switch
 * on property-name strings, so renaming a property also means updating the matching case strings.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Members.Wood;

namespace IXRARIX.VAConnect.Design.Wood
{
  public class LateralCParametersBuilder : BaseCParametersBuilder
  {
    [Category(LATERALCATEGORY)]
    [DisplayName("Cg - Group Action Factor")]
    [Description("Select how to use the adjustment factor.  If set to 'Ignore', a value of 1.0 will be used.")]
    public CFactorOption CgOption
    {
      // Reads the option from Factors on every access instead of caching it, so the setter's
      // comparison always sees the current state.
      get { return Factors.Info( ConnectionCFactor.Cg ).UseOption; }
      set
      {
        // An unchanged option skips the call to CFactorUsingOption and leaves Factors as it is.
        if( CgOption != value )
          Factors = CFactorUsingOption( ConnectionCFactor.Cg, value );
      }
    }

    [Category(LATERALCATEGORY)]
    [DisplayName(" Cg")]
    [Description("The value to use for the group action factor, Cg.")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Cg
    {
      // A factor whose Value is null reads as 1, the same neutral value the description gives for
      // 'Ignore'; for example, an unset Cg shows 1.0.
      get { return Factors.Info( ConnectionCFactor.Cg ).Value ?? 1; }
      set
      {
        // The comparison is against the getter and uses DoubleUtility.Equals rather than !=. So
        // setting 1 on a factor whose Value is null counts as no change, and SetOverriddenCFactor
        // is not called.
        if( !DoubleUtility.Equals( Cg, value ) )
          Factors = SetOverriddenCFactor( ConnectionCFactor.Cg, value );
      }
    }

    /// <summary>
    /// Has no DisplayName attribute; its label comes from the DisplayName override further down.
    /// </summary>
    [Category(LATERALCATEGORY)]
    [Description("Select how to use the adjustment factor.  If set to 'Ignore', a value of 1.0 will be used.")]
    public CFactorOption CdeltaOption
    {
      get { return Factors.Info( ConnectionCFactor.Cdelta ).UseOption; }
      set
      {
        if( CdeltaOption != value )
          Factors = CFactorUsingOption( ConnectionCFactor.Cdelta, value );
      }
    }

    /// <summary>
    /// Has neither a DisplayName nor a Description attribute; both come from the overrides further
    /// down, which use the Δ form.
    /// </summary>
    [Category(LATERALCATEGORY)]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Cdelta
    {
      get { return Factors.Info( ConnectionCFactor.Cdelta ).Value ?? 1; }
      set
      {
        if( !DoubleUtility.Equals( Cdelta, value ) )
          Factors = SetOverriddenCFactor( ConnectionCFactor.Cdelta, value );
      }
    }

    [Category(LATERALCATEGORY)]
    [DisplayName("Ceg - End Grain Factor")]
    [Description("Select how to use the adjustment factor.  If set to 'Ignore', a value of 1.0 will be used.")]
    public CFactorOption CegOption
    {
      get { return Factors.Info( ConnectionCFactor.Ceg ).UseOption; }
      set
      {
        if( CegOption != value )
          Factors = CFactorUsingOption( ConnectionCFactor.Ceg, value );
      }
    }

    [Category(LATERALCATEGORY)]
    [DisplayName(" Ceg")]
    [Description("The value to use for the end grain factor, Ceg.")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Ceg
    {
      get { return Factors.Info( ConnectionCFactor.Ceg ).Value ?? 1; }
      set
      {
        if( !DoubleUtility.Equals( Ceg, value ) )
          Factors = SetOverriddenCFactor( ConnectionCFactor.Ceg, value );
      }
    }

    [Category(LATERALCATEGORY)]
    [DisplayName("Cdi - Diaphragm Factor")]
    [Description("Select how to use the adjustment factor.  If set to 'Ignore', a value of 1.0 will be used.")]
    public CFactorOption CdiOption
    {
      get { return Factors.Info( ConnectionCFactor.Cdi ).UseOption; }
      set
      {
        if( CdiOption != value )
          Factors = CFactorUsingOption( ConnectionCFactor.Cdi, value );
      }
    }

    [Category(LATERALCATEGORY)]
    [DisplayName(" Cdi")]
    [Description("The value to use for the diaphragm factor, Cdi.")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Cdi
    {
      get { return Factors.Info( ConnectionCFactor.Cdi ).Value ?? 1; }
      set
      {
        if( !DoubleUtility.Equals( Cdi, value ) )
          Factors = SetOverriddenCFactor( ConnectionCFactor.Cdi, value );
      }
    }

    [Category(LATERALCATEGORY)]
    [DisplayName("Ctn - Toe-Nail Factor")]
    [Description("Select how to use the adjustment factor.  If set to 'Ignore', a value of 1.0 will be used.")]
    public CFactorOption CtnOption
    {
      get { return Factors.Info( ConnectionCFactor.Ctn ).UseOption; }
      set
      {
        if( CtnOption != value )
          Factors = CFactorUsingOption( ConnectionCFactor.Ctn, value );
      }
    }

    [DisplayName(" Ctn")]
    [Category(LATERALCATEGORY)]
    [Description("The value to use for the toe-nail factor, Ctn.")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Ctn
    {
      get { return Factors.Info( ConnectionCFactor.Ctn ).Value ?? 1; }
      set
      {
        if( !DoubleUtility.Equals( Ctn, value ) )
          Factors = SetOverriddenCFactor( ConnectionCFactor.Ctn, value );
      }
    }

    [Category(LATERALCATEGORY)]
    [DisplayName("Ci - Incising Factor")]
    [Description("Select how to use the adjustment factor.  If set to 'Ignore', a value of 1.0 will be used.")]
    public CFactorOption CiOption
    {
      // The Ci pair maps to ConnectionCFactor.Cincising, not to a member named Ci.
      get { return Factors.Info( ConnectionCFactor.Cincising ).UseOption; }
      set
      {
        if( CiOption != value )
          Factors = CFactorUsingOption( ConnectionCFactor.Cincising, value );
      }
    }

    [Category(LATERALCATEGORY)]
    [DisplayName(" Ci")]
    [Description("The value to use for the incising factor, Ci.")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Ci
    {
      get { return Factors.Info( ConnectionCFactor.Cincising ).Value ?? 1; }
      set
      {
        if( !DoubleUtility.Equals( Ci, value ) )
          Factors = SetOverriddenCFactor( ConnectionCFactor.Cincising, value );
      }
    }

    [Category(LATERALCATEGORY)]
    [DisplayName("CF - Size Factor")]
    [Description("Select how to use the adjustment factor.  If set to 'Ignore', a value of 1.0 will be used.")]
    public CFactorOption CFOption
    {
      get { return Factors.Info( ConnectionCFactor.CF ).UseOption; }
      set
      {
        if( CFOption != value )
          Factors = CFactorUsingOption( ConnectionCFactor.CF, value );
      }
    }

    [Category(LATERALCATEGORY)]
    [DisplayName(" CF")]
    [Description("The value to use for the size factor, CF.")]
    [Units( ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
    public double CF
    {
      get { return Factors.Info( ConnectionCFactor.CF ).Value ?? 1; }
      set { if( !DoubleUtility.Equals( CF, value ) ) Factors = SetOverriddenCFactor( ConnectionCFactor.CF, value ); }
    }

    /// <summary>
    /// Picks the option list for each option property by name. CgOption, CdeltaOption, CiOption and
    /// CFOption get mCFactorOptionsMap.Value, while CegOption, CdiOption and CtnOption get
    /// mCFactorOptionsMap_NoCalc. Any other name defers to the base.
    /// </summary>
    public override System.Collections.Generic.IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
    {
      switch( propertyName )
      {
        case "CgOption":
        case "CdeltaOption":
        case "CiOption":
        case "CFOption":
          return mCFactorOptionsMap.Value;
        case "CegOption":
        case "CdiOption":
        case "CtnOption":
          return mCFactorOptionsMap_NoCalc;
        default:
          return base.EnumConverter( propertyName );
      }
    }

    /// <summary>
    /// Shows each value property only while IsOverride is true for its factor; for example, Cg
    /// stays hidden unless IsOverride(ConnectionCFactor.Cg) returns true. Option properties and all
    /// other names fall through to the base.
    /// </summary>
    public override bool Visible(string propertyName, string categoryName)
    {
      switch( propertyName )
      {
        case "Cg": return IsOverride( ConnectionCFactor.Cg );
        case "Cdelta": return IsOverride( ConnectionCFactor.Cdelta );
        case "Ceg": return IsOverride( ConnectionCFactor.Ceg );
        case "Cdi": return IsOverride( ConnectionCFactor.Cdi );
        case "Ctn": return IsOverride( ConnectionCFactor.Ctn );
        // Keyed to Cincising, the same factor the Ci getter and setter use.
        case "Ci": return IsOverride( ConnectionCFactor.Cincising );
        case "CF": return IsOverride( ConnectionCFactor.CF );
        default:
          return base.Visible( propertyName, categoryName );
      }
    }

    /// <summary>
    /// Supplies the CΔ labels here because neither CdeltaOption nor Cdelta carries a DisplayName
    /// attribute. The leading space in " CΔ" follows the style of the other value properties'
    /// attribute names.
    /// </summary>
    public override string DisplayName(string propertyName)
    {
      if( propertyName == "CdeltaOption" )
        return "CΔ - Geometry Factor";
      if( propertyName == "Cdelta" )
        return " CΔ";
      return base.DisplayName( propertyName );
    }

    /// <summary>
    /// Only Cdelta gets a description here; CdeltaOption keeps the one from its attribute.
    /// </summary>
    public override string Description(string propertyName)
    {
      if( propertyName == "Cdelta" )
        return "The value to use for the geometry factor, CΔ.";
      return base.Description( propertyName );
    }

    public LateralCParametersBuilder(CParameters parameters) : base(parameters)
    {
    }

    /// <summary>
    /// Holds the same string as WITHDRAWALCATEGORY in the withdrawal builder.
    /// </summary>
    public const string LATERALCATEGORY = "C-Factors";
  }
}
