/*
 * Exposes the end grain and toe-nail C-factors for withdrawal connections as option/value property
 * pairs over the base builder's Factors. It uses the same pattern as the lateral builder: reads
 * fall back to 1, and setters replace Factors only on a change. EnumConverter gives both option
 * properties mCFactorOptionsMap.Value, and Visible shows each value property only while IsOverride
 * is true for its factor.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Members.Wood;

namespace IXRARIX.VAConnect.Design.Wood
{
  public class WithdrawalCParametersBuilder : BaseCParametersBuilder
  {
    [Category(WITHDRAWALCATEGORY)]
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

    [Category(WITHDRAWALCATEGORY)]
    [DisplayName(" Ceg")]
    [Description("The value to use for the end grain factor, Ceg.")]
    [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
    public double Ceg
    {
      // A null Value reads as 1, and the setter compares against that same result.
      get { return Factors.Info( ConnectionCFactor.Ceg ).Value ?? 1; }
      set
      {
        // Only a value that differs reaches SetOverriddenCFactor, and its result replaces Factors.
        if( !DoubleUtility.Equals( Ceg, value ) )
          Factors = SetOverriddenCFactor( ConnectionCFactor.Ceg, value );
      }
    }

    [Category(WITHDRAWALCATEGORY)]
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
    [Category(WITHDRAWALCATEGORY)]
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
    public override System.Collections.Generic.IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
    {
      switch( propertyName )
      {
        // The lateral builder gives Ceg and Ctn mCFactorOptionsMap_NoCalc, but here both get
        // mCFactorOptionsMap.Value.
        case "CegOption":
        case "CtnOption":
          return mCFactorOptionsMap.Value;
        default:
          return base.EnumConverter( propertyName );
      }
    }

    public override bool Visible(string propertyName, string categoryName)
    {
      switch( propertyName )
      {
        // Value properties are hidden until IsOverride reports their factor as overridden; other
        // names defer to the base.
        case "Ceg": return IsOverride( ConnectionCFactor.Ceg );
        case "Ctn": return IsOverride( ConnectionCFactor.Ctn );
        default:
          return base.Visible( propertyName, categoryName );
      }
    }

    public WithdrawalCParametersBuilder(CParameters parameters) : base(parameters)
    {
    }

    /// <summary>
    /// Same string as LATERALCATEGORY.
    /// </summary>
    public const string WITHDRAWALCATEGORY = "C-Factors";
  }
}
