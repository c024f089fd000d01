/*
 * Immutable welded double-angle connection that adds a beam fillet weld, a support fillet weld and
 * a bottom-weld flag to the base angle geometry. To edit it, call ToBuilder, change the builder,
 * and call its ToImmutable to get a new instance.
 */
using IXRARIX.Core.Engineering;

namespace IXRARIX.VAConnect.DoubleAngleWelded;

public class DoubleAngleWelded : DoubleAngle
{
    private readonly FilletWeld mBeamFilletWeld;
    private readonly FilletWeld mSupportFilletWeld;
    private readonly bool mWeldAngleBottom;
    public DoubleAngleWelded(bool selected,
                             string name,
                             double length,
                             double togetherLegLength,
                             double outstandingLegLength,
                             double thickness,
                             double separation,
                             double fy,
                             double fu,
                             FilletWeld beamFilletWeld,
                             FilletWeld supportFilletWeld,
                             bool weldAngleBottom) : base(selected, name, length, togetherLegLength, outstandingLegLength, thickness, separation, fy, fu)
    {
        mBeamFilletWeld = beamFilletWeld;
        mSupportFilletWeld = supportFilletWeld;
        mWeldAngleBottom = weldAngleBottom;
    }
    public DoubleAngleWeldedBuilder ToBuilder()
    {
        return new DoubleAngleWeldedBuilder(this);
    }

    public FilletWeld BeamFilletWeld => mBeamFilletWeld;
    public FilletWeld SupportFilletWeld => mSupportFilletWeld;
    public bool WeldAngleBottom => mWeldAngleBottom;

    public override string? IsValid()
    {
        // Null means valid. Because ?? stops at the first message, base geometry errors hide weld
        // errors, and the support weld is checked before the beam weld.
        return base.IsValid() ?? SupportFilletWeld.IsValid() ?? BeamFilletWeld.IsValid();
    }
}
