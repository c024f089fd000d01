/*
 * Immutable set of the beam, support and welded double angle. Each With method returns a new model
 * with one part replaced, and ToBuilder gives a ModelBuilder for larger edits. IsValid checks each
 * part on its own, then runs the checks that compare parts with each other, and returns the first
 * failure.
 */
using System;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Engineering;

namespace IXRARIX.VAConnect.DoubleAngleWelded;

public class Model : IModel
{
    private readonly CopedBeam mBeam;
    private readonly Support mSupport;
    private readonly DoubleAngleWelded mDoubleAngle;

    public CopedBeam Beam => mBeam;
    public Support Support => mSupport;
    public DoubleAngleWelded DoubleAngleWelded => mDoubleAngle;

    /// <summary>
    /// Keeps the angle separation equal to the beam web thickness. Example: if the web changes from
    /// 0.3 to 0.355, the new model's angle gets Separation 0.355.
    /// </summary>
    public Model With(CopedBeam beam)
    {
        if (!DoubleUtility.Equals(Beam.WebThickness, beam.WebThickness))
        {
            var da = DoubleAngleWelded.ToBuilder();
            da.Separation = beam.WebThickness;
            return new Model(beam, Support, da.ToImmutable());
        }
        return new Model(beam, Support, DoubleAngleWelded);
    }
    public Model With(Support support)
    {
        return new Model(Beam, support, DoubleAngleWelded);
    }
    public Model With(DoubleAngleWelded doubleAngle)
    {
        return new Model(Beam, Support, doubleAngle);
    }

    public Model(CopedBeam beam, Support support, DoubleAngleWelded doubleAngle)
    {
        Debugging.AssertObject(beam, "beam sent to Model");
        Debugging.AssertObject(support, "support sent to Model");
        Debugging.AssertObject(doubleAngle, "double angle sent to Model");

        mBeam = beam;
        mSupport = support;
        mDoubleAngle = doubleAngle;
    }

    public static Model Preferred()
    {
        return new ModelBuilder().ToImmutable();
    }

    public ModelBuilder ToBuilder()
    {
        return new ModelBuilder(this);
    }

    public string? IsValid()
    {
        // Part checks come first, so the geometric checks below only run on parts that are valid
        // on their own.
        return Beam.IsValid() ?? Support.IsValid() ?? DoubleAngleWelded.IsValid() ?? DoubleAngleFit() ?? DoubleAngleWeldToBeam() ?? SupportWeldSize() ?? BeamWeldSize() ?? DoubleAngleWeldTobeam2();
    }
    public bool HaveSelection => Beam.Selected || Support.Selected || DoubleAngleWelded.Selected;
    /// <summary>
    /// Goes through a builder so the original model stays unchanged.
    /// </summary>
    public IModel UnselectAll()
    {
        var builder = ToBuilder();
        builder.UnselectAll();
        return builder.ToImmutable();
    }

    private string? DoubleAngleFit()
    {
        if (DoubleAngleWelded.Length <= Beam.TDimension)
        {
            return null;
        }
        return $"Double angle must fit within the beam's T dimension.";
    }
    private string? DoubleAngleWeldToBeam()
    {
        // The leg at the beam must cover the beam's Offset plus two beam-weld sizes. Example:
        // offset 0.5 and weld 0.25 need a leg of at least 1.0.
        if (DoubleAngleWelded.TogetherLegLength >= Beam.Offset + 2.0 * DoubleAngleWelded.BeamFilletWeld.Size)
        {
            return null;
        }
        return $"Double angles must be on the beam web.";
    }
    private string? SupportWeldSize()
    {
        if (DoubleAngleWelded.SupportFilletWeld.Size <= DoubleAngleWelded.Thickness)
        {
            return null;
        }
        return $"Support weld size cannot be larger than double angle thickness.";
    }
    private string? BeamWeldSize()
    {
        if (DoubleAngleWelded.BeamFilletWeld.Size <= DoubleAngleWelded.Thickness)
        {
            return null;
        }
        return $"Beam weld size cannot be larger than double angle thickness.";
    }
    private string? DoubleAngleWeldTobeam2()
    {
        // Half the angle length plus the weld size must fit within half the depth minus the larger
        // of Dcb and Dct. Example: depth 18, Dct 2, length 6, weld 0.25 gives 3.25 <= 7, so the
        // check passes.
        if (0.5 * DoubleAngleWelded.Length + DoubleAngleWelded.BeamFilletWeld.Size <= 0.5 * Beam.Depth - Math.Max(Beam.Dcb, Beam.Dct))
        {
            return null;
        }
        return $"Double angles must be on the beam web.";
    }
}
