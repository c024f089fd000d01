using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect.BeamOverHSS
{
    /// <summary>
    /// Immutable beam-over-HSS connection; each With returns a new model and the members that
    /// depend on the change are adjusted.
    /// </summary>
    public class Model : IModel
    {
        public Model(WShape wshape, HSS hss, CapPlate capPlate, BoltGroup boltGroup)
        {
            // All four parts are required, because the derived values and checks below dereference
            // each one.
            Debugging.AssertObject(wshape, "beam sent to Model");
            Debugging.AssertObject(capPlate, "capPlate sent to Model");
            Debugging.AssertObject(boltGroup, "bolts sent to Model");
            Debugging.AssertObject(hss, "column sent to Model");

            this.WShape    = wshape;
            this.HSS       = hss;
            this.CapPlate  = capPlate;
            this.BoltGroup = boltGroup;
        }


        public static Model Preferred()                { return new ModelBuilder().ToImmutable(); }
        public ModelBuilder ToBuilder()                    { return new ModelBuilder(this); }

        public WShape      WShape    { get; }

        public  HSS       HSS       { get; }

        public CapPlate    CapPlate  { get; }

        public BoltGroup   BoltGroup { get; }

        // Distance from face of HSS to edge of cap plate.
        public double CapPlateExtension
        {
            get
            {
                // Half the length in excess of HSS depth; a 14 plate on a 10 deep HSS gives 2 on
                // each side.
                return 0.5*(CapPlate.LengthX - HSS.Depth);
            }
        }

        // Distance from outside of HSS beyond hole centerline.
        public double BoltToHSS 
        {
            get
            {
                // Can be negative when the bolt spacing is less than the HSS depth.
                return 0.5*(BoltGroup.SpacingX - HSS.Depth);
            }
        }

        /// <summary>
        /// Only shrinks the gauge when the new flange is too narrow; a wider flange leaves it
        /// unchanged.
        /// </summary>
        public Model With(WShape ws)
        {
            BoltGroupBuilder bgb = new(BoltGroup);
            double hole = Spec.CalcStandardHoleDiameter(BoltGroup.Typical.Size);

            // The check allows one hole width, but the new gauge keeps 1.5 holes, so the result
            // clears it with half a hole to spare.
            if (ws.FlangeWidth < BoltGroup.SpacingY + hole)
            {
                // Set gauge so the bolt and hole fit in the beam's flange.
                bgb.Gauge = ws.FlangeWidth - 1.5*hole;
            }
            
            return new Model(ws, this.HSS, this.CapPlate, bgb.ToImmutable());
        }

        public Model With(HSS hss)
        {
            CapPlateBuilder cpb = new(CapPlate);
            // CapPlateExtension is read from the current model, so the overhang past the HSS face
            // is kept for the new depth.
            if (0.5*(cpb.LengthX - hss.Depth) != CapPlateExtension)
            {
                cpb.LengthX = hss.Depth + 2.0*CapPlateExtension;
            }

            // The width only grows; a narrower HSS keeps the old plate width.
            if (hss.Width > CapPlate.LengthY)
            {
                cpb.LengthY = hss.Width + 1.0; // 0.5" extra to either side.
            }

            // Spacing is rebuilt from the old BoltToHSS so the bolts keep their distance from the
            // HSS faces.
            var bg = new BoltGroupBuilder(BoltGroup)
            {
               Spacing=hss.Depth + 2.0*BoltToHSS
            }.ToImmutable();

            return new Model(WShape, hss, cpb.ToImmutable(), bg);
        }

        /// <summary>
        /// Replacing the plate or bolt group adjusts nothing else; IsValid reports any misfit that
        /// results.
        /// </summary>
        public Model With(CapPlate capPlate)
        {
            return new Model(WShape, HSS, capPlate, BoltGroup);
        }

        public Model With(BoltGroup boltGroup)
        {
            return new Model(WShape, HSS, CapPlate, boltGroup);
        }

        public bool HaveSelection
        {
            get
            {
                return WShape.Selected || HSS.Selected || CapPlate.Selected || BoltGroup.Selected;
            }
        }

        public IModel UnselectAll()
        {
            var b = ToBuilder();
            b.UnselectAll();

            return b.ToImmutable();
        }

        /// <summary>
        /// Returns the first failure message, or null when all checks pass, so the order of the
        /// chain sets which message the user sees.
        /// </summary>
        public string IsValid()
        {
            return WShape.IsValid() ??
                   HSS.IsValid() ??
                   CapPlate.IsValid() ??
                   BoltGroup.IsValid() ??
                   BoltsWithinCapPlateLength() ??
                   BoltsWithinCapPlateWidth() ?? 
                   BoltsWithinFlangeWidth() ??
                   BoltsOutsideWeld() ??
                   BoltsOutsideWeb() ??
                   CapPlateLength() ??
                   CapPlateWidth() ??
                   BeamOnCapPlate();
        }

        private string BoltsWithinCapPlateLength()
        {
            // Spacing plus one hole must fit in the plate length; the same test is applied to
            // width and flange below.
            if (BoltGroup.SpacingX + Spec.CalcStandardHoleDiameter(BoltGroup.Typical.Size) > CapPlate.LengthX)
            {
                return "The bolts must fit in the length of the cap plate.";
            }
            return null;
        }

        private string BoltsWithinCapPlateWidth()
        {
            if (BoltGroup.SpacingY + Spec.CalcStandardHoleDiameter(BoltGroup.Typical.Size) > CapPlate.LengthY)
            {
                return "The bolts must fit in the width of the cap plate.";
            }
            return null;
        }

        private string BoltsWithinFlangeWidth()
        {
            if (BoltGroup.SpacingY + Spec.CalcStandardHoleDiameter(BoltGroup.Typical.Size) > WShape.FlangeWidth)
            {
                return "The bolts must fit in the flange width of the beam.";
            }
            return null;
        }

        // Occasionally we connect an HSS that can be used to connect to a W14 to a W12. In that case the hole for a greater diameter of bolts might be included
        // in the welds of the lesser and inaccessible to the connecting bolts.
        private string BoltsOutsideWeld()
        {
            // The inner hole edges, spacing minus one hole, must lie outside the HSS depth plus a
            // weld on each face.
            if (HSS.Depth + 2.0*CapPlate.WeldSize > BoltGroup.SpacingX - Spec.CalcStandardHoleDiameter(BoltGroup.Typical.Size))
            {
                return "The bolts cannot fall inside the welds.";
            }
            return null;
        }

        // If the bolt hole nudges into the flange/web joint then the bolt will impress on both flange AND web. Not something that can be measured from
        // A flag based strictly on bolt position and plate dimensions.
        // Thinking of AISC beam 'k-design' for the ultimate determinant of whether bolts may impress on the web.
        private string BoltsOutsideWeb()
        {
            // The inner hole edges across the gauge, gauge minus one hole, must be wider than the
            // web thickness.
            if (WShape.WebThickness > BoltGroup.SpacingY - Spec.CalcStandardHoleDiameter(BoltGroup.Typical.Size))
            {
                return "The bolts cannot fall inside the beam's web.";
            }
            return null;
        }

        private string CapPlateLength()
        {
            if (CapPlate.LengthX < HSS.Depth + 2.0*CapPlate.WeldSize)
            {
                return "The cap plate must be longer than the depth of the HSS plus the welds.";
            }
            return null;
        }

        private string CapPlateWidth()
        {
            if (CapPlate.LengthY < HSS.Width + 2.0*CapPlate.WeldSize)
            {
                return "The cap plate must be wider than the width of the HSS plus the welds.";
            }
            return null;
        }

        private string BeamOnCapPlate()
        {
            // Applies only when the column is at the end of the beam; half the plate length must
            // not reach beyond the beam end.
            if (WShape.IsColumnAtEnd && WShape.DistToEndOfBeam < 0.5*CapPlate.LengthX)
            {
                return "The cap plate cannot extend past the end of the beam.";
            }
            return null;
        }
    }
}
