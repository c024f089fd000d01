/*
 * Runs four bolted shear detailing checks once at construction, from a connection model, its
 * adjustment-factor parameters and a skewed-loading flag. Each check adds its own messages and
 * returns a status, and the highest status is kept. Fit and overlap checks can fail the detailing,
 * while the steel side member and skewed loading checks only warn about factors the code
 * calculates under limited assumptions.
 */
namespace IXRARIX.VAConnect
{
  using IXRARIX.Core.Geometry;
  using IXRARIX.Core.Utility;
  using IXRARIX.Data.Materials;
  using IXRARIX.Design.Members.Wood;
  using IXRARIX.VAConnect.Design.Wood;
  using IXRARIX.VAConnect.Wood.BoltedShear;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  public class WBSDetailing : WoodBaseDetailing
  {
    private Model mModel;
    private CParameters mCParameters;

    public WBSDetailing( Model m, CParameters cParameters, Boolean hasSkewedLoading)
    {
      Debugging.AssertObject(m, "connection model sent to WBSDetailing");
      this.mModel = m;
      this.mCParameters = cParameters;
      CheckDetailing( hasSkewedLoading );
    }

    private void CheckDetailing(Boolean hasSkewedLoading)
    {
      // All four checks run while the array is built, so every message is added even when an
      // earlier check fails.
      DetailingStatus = new Status[] { CheckBoltsFitInMembers(), CheckBoltOverlap(), SteelGeometryFactorWarning(), SkewedLoadAssumptionWarning( hasSkewedLoading ) }
        .MaxBy(s => (Int32)s);
      CodeText = "Wood Bolted Shear Detailing Limits";
    }

    private Status CheckBoltsFitInMembers()
    {
      // One polygon is built per bolt from half its Dh and the bolt itself, and it is reused for
      // both member checks.
      var bolts = mModel.BoltGroup.Bolts.Select(b => new Polygon3D((b.ToBuilder().Dh) / 2.0, 25, b))
                                        .Execute();

      // If the main member fails, the side member is not checked and only one failure message is
      // added.
      if (!comp(main: true)) { AddFail("The bolt group does not fit in the Main Member."); return Status.Fail; }
      if (!comp(main: false)) { AddFail("The bolt group does not fit in the Side Member."); return Status.Fail; }

      AddInfo("The bolt group fits in the members.");
      return Status.OK;

      Boolean comp(Boolean main)
      {
        var poly = main ? mModel.MainMember.FrontBoundary() : mModel.SideMember.FrontBoundary();
        // Every bolt polygon must lie inside the member's front boundary; one bolt outside fails
        // the whole group.
        return bolts.All(b => poly.IsPolygonContained(b));
      }
    }

    private Status CheckBoltOverlap()
    {
      // A single bolt cannot overlap, so spacing is not checked.
      if (mModel.BoltGroup.BoltCount == 1) return Status.OK;

      var boltDia = mModel.BoltGroup.Typical.ToBuilder().Dh;
      // Spacing matters only with two or more columns or rows; for example Dh 0.8125 and spacing
      // 0.75 counts as overlap, and spacing equal to Dh does too.
      var columnOver = mModel.BoltGroup.ColumnCount > 1 && mModel.BoltGroup.ColumnSpacing <= boltDia;
      var rowOver = mModel.BoltGroup.RowCount > 1 && mModel.BoltGroup.RowSpacing <= boltDia;

      if (columnOver || rowOver) { AddFail("The bolts spacing is causing the bolts to overlap."); return Status.Fail; }

      AddInfo("The bolts do not overlap.");
      return Status.OK;
    }

    private Status SteelGeometryFactorWarning()
    {
      // Only a steel side member triggers this warning.
      if (!mModel.SideMember.Material.IsSteel()) return Status.OK;

      // A user-entered CΔ does not warn, only a calculated one.
      if (mCParameters.Factors.Info(ConnectionCFactor.Cdelta).UseOption == CFactorOption.Calculate)
      {
        AddWarning("The NDS Geometry Adjustment Factor, CΔ, is only calculated for wood members. The User is responsible for checking bolt hole, bolt spacing, and edge distance limits in the steel Side Member(s).");
        return Status.Warning;
      }

      return Status.OK;
    }

    private Status SkewedLoadAssumptionWarning(Boolean hasSkewedLoading)
    {
      Status status = Status.OK;

      // The warning about not including the influence of shear on the partial area can be
      //   included w/ the other influenced adjustment factors.
      IEnumerable<String> comp()
      {
        // The iterator is lazy, so this warning and the status change happen only when it is
        // enumerated by ToList below.
        if (hasSkewedLoading)
        {
          AddWarning("The influence of shear is not considered when calculating the Net Section, Row Tear-Out, and Group Tear-Out capacities.");
          status = Status.Warning;

          // Cg is listed only for groups of more than one bolt and when it is calculated.
          if (mModel.BoltGroup.BoltCount > 1 && mCParameters.Factors.Info(ConnectionCFactor.Cg).UseOption == CFactorOption.Calculate)
            yield return "Cg";

          if (mCParameters.Factors.Info(ConnectionCFactor.Cdelta).UseOption == CFactorOption.Calculate)
            yield return "CΔ";
        }
      }

      var influenced = comp().ToList();

      // The combined warning names one or both factors, joined by "and".
      if (influenced.Any())
      {
        AddWarning($"Calculation of the NDS Adjustment Factor(s), {String.Join(" and ", influenced)}, is based on the assumption that the members are loaded either parallel or perpendicular to the grain. Additional information on this assumption can be found in the Report Tables and Help File.");
        status = Status.Warning;
      }

      return status;
    }
  }
}
