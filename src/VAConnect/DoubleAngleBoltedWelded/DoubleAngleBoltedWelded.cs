/*
 * Describes an immutable double-angle connection whose support legs are bolted and whose beam legs
 * are welded. The angle length is derived from the bolt row layout rather than passed in. IsValid
 * chains the base checks with positivity, bolt-group, edge-distance and weld checks, and returns
 * the first error message or null.
 */
using IXRARIX.Core.Geometry;



namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
  #region declaration

  public class DoubleAngleBoltedWelded : DoubleAngle
  {
    #region fields

    private readonly double ev;
    private readonly double gauge;

    private readonly BoltGroup boltOutstanding;
    private readonly FilletWeld filletWeld;
    #endregion

    #region constructors

    /// <summary>
    /// The support legs hold two bolts per row a gauge apart, centred on the pair of angles, the
    /// first row ev above the bottom edge; the beam legs are welded.
    /// </summary>
    public DoubleAngleBoltedWelded(bool selected, string name, double togetherLegLength, double outstandingLegLength, double thickness,
      double separation, double fy, double fu, int boltRowCount, double boltRowSpacing, double gauge, double ev, DesignBolt bolt, FilletWeld weld)
      : base(selected, name, CalcLength(ev, boltRowCount, boltRowSpacing), togetherLegLength, outstandingLegLength, thickness, separation, fy, fu)
    {
      this.ev = ev;
      this.gauge = gauge;
      boltOutstanding = new BoltGroup(selected, 2, boltRowCount, gauge, boltRowSpacing, bolt, -gauge / 2, ev);
      filletWeld = weld;
    }
    #endregion

    #region methods

    public DoubleAngleBoltedWeldedBuilder ToBuilder()
    {
      return new DoubleAngleBoltedWeldedBuilder(this);
    }
    #endregion

    #region properties

    public double Ev
    {
      get
      {
        return ev;
      }
    }

    public double Gauge
    {
      get
      {
        return gauge;
      }
    }

    public BoltGroup BoltsOutstanding
    {
      get
      {
        return boltOutstanding;
      }
    }

    public FilletWeld BeamFilletWeld
    {
      get
      {
        return filletWeld;
      }
    }

    public override string IsValid()
    {
      // Each ?? stops at the first non-null message, so base-class errors are reported before
      // bolt, edge-distance and weld errors. Null means every check passed.
      string error = base.IsValid() ??
        CheckPositive((Ev, nameof(Ev)), (Gauge, nameof(Gauge))) ??
        BoltsOutstanding.IsValid() ?? Hole() ?? BeamFilletWeld.IsValid();

      return error;
    }

    public static double CalcLength(double ev, int countY, double spacing)
    {
      // The length is ev at both ends plus the spacing between rows. For example, ev 1.25, 3 rows
      // and spacing 3 give 2*1.25 + 2*3 = 8.5.
      return 2 * ev + (countY - 1) * spacing;
    }

    public static double CalcEhLLatSupport(double outstandingLegLength, double separation, double gauge)
    {
      // This is the horizontal edge distance of a support bolt: both outstanding legs plus the
      // gap, minus the gauge, halved. For example, leg 4, separation 0.5 and gauge 5.5 give 0.5*(8
      // + 0.5 - 5.5) = 1.5.
      return 0.5 * (2.0 * outstandingLegLength + separation - gauge);
    }

    private string Hole()
    {
      // Half the standard hole diameter of the typical bolt. Both edge distances must exceed it,
      // and the vertical one is checked first.
      double num = Spec.CalcStandardHoleDiameter(BoltsOutstanding.Typical.Size, true) / 2.0;

      string reason;
      if (Ev <= num)
      {
        reason = "Vertical offset must be larger than the bolt hole radius.";
      }
      else if (CalcEhLLatSupport(OutstandingLegLength, Separation, Gauge) <= num)
      {
        reason = "Bolt horizontal edge distance at the support must be larger than the bolt hole radius.";
      }
      else
      {
        reason = null;
      }

      return reason;
    }

    #endregion
  }
  #endregion
}
