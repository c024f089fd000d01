/*
 * Checks one value of a computed connection limit state against an expected value given in a
 * tokenized command: tokens[1] names the limit state, tokens[2] names the quantity (a result such
 * as demand or phi, "detailing", or for wood a C-factor), and tokens[3] holds the expected value.
 * Validate checks the token count, then dispatches on the active connection type in VAC.Controller
 * to a per-connection method. That method finds the limit state to check, either by class name
 * through LSType or by enum name through the project's design set. It then hands off to ValidateLS
 * for numeric quantities or to ValidateDetailing for display text. A null return means the check
 * passed, and a failure is the string built by Fail; the project is read from the controller on
 * every call rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.ColumnSplice;
using IXRARIX.VAConnect.DoubleAngleBolted;
using IXRARIX.VAConnect.DoubleAngleBoltedWelded;
using IXRARIX.VAConnect.DoubleAngleWelded;
using IXRARIX.VAConnect.DoubleAngleWeldedBolted;

namespace IXRARIX.VAConnect.Validation
{
  /// <inheritdoc />
  public class LimitStateAction : UI.Validation.SynchronousActionCommand
  {
    /// <inheritdoc />
    public LimitStateAction() : base("LimitState") { }
    
    /// <inheritdoc />
    protected override string Validate(IReadOnlyList<string> tokens)
    {
      // Every path below reads tokens[1] to tokens[3] without bounds checks, so this count check
      // against 4 must run first.
      var initialCheck = CheckNumberOfTokens(tokens, 4);
      if (initialCheck != null)
      {
        return Fail(initialCheck);
      }
      
      // Each connection type gets its own lookup because the limit-state catalogues and project
      // types differ; BasePlate has no catalogue of its own and uses the class-name lookup
      // directly.
      switch (VAC.Controller.ConnectionType)
      {
        case Connection.BasePlate:
          return ValidateGeneral(tokens);
        case Connection.ShearTab:
          return ValidateShearTab(tokens);
        case Connection.WeldedFlangePlate:
          return ValidateWeldedFlangePlate(tokens);
        case Connection.BoltedFlangePlate:
          return ValidateBoltedFlangePlate(tokens);
        case Connection.WoodBoltedShear :
          return ValidateWoodBoltedShear(tokens);
        case Connection.BoltedEndPlate:
          return ValidateBoltedEndPlate(tokens);
        case Connection.WoodFastenerWithdrawal :
          return ValidateWoodFastenerWithdrawal(tokens);
        case Connection.DoubleAngleBolted:
          return ValidateDoubleAngleBolted(tokens);
        case Connection.DoubleAngleWelded:
          return ValidateDoubleAngleWelded(tokens);
        case Connection.DoubleAngleWeldedBolted:
          return ValidateDoubleAngleWeldedBolted(tokens);
        case Connection.DoubleAngleBoltedWelded:
          return ValidateDoubleAngleBoltedWelded(tokens);
        case Connection.ColumnSplice:
          return ValidateColumnSplice(tokens);
        case Connection.BeamOverHSS:
          return ValidateBeamOverHSS(tokens);
        default:
          // A connection type with no case here throws instead of returning a failure message, so
          // every new Connection value needs its own case.
          throw new IXRARIXException("new connection type added");
      }
    }

    /// <summary>
    /// Resolves tokens[1] to a limit-state class, then picks the worst instance of that class. For
    /// example, if the project holds two BoltShearLS instances with unity 0.4 and 0.9, the 0.9 one
    /// is checked.
    /// </summary>
    private string ValidateGeneral(IReadOnlyList<string> tokens)
    {
      var type = LSType(tokens[1]);
      if (type == null)
      {
        return Fail($"Unable to parse \"{tokens[1]}\" to an applicable Limit State (check spelling and capitalization).");
      }
      
      // The GetType() equality matches the exact class only, so instances of subclasses of the
      // named type are not picked up.
      var maxLS = VAC.Controller.Project.ApplicableFlatLimitStates()
                     .Where(ls => ls.GetType() == type)
                     .MaxBy(ls => ls.UnityValue);
      // Covers the case where the project has no applicable limit state of that class.
      if (maxLS == null)
      {
        return Fail($"Unable to locate the limit state \"{tokens[1]}\" (check spelling and capitalization).");
      }
      
      // "detailing" is matched case-insensitively and switches to a text comparison of the unity
      // display; any other quantity name goes to the numeric path.
      return tokens[2].ToLower() == "detailing"
               ? ValidateDetailing(tokens, maxLS)
               : ValidateLS(tokens, maxLS);
    }

    /// <summary>
    /// Detailing requests go through the class-name lookup, while every other quantity is looked up
    /// by enum name and resolved to the design set's controlling instance.
    /// </summary>
    private string ValidateShearTab(IReadOnlyList<string> tokens)
    {
      if (tokens[2].ToLower() == "detailing")
      {
        return ValidateGeneral(tokens);
      }
      // tokens[1] is compared case-sensitively with the enum member's ToString(), so the command
      // must spell the member exactly as declared.
      if (!MoreLinq.SingleOrFalse(ShearTab.ShearTabDesign.ShearTabLimitStates,
                                  limitState => limitState.ToString() == tokens[1], out var ls))
      {
        return Fail($"Unable to locate the limit state \"{tokens[1]}\" (Shear Tab limit states should match the LS enum).");
      }
      
      // The direct cast throws if the active project is of another type. A null project, or a null
      // design set, flows through the ?. chain to the failure message instead.
      var design = (ShearTab.ShearTabProject)VAC.Controller.Project;
      var maxLS = design?.DesignSet?.ControllingLimitState(ls);

      return maxLS != null
               ? ValidateLS(tokens, maxLS)
               : Fail($"Unable to locate the limit state \"{tokens[1]}\" (Shear Tab limit states should match the LS enum).");
    }

    /// <summary>
    /// Same two-way split as the shear tab: class-name lookup for detailing, enum lookup on the
    /// project's Checks for numeric quantities.
    /// </summary>
    private string ValidateWeldedFlangePlate(IReadOnlyList<string> tokens)
    {
      if (tokens[2].ToLower() == "detailing")
      {
        return ValidateGeneral(tokens);
      }
      if (!MoreLinq.SingleOrFalse(WeldedFlangePlate.Check.WeldedFlangePlateLimitStates,
                                  limitState => limitState.ToString() == tokens[1], out var ls))
      {
        return Fail($"Unable to locate the limit state \"{tokens[1]}\" (Welded Flange Plate limit states should match the LS enum).");
      }

      var design = (WeldedFlangePlate.WeldedFlangePlateProject)VAC.Controller.Project;
      var maxLS = design?.Checks?.ControllingLimitState(ls);

      return maxLS != null
               ? ValidateLS(tokens, maxLS)
               : Fail($"Unable to locate the limit state \"{tokens[1]}\" (Welded Flange Plate limit states should match the LS enum).");
    }
    
    /// <summary>
    /// Mirrors the welded flange plate path, but uses the bolted flange plate enum list and project
    /// type.
    /// </summary>
    private string ValidateBoltedFlangePlate(IReadOnlyList<string> tokens)
    {
      if (tokens[2].ToLower() == "detailing")
      {
        return ValidateGeneral(tokens);
      }
      if (!MoreLinq.SingleOrFalse(BoltedFlangePlate.Check.BoltedFlangePlateLimitStates,
                                  limitState => limitState.ToString() == tokens[1], out var ls))
      {
        return Fail($"Unable to locate the limit state \"{tokens[1]}\" (Bolted Flange Plate limit states should match the LS enum).");
      }

      var design = (BoltedFlangePlate.BoltedFlangePlateProject)VAC.Controller.Project;
      var maxLS = design?.Checks?.ControllingLimitState(ls);

      return maxLS != null
               ? ValidateLS(tokens, maxLS)
               : Fail($"Unable to locate the limit state \"{tokens[1]}\" (Bolted Flange Plate limit states should match the LS enum).");
    }

    /// <summary>
    /// Unlike the steel paths, detailing compares against the design set's own Detailing limit
    /// state. tokens[1] may also be "controlling" in any case, which checks the overall controlling
    /// limit state instead of a named one.
    /// </summary>
    private string ValidateWoodBoltedShear(IReadOnlyList<string> tokens)
    {
      var designSet = ((Wood.BoltedShear.WBSProject)VAC.Controller.Project)?.DesignSet;
      
      if (tokens[2].ToLower() == "detailing")
      {
        // designSet is dereferenced here without ?., so a null project or design set throws on the
        // detailing path; the other paths below report a failure instead.
        return ValidateDetailing(tokens, designSet.Detailing);
      }
      if (tokens[1].ToLower() == "controlling")
      {
        // Only designSet is guarded with ?.; a null ControllingDesign would throw rather than
        // produce the failure message.
        var lim = designSet?.ControllingDesign.ControllingLimitState;
        return lim != null
                 ? ValidateLimitState(lim)
                 : Fail("Unable to locate the controlling limit state.");
      }
      if (!MoreLinq.SingleOrFalse(Wood.BoltedShear.WBSDesign.WBSLimitStates, limitState => limitState.ToString() == tokens[1], out var ls))
      {
        return Fail($"Unable to locate the limit state \"{tokens[1]}\" (Wood Bolted Shear limit states should match the LS enum).");
      }

      var maxLS = designSet?.ControllingLimitState(ls);
      return maxLS != null
               ? ValidateLimitState(maxLS)
               : Fail($"Unable to locate the limit state \"{tokens[1]}\" (Wood Bolted Shear limit states should match the LS enum).");

      // Any quantity starting with "c" is treated as a C-factor. None of the quantity names in
      // LSValue begin with "c", so the two sets cannot collide.
      string ValidateLimitState(BaseLS limitState)
      {
        return tokens[2].ToLower().StartsWith("c")
                 ? ValidateCFactor()
                 : ValidateLS(tokens, limitState);
      }

      string ValidateCFactor()
      {
        // "cd" is matched case-insensitively and reads the load-duration factor directly. Every
        // other C-factor name must match the yield-mode-only enum's ToString() exactly, so "CM"
        // and "cm" are treated differently.
        var loadCheck = tokens[2].ToLower() == "cd";
        var check = MoreLinq.SingleOrFalse(Design.Wood.WoodEnums.CFactors_YieldModeOnly,
                                           t => t.ToString() == tokens[2],
                                           out var cFactorEnum);
        // Both factor sources come from the controlling design, so a C-factor check always reads
        // the governing design regardless of which limit state tokens[1] named.
        var factor = loadCheck
                       ? designSet.ControllingDesign.WoodLoadDurationFactor
                       : (check
                            ? designSet.ControllingDesign[cFactorEnum]
                            : null);
        if (factor == null)
        {
          return Fail($"Unable to locate C-Factor \"{tokens[2]}\" (C-Factor should match the ConnectionCFactor enum).");
        }
        // Parsed with the invariant culture and NumberStyles.Float, so "0.9" and "9e-1" are
        // accepted but "0,9" is rejected whatever the machine's locale.
        if (!double.TryParse(tokens[3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value))
        {
          return Fail($"Unable to parse '{tokens[3]}'");
        }
        // The expected number is compared with the factor's CFactor value; the pass rule lives in
        // the base class ValidateValue.
        return ValidateValue(value, factor.CFactor);
      }
    }
    
    /// <summary>
    /// Same flow as wood bolted shear, including the "controlling" keyword and the "c" prefix rule.
    /// The only difference is that C-factor names are matched against the full CFactors enum
    /// instead of the yield-mode-only subset.
    /// </summary>
    private string ValidateWoodFastenerWithdrawal(IReadOnlyList<string> tokens)
    {
      var designSet = ((Wood.FastenerWithdrawal.FWProject)VAC.Controller.Project)?.DesignSet;
      
      if (tokens[2].ToLower() == "detailing")
      {
        // As in the bolted shear path, designSet has no null guard here, so a null project throws
        // on a detailing request.
        return ValidateDetailing(tokens, designSet.Detailing);
      }
      if (tokens[1].ToLower() == "controlling")
      {
        var lim = designSet?.ControllingDesign.ControllingLimitState;
        return lim != null
                 ? ValidateLimitState(lim)
                 : Fail("Unable to locate the controlling limit state.");
      }
      if (!MoreLinq.SingleOrFalse(Wood.FastenerWithdrawal.FWDesign.FWLimitStates, limitState => limitState.ToString() == tokens[1], out var ls))
      {
        return Fail($"Unable to locate the limit state \"{tokens[1]}\" (Wood Fastener Withdrawal limit states should match the LS enum).");
      }
      
      var maxLS = designSet?.ControllingLimitState(ls);
      return maxLS != null
               ? ValidateLimitState(maxLS)
               : Fail($"Unable to locate the limit state \"{tokens[1]}\" (Wood Fastener Withdrawal limit states should match the LS enum).");

      string ValidateLimitState(BaseLS limitState)
      {
        return tokens[2].ToLower().StartsWith("c")
                 ? ValidateCFactor()
                 : ValidateLS(tokens, limitState);
      }
      
      string ValidateCFactor()
      {
        var loadCheck = tokens[2].ToLower() == "cd";
        // The full C-factor list is used here, so factors outside the yield-mode subset can be
        // checked for fastener withdrawal.
        var check = MoreLinq.SingleOrFalse(Design.Wood.WoodEnums.CFactors,
                                           t => t.ToString() == tokens[2],
                                           out var cFactorEnum);
        var factor = loadCheck
                       ? designSet.ControllingDesign.WoodLoadDurationFactor
                       : (check
                            ? designSet.ControllingDesign[cFactorEnum]
                            : null);
        if (factor == null)
        {
          return Fail($"Unable to locate C-Factor \"{tokens[2]}\" (C-Factor should match the ConnectionCFactor enum).");
        }
        if (!double.TryParse(tokens[3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value))
        {
          return Fail($"Unable to parse '{tokens[3]}'");
        }
        return ValidateValue(value, factor.CFactor);
      }
    }

    /// <summary>
    /// Detailing uses the design set's Detailing limit state rather than a class-name lookup.
    /// Numeric quantities use the controlling instance for the enum member named in tokens[1].
    /// </summary>
    private string ValidateBoltedEndPlate(IReadOnlyList<string> tokens)
    {
      // The cast throws if the active project is not a bolted end plate project; only a null
      // project is absorbed by ?.
      var designSet = ((BoltedEndPlate.BEPProject)VAC.Controller.Project)?.DesignSet;

      if (tokens[2].ToLower() == "detailing")
      {
        return ValidateDetailing(tokens, designSet.Detailing);
      }
      if (!MoreLinq.SingleOrFalse(BoltedEndPlate.BEPDesign.BEPLimitStates,
                                  limitState => limitState.ToString() == tokens[1], out var ls))
      {
        return Fail($"Unable to locate the limit state \"{tokens[1]}\" (Bolted End Plate limit states should match the LS enum).");
      }

      var maxLS = designSet?.ControllingLimitState(ls);
      return maxLS != null
               ? ValidateLS(tokens, maxLS)
               : Fail($"Unable to locate the limit state \"{tokens[1]}\" (Bolted End Plate limit states should match the LS enum).");
    }

    /// <summary>
    /// Follows the shear tab pattern: class-name lookup for detailing, enum lookup on DesignSet
    /// otherwise, with a null project or design set reported as not found.
    /// </summary>
    private string ValidateDoubleAngleBolted(IReadOnlyList<string> tokens)
    {
      if (tokens[2].ToLower() == "detailing")
      {
        return ValidateGeneral(tokens);
      }
      if (!MoreLinq.SingleOrFalse(DoubleAngleBolted.Check.DoubleAngleBoltedLimitStates,
                                  limitState => limitState.ToString() == tokens[1], out var ls))
      {
        return Fail($"Unable to locate the limit state \"{tokens[1]}\" (Double Angle Bolted limit states should match the LS enum).");
      }

      var design = (DoubleAngleBoltedProject)VAC.Controller.Project;
      var maxLS = design?.DesignSet?.ControllingLimitState(ls);

      return maxLS != null
               ? ValidateLS(tokens, maxLS)
               : Fail($"Unable to locate the limit state \"{tokens[1]}\" (Double Angle Bolted limit states should match the LS enum).");
    }

    /// <summary>
    /// Same pattern as the bolted double angle, with its own enum list and project type.
    /// </summary>
    private string ValidateDoubleAngleWelded(IReadOnlyList<string> tokens)
    {
      if (tokens[2].ToLower() == "detailing")
      {
        return ValidateGeneral(tokens);
      }
      if (!MoreLinq.SingleOrFalse(DoubleAngleWelded.Check.DoubleAngleWeldedLimitStates,
                                  limitState => limitState.ToString() == tokens[1], out var ls))
      {
        return Fail($"Unable to locate the limit state \"{tokens[1]}\" (Double Angle Welded limit states should match the LS enum).");
      }

      var design = (DoubleAngleWeldedProject)VAC.Controller.Project;
      var maxLS = design?.DesignSet?.ControllingLimitState(ls);

      return maxLS != null
               ? ValidateLS(tokens, maxLS)
               : Fail($"Unable to locate the limit state \"{tokens[1]}\" (Double Angle Welded limit states should match the LS enum).");
    }

    /// <summary>
    /// Same pattern again; the welded/bolted and bolted/welded variants use separate enum lists and
    /// separate project types.
    /// </summary>
    private string ValidateDoubleAngleWeldedBolted(IReadOnlyList<string> tokens)
    {
      if (tokens[2].ToLower() == "detailing")
      {
        return ValidateGeneral(tokens);
      }
      if (!MoreLinq.SingleOrFalse(DoubleAngleWeldedBolted.Check.DoubleAngleWeldedBoltedLimitStates,
                                  limitState => limitState.ToString() == tokens[1], out var ls))
      {
        return Fail($"Unable to locate the limit state \"{tokens[1]}\" (Double Angle Welded/Bolted limit states should match the LS enum).");
      }

      var design = (DoubleAngleWeldedBoltedProject)VAC.Controller.Project;
      var maxLS = design?.DesignSet?.ControllingLimitState(ls);

      return maxLS != null
               ? ValidateLS(tokens, maxLS)
               : Fail($"Unable to locate the limit state \"{tokens[1]}\" (Double Angle Welded/Bolted limit states should match the LS enum).");
    }

    private string ValidateDoubleAngleBoltedWelded(IReadOnlyList<string> tokens)
    {
      if (tokens[2].ToLower() == "detailing")
      {
        return ValidateGeneral(tokens);
      }
      if (!MoreLinq.SingleOrFalse(DoubleAngleBoltedWelded.Check.DoubleAngleBoltedWeldedLimitStates,
                                  limitState => limitState.ToString() == tokens[1], out var ls))
      {
        return Fail($"Unable to locate the limit state \"{tokens[1]}\" (Double Angle Bolted/Welded limit states should match the LS enum).");
      }

      var design = (DoubleAngleBoltedWeldedProject)VAC.Controller.Project;
      var maxLS = design?.DesignSet?.ControllingLimitState(ls);

      return maxLS != null
               ? ValidateLS(tokens, maxLS)
               : Fail($"Unable to locate the limit state \"{tokens[1]}\" (Double Angle Bolted/Welded limit states should match the LS enum).");
    }

    /// <summary>
    /// Detailing reads designSet.Detailing directly, so a null design set throws here but becomes a
    /// not-found failure on the numeric path.
    /// </summary>
    private string ValidateColumnSplice(IReadOnlyList<string> tokens)
    {
      var designSet = ((ColumnSplice.ColumnSpliceProject)VAC.Controller.Project)?.DesignSet;

      if (tokens[2].ToLower() == "detailing")
      {
        return ValidateDetailing(tokens, designSet.Detailing);
      }
      if (!MoreLinq.SingleOrFalse(ColumnSplice.ColSpliceDesign.ColSpliceLimitStates,
                                  limitState => limitState.ToString() == tokens[1], out var ls))
      {
        return Fail($"Unable to locate the limit state \"{tokens[1]}\" (Column Splice limit states should match the LS enum).");
      }

      var maxLS = designSet?.ControllingLimitState(ls);
      return maxLS != null
               ? ValidateLS(tokens, maxLS)
               : Fail($"Unable to locate the limit state \"{tokens[1]}\" (Column Splice limit states should match the LS enum).");
    }
    
    /// <summary>
    /// Same structure as the column splice path, with the beam-over-HSS enum list and project type.
    /// </summary>
    private string ValidateBeamOverHSS(IReadOnlyList<string> tokens)
    {
      var designSet = ((BeamOverHSS.BOHProject)VAC.Controller.Project)?.DesignSet;

      if (tokens[2].ToLower() == "detailing")
      {
        return ValidateDetailing(tokens, designSet.Detailing);
      }
      if (!MoreLinq.SingleOrFalse(BeamOverHSS.BOHDesign.BOHLimitStates,
                                  limitState => limitState.ToString() == tokens[1], out var ls))
      {
        return Fail($"Unable to locate the limit state \"{tokens[1]}\" (Beam Over HSS limit states should match the LS enum).");
      }

      var maxLS = designSet?.ControllingLimitState(ls);
      return maxLS != null
               ? ValidateLS(tokens, maxLS)
               : Fail($"Unable to locate the limit state \"{tokens[1]}\" (Beam Over HSS limit states should match the LS enum).");
    }

    /// <summary>
    /// Derives the expected number from the limit state and compares it with tokens[3]. When the
    /// limit state does not apply, the expected value is forced to 0 without looking at tokens[2]:
    /// for example, "phi" with "0" passes, and even an unknown quantity name does not fail the
    /// parse check.
    /// </summary>
    private string ValidateLS(IReadOnlyList<string> tokens,
                              BaseLS ls)
    {
      // ReSharper disable once PossibleInvalidOperationException
      var expected = ls.Applies
                       ? LSValue(ls, tokens[2])
                       : 0;
      // A null from LSValue means the quantity name was unknown or does not exist on this kind of
      // limit state.
      if (expected == null)
      {
        return Fail($"Unable to parse \"{tokens[2]}\" token.");
      }
      // Float with the invariant culture allows a sign, a decimal point, an exponent and
      // surrounding white space, but no thousands separators.
      if (!double.TryParse(tokens[3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var input))
      {
        return Fail($"Unable to parse '{tokens[3]}'");
      }
      return ValidateValue(input, expected.Value);
    }
    
    /// <summary>
    /// The comparison is exact and case-sensitive against the limit state's display text, so "OK"
    /// and "ok" differ. A match returns null, meaning pass.
    /// </summary>
    private string ValidateDetailing(IReadOnlyList<string> tokens,
                                     BaseLS ls)
    {
      return tokens[3] == ls.UnityDisplay ? null
                                          : Fail($"{ls.GetType().Name}, Expected \"{tokens[3]}\" but got \"{ls.UnityDisplay}\"");
    }
    
    /// <summary>
    /// The lookups are tried in order and the first non-null type wins. Each key equals its class
    /// name exactly, and an unmatched name yields null, which ValidateGeneral reports as a parse
    /// failure.
    /// </summary>
    private static Type LSType(string ls) => CheckACIAnchorage(ls) ?? CheckConcrete(ls) ?? CheckSteel(ls) ?? CheckWood(ls);
    
    /// <summary>
    /// Covers the concrete anchorage limit states; comparison is ordinal and case-sensitive.
    /// </summary>
    private static Type CheckACIAnchorage(string ls)
    {
      if (ls == "AnchorageDetailingLS")
      {
        return typeof(AnchorageDetailingLS);
      }
      if (ls == "AnchorageInteractionLS")
      {
        return typeof(AnchorageInteractionLS);
      }
      if (ls == "BoltShearLS")
      {
        return typeof(BoltShearLS);
      }
      if (ls == "GroupShearBreakoutLS")
      {
        return typeof(GroupShearBreakoutLS);
      }
      if (ls == "GroupShearPryoutLS")
      {
        return typeof(GroupShearPryoutLS);
      }
      if (ls == "SingleShearPryoutLS")
      {
        return typeof(SingleShearPryoutLS);
      }
      if (ls == "BoltTensionLS")
      {
        return typeof(BoltTensionLS);
      }
      if (ls == "ConcretePulloutLS")
      {
        return typeof(ConcretePulloutLS);
      }
      if (ls == "GroupSideBlowoutLS")
      {
        return typeof(GroupSideBlowoutLS);
      }
      if (ls == "GroupTensionBreakoutLS")
      {
        return typeof(GroupTensionBreakoutLS);
      }
      if (ls == "SingleSideBlowoutLS")
      {
        return typeof(SingleSideBlowoutLS);
      }
      if (ls == "SingleTensionBreakoutLS")
      {
        return typeof(SingleTensionBreakoutLS);
      }
      return null;
    }
    
    /// <summary>
    /// Only one concrete limit state is recognised by name.
    /// </summary>
    private static Type CheckConcrete(string ls)
    {
      if (ls == "ConcreteBearingLS")
      {
        return typeof(ConcreteBearingLS);
      }
      return null;
    }
    
    /// <summary>
    /// Steel limit states, including the detailing classes that the steel connection paths reach
    /// when tokens[2] is "detailing".
    /// </summary>
    private static Type CheckSteel(string ls)
    {
      if (ls == "BlockShearLS")
      {
        return typeof(BlockShearLS);
      }
      if (ls == "BoltBSLS")
      {
        return typeof(BoltBSLS);
      }
      if (ls == "PlateBSLS")
      {
        return typeof(PlateBSLS);
      }
      if (ls == "ConcentricFilletWeldLineLS")
      {
        return typeof(ConcentricFilletWeldLineLS);
      }
      if (ls == "FilletWeldGroupLS")
      {
        return typeof(FilletWeldGroupLS);
      }
      // The key has no "LS" suffix because it matches the class name FlangePlateBS, so the command
      // must use that exact spelling.
      if (ls == "FlangePlateBS")
      {
        return typeof(FlangePlateBS);
      }
      if (ls == "FlangeWeldBaseMetalLS")
      {
        return typeof(FlangeWeldBaseMetalLS);
      }
      if (ls == "WeldedElementTensionRuptureLS")
      {
        return typeof(WeldedElementTensionRuptureLS);
      }
      if (ls == "WeldedFlangePlateDetailsLS")
      {
        return typeof(WeldedFlangePlateDetailsLS);
      }
      if (ls == "BaseMetalLS")
      {
        return typeof(BaseMetalLS);
      }
      if (ls == "BasePlateDetailingLS")
      {
        return typeof(BasePlateDetailingLS);
      }
      if (ls == "BoltedPlateTensionRuptureLS")
      {
        return typeof(BoltedPlateTensionRuptureLS);
      }
      if (ls == "ElementTensionRuptureLS")
      {
        return typeof(ElementTensionRuptureLS);
      }
      if (ls == "EccentricFilletWeldBaseLS")
      {
        return typeof(EccentricFilletWeldBaseLS);
      }
      if (ls == "GroupBoltShearLS")
      {
        return typeof(GroupBoltShearLS);
      }
      if (ls == "PlateBendingLS")
      {
        return typeof(PlateBendingLS);
      }
      if (ls == "PlateCompressionBucklingLS")
      {
        return typeof(PlateCompressionBucklingLS);
      }
      if (ls == "PlateFlexuralCapacityLS")
      {
        return typeof(PlateFlexuralCapacityLS);
      }
      if (ls == "PlateFlexuralRuptureLS")
      {
        return typeof(PlateFlexuralRuptureLS);
      }
      if (ls == "PlateInteractionLS")
      {
        return typeof(PlateInteractionLS);
      }
      if (ls == "PlateShearRuptureLS")
      {
        return typeof(PlateShearRuptureLS);
      }
      if (ls == "PlateShearYieldLS")
      {
        return typeof(PlateShearYieldLS);
      }
      if (ls == "PlateTensionYieldLS")
      {
        return typeof(PlateTensionYieldLS);
      }
      if (ls == "ShearTabDetailingLS")
      {
        return typeof(ShearTabDetailingLS);
      }
      if (ls == "SingleBoltShearLS")
      {
        return typeof(SingleBoltShearLS);
      }
      if (ls == "DoubleAngleBoltedDetailingLS")
      {
        return typeof(DoubleAngleBoltedDetailingLS);
      }
      if (ls == "BoltShearTensionPryingLS")
      {
        return typeof(BoltShearTensionPryingLS);
      }
      if (ls == "DoubleAngleWeldedDetailingLS")
      {
        return typeof(DoubleAngleWeldedDetailingLS);
      }
      if (ls == "DoubleAngleWeldedBoltedDetailingLS")
      {
        return typeof(DoubleAngleWeldedBoltedDetailingLS);
      }
      if (ls == "DoubleAngleBoltedWeldedDetailingLS")
      {
        return typeof(DoubleAngleBoltedWeldedDetailingLS);
      }
      return null;
    }
    
    /// <summary>
    /// The wood names, like the others, are the class names of the limit states.
    /// </summary>
    private static Type CheckWood(string ls)
    {
      // WBS names cover the wood bolted shear yield modes, tearout, net section and detailing;
      // these are only reached through ValidateGeneral, since the wood paths use the design set
      // instead.
      if (ls == "WBSModeI_Main")
      {
        return typeof(WBSModeI_Main);
      }
      if (ls == "WBSModeI_Side")
      {
        return typeof(WBSModeI_Side);
      }
      if (ls == "WBSModeII")
      {
        return typeof(WBSModeII);
      }
      if (ls == "WBSModeIII_Main")
      {
        return typeof(WBSModeIII_Main);
      }
      if (ls == "WBSModeIII_Side")
      {
        return typeof(WBSModeIII_Side);
      }
      if (ls == "WBSModeIV")
      {
        return typeof(WBSModeIV);
      }
      if (ls == "WBSNetSectionTension")
      {
        return typeof(WBSNetSectionTension);
      }
      if (ls == "WBSRowTearout")
      {
        return typeof(WBSRowTearout);
      }
      if (ls == "WBSGroupTearout")
      {
        return typeof(WBSGroupTearout);
      }
      if (ls == "WBSDetailing")
      {
        return typeof(WBSDetailing);
      }
      // FW names cover fastener withdrawal limit states.
      if (ls == "FWWithdrawal")
      {
        return typeof(FWWithdrawal);
      }
      if (ls == "FWPullThrough")
      {
        return typeof(FWPullThrough);
      }
      if (ls == "FWDetailing")
      {
        return typeof(FWDetailing);
      }
      return null;
    }

    /// <summary>
    /// Maps the quantity name in tokens[2], compared case-insensitively, to a number on the limit
    /// state. It returns null for an unknown name or, for the wood-only names, when the limit state
    /// is not of the needed kind.
    /// </summary>
    private static double? LSValue(BaseLS ls,
                                   string v)
    {
      switch (v.ToLower())
      {
        case "demand":
          return ls.Demand;
        case "designcapacity":
          return ls.Strength;
        case "nominalcapacity":
          return ls.NominalCapacity;
        case "phi":
          return ls.Phi;
        case "unity":
          // When the unity ratio is NaN or infinite, the displayed unity text is parsed instead,
          // so the command can compare against what is shown.
          return ls.UnityValue.IsNanOrInfinity() ? DoubleUtility.TryParse(ls.UnityDisplay) : ls.UnityValue;
        case "unstiffenedcolumnstrength":
          // Unlike the wood cases, a limit state that is not a column stiffener design force
          // yields 0 rather than null, so the comparison proceeds against 0.
          return ls is BoltedEndPlate.ColumnStiffenerDesignForce bepLs ? bepLs.UnstiffenedColumnStrength : 0;
        case "totaldemand":
          // Same 0 fallback as the unstiffened column strength case.
          return ls is BoltedEndPlate.ColumnStiffenerDesignForce bepLs2 ? bepLs2.TotalDemand : 0;
        case "wprime":
        case "zprime":
          // "wprime" and "zprime" both read Zprime from any wood limit state.
          return ls is WoodBaseLS woodLS ? woodLS.Zprime : (double?)null;
        case "z":
          // "z" is only available on wood yield limit states.
          return ls is WoodYieldLS yieldLs ? yieldLs.Z : (double?)null;
        case "w":
          // "w" maps to the nominal capacity, but only for fastener withdrawal limit states; on
          // any other limit state it yields null.
          return ls is FWBaseLS fwLS ? fwLS.NominalCapacity : (double?)null;
        default:
          return null;
      }
    }
  }
}
