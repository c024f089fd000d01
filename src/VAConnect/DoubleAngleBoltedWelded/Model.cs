/*
 * Immutable model joining a coped beam, a support element and a double angle. Each With overload
 * returns a new Model instead of changing this one. Changing the beam also resyncs the angle
 * separation to the beam's web thickness. IsValid runs the parts' own checks first, then four
 * geometric fit checks, and returns the first message found; null means every check passed.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using System;
using System.Linq;
using IXRARIX.Core.Units;
namespace IXRARIX.VAConnect.DoubleAngleBoltedWelded
{
    public class Model : IModel
    {
        private CopedBeam beam;
        private Support support;
        private DoubleAngleBoltedWelded doubleAngleBoltedWelded;

        public CopedBeam Beam => beam;
        public Support Support => support;
        public DoubleAngleBoltedWelded DoubleAngleBoltedWelded { get => doubleAngleBoltedWelded; }


        /// <summary>
        /// Web thickness is compared with DoubleUtility.Equals. If it matches, the existing angle
        /// is reused unchanged. Otherwise the angle is rebuilt with Separation set to the new web
        /// thickness.
        /// </summary>
        public Model With(CopedBeam beam)
        {
            if (DoubleUtility.Equals(Beam.WebThickness, beam.WebThickness))
            {
                return new Model(beam, Support, DoubleAngleBoltedWelded);
            }
            var bldr = DoubleAngleBoltedWelded.ToBuilder();
            bldr.Separation = beam.WebThickness;
            return new Model(beam, Support, bldr.ToImmutable());
        }

        public Model With(Support support)
        {
            return new Model(Beam, support, DoubleAngleBoltedWelded);
        }

        public Model With(DoubleAngleBoltedWelded doubleAngle)
        {
            return new Model(Beam, Support, doubleAngle);
        }

        /// <summary>
        /// Parts must be non-null. ModelBuilder.ToImmutable can pass null from its null-conditional
        /// calls, and these assertions are where that shows up.
        /// </summary>
        public Model(CopedBeam beam, Support support, DoubleAngleBoltedWelded doubleAngle)
        {
            Debugging.AssertObject(beam, "beam sent to Model");
            Debugging.AssertObject(support, "support sent to Model");
            Debugging.AssertObject(doubleAngle, "double angle sent to Model");
            this.beam = beam;
            this.support = support;
            this.doubleAngleBoltedWelded = doubleAngle;
            
        }

        public static Model Preferred()
        {
            return new ModelBuilder().ToImmutable();
        }
        #region Mutable Support
        public ModelBuilder ToBuilder()
        {
            return new ModelBuilder(this);
        }
        #endregion
        #region IModel Interface
        /// <summary>
        /// ?? stops at the first non-null message, so a later check runs only after every earlier
        /// one has returned null.
        /// </summary>
        public string IsValid()
        {
            return Beam.IsValid() ??
                Support.IsValid() ??
                DoubleAngleBoltedWelded.IsValid() ??

                IsTooWideCheck() ??
                IsBeamInteractionCheckWeb() ??
                IsBeamInteractionCheckWeld() ??
                IsBeamInteractionCheckFrontWeld();
        }

        public bool HaveSelection => Beam.Selected || Support.Selected || DoubleAngleBoltedWelded.Selected;

        public IModel UnselectAll()
        {
            var builder = ToBuilder();
            builder.UnselectAll();
            return builder.ToImmutable();
        }
        #endregion
        #region Additional Health Checks
        private string IsTooWideCheck()
        {
            
            return DoubleAngleBoltedWelded.Length <= Beam.TDimension ? null :
                "Double angle must fit within the beam's T dimension.";
        }
        private string IsBeamInteractionCheckWeb()
        {
            // Example: Offset 1 and weld size 0.25 give 1 + 0.5 = 1.5, which is at most a 3.5 leg,
            // so the check returns null.
            return Beam.Offset+2*DoubleAngleBoltedWelded.BeamFilletWeld.Size <= DoubleAngleBoltedWelded.TogetherLegLength ? null :
                "Double angles must be on the beam web.";
        }
        private string IsBeamInteractionCheckWeld()
        {
            return DoubleAngleBoltedWelded.BeamFilletWeld.Size <= DoubleAngleBoltedWelded.Thickness ? null :
                "Support weld size cannot be larger than double angle thickness.";
        }
        private string IsBeamInteractionCheckFrontWeld()
        {
            // Example: angle length 9, weld 0.25, depth 18, Dcb 2, Dct 0. Half the length plus the
            // weld is 4.75, which is at most 9 − 2 = 7, so the check returns null.
            return 0.5 * DoubleAngleBoltedWelded.Length + DoubleAngleBoltedWelded.BeamFilletWeld.Size <= 0.5 * Beam.Depth - Math.Max(Beam.Dcb, Beam.Dct) ? null :
                "Double angles must be on the beam web.";
        }
        #endregion
    }
}
