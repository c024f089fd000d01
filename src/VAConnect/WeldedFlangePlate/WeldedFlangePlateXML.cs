/*
 * Builds a welded flange plate connection model from a project XML file, reusing the shear tab
 * reader it extends. Beam, support, shear tab and top and bottom flange plates are read or derived
 * in order from the Connection element. Any step's error stops the build and is returned at once.
 * The finished immutable model is checked before it is returned. Reaction direction names are
 * mapped to global degrees of freedom.
 */
using System;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect.WeldedFlangePlate
{
    /// <summary>Gets data from the PBD file.</summary>
    public class WeldedFlangePlateXML : ShearTabXML
    {
        #region Construction
        /// <summary>Constructor.</summary>
        public WeldedFlangePlateXML(string xmlFilePath, LoadManager lcManager) :
            base(lcManager, xmlFilePath, "WeldedFlangePlateProject", "WeldedFlangePlateReactions")
        {
        }
        #endregion

        #region Read Connection
        /// <summary>Create the Model from the Connection element (&lt;Connection&gt;)</summary>
        protected override Return<IModel> ReadConnection(System.Xml.Linq.XElement project)
        {
            ModelBuilder model = new ModelBuilder();
            System.Xml.Linq.XElement connection = project?.Element("Connection");
            if (connection != null)
            {
                Return<CopedBeamBuilder> beam = ReadBeam(connection);
                // Each step returns early on error, so later steps, which rely on the beam, run
                // only after it has been read.
                if (beam.Error != null) return beam.Error;
                model.Beam = beam;

                Return<SupportBuilder> col = ReadSupport(connection);
                if (col.Error != null) return col.Error;
                model.Support = col;

                // The tab is sized from the beam's T dimension, so the beam must be set first.
                Return<ShearTabBuilder> tab = InitializeTab(model.Beam.TDimension);
                if (tab.Error != null) return tab.Error;
                model.Tab = tab;
                string detailName = connection.Element("Name")?.Value;
                if (detailName != null) model.Tab.Name = detailName;

                // The plate builder already on the model supplies only the weld size, and the new
                // builder then replaces it.
                Return<FlangePlateBuilder> top = InitializeFlangePlate(model.Beam, model.TopPlate, true);
                if (top.Error != null) return top.Error;
                model.TopPlate = top;

                Return<FlangePlateBuilder> bottom = InitializeFlangePlate(model.Beam, model.BottomPlate, false);
                if (bottom.Error != null) return bottom.Error;
                model.BottomPlate = bottom;                
            }

            // With no Connection element, the default builder is still validated, so any error
            // comes from IsValid. A null result means the model is valid.
            Model m = model.ToImmutable();
            string isValid = m.IsValid();
            if (isValid != null)
                return isValid;
            return m;
        }

        /// <summary>Make up sensible dimensions for the flange plate.</summary>
        private static Return<FlangePlateBuilder> InitializeFlangePlate(BeamBuilder beam, FlangePlateBuilder pl, bool top)
        {
            // The top plate is narrower than the flange by one weld size per side, and the bottom
            // plate is wider. For example, an 8.0 flange with a 0.25 weld gives a 7.5 top plate
            // and an 8.5 bottom plate.
            double w = top
                ? beam.FlangeWidth - 2.0 * pl.FlangeWeld.Size
                : beam.FlangeWidth + 2.0 * pl.FlangeWeld.Size;
            if (w <= 0.0)
                return "Beam flange is too narrow to fit a flange plate.";

            return new FlangePlateBuilder
            {
                Width = w,
                Thickness = Math.Max(beam.FlangeThickness, pl.FlangeWeld.Size),
                WeldEnd = false,
                WeldFullPlateWidth = true
            };
        }
        #endregion

        #region Read Reactions

        /// <summary>Convert direction names to GlobalDOFs. null if invalid.</summary>
        protected override GlobalDOF? ReadReactionDOF(string direction)
        {
            // Any other name, including null, falls through to null.
            if (direction == "FAxial")
                return GlobalDOF.DX;
            if (direction == "FShear")
                return GlobalDOF.DY;
            if (direction == "FMoment")
                return GlobalDOF.RZ;

            return null;
        }
        #endregion
    }
}
