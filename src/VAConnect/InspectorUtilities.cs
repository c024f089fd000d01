/*
 * Static helpers that link inspector actions to the shape and material pickers. Current asks each
 * inspector factory in turn and returns the first non-null result. The dialog helpers act only
 * when the property name matches a dialog button. They copy the chosen section dimensions or steel
 * strengths into the builder and update the caller's remembered selection through ref parameters.
 * BeamDialog and HSSDialog always finish by calling SetMaterial with the same property name, so
 * one call handles both the shape button and the material button.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.UI.Dialogs.Shapes;
using IXRARIX.UI.Inspector;
using IXRARIX.UI.Reporting;
using Microsoft.Reporting.WinForms;

namespace IXRARIX.VAConnect
{
    public static class InspectorUtilities
    {
        /// <summary>
        /// Locate the current one that is not false.
        /// </summary>
        /// <param name="inspectors">The inspectors to choose from.</param>
        /// <returns>The current inspector.</returns>
        public static Inspector Current(IEnumerable<System.Func<Inspector>> inspectors)
        {
            // Factories run lazily and in order, and any after the first non-null result are never
            // invoked; an empty sequence, or one where every factory returns null, gives null.
            return inspectors.Select(i => i()).FirstOrDefault(i => i != null);
        }


        /// <summary>
        /// Set the material.
        /// </summary>
        /// <param name="builder">The connection builder to set.</param>
        /// <param name="property">The material property.</param>
        /// <param name="persistance">The previous value.</param>
        public static void SetMaterial(IBuildSteel builder, string property, ref Steel persistance)
        {
            // Any other property name leaves both the builder and persistance unchanged.
            if (property == "MaterialDatabaseDialog")
            {
                var material = MaterialDialog.ShowSteel(persistance) as Steel;
                // A cancelled dialog, or a result that is not Steel, keeps the previous material
                // and the builder's Fy and Fu.
                if (material != null)
                {
                    persistance = material;
                    builder.Fy = material.Fy;
                    builder.Fu = material.Fu;
                }
            }
        }

        /// <summary>
        /// Launch the beam dialog.
        /// </summary>
        /// <param name="beam">The beam builder.</param>
        /// <param name="property">The property.</param>
        /// <param name="lastShape">The previous shape.</param>
        /// <param name="lastMaterial">The previous material.</param>
        /// <param name="includeC">True, if include channel.</param>
        public static void BeamDialog(BeamBuilder beam, string property, ref DB_Base lastShape, ref Steel lastMaterial, bool includeC = true)
        {
            if (property == "ShapeDatabaseDialog")
            {
                // With includeC false the picker offers only W shapes.
                var types = includeC ? new[] { typeof(DB_WShape), typeof(DB_Channel) } : new[] { typeof(DB_WShape) };
                var shape = ShapeDialog.Show<Steel>(lastShape,types);
                // Returning here also skips the trailing SetMaterial call, which could not match
                // this property name anyway.
                if (shape == null)
                {
                    return;
                }

                lastShape = shape;
                // A picked shape that is neither kind is still remembered in lastShape but changes
                // no beam dimension.
                if (shape is DB_IShape)
                {
                    var ishape = shape as DB_IShape;

                    beam.Depth = ishape.Depth;
                    // For example, Depth 12.0 with Kdes 0.8 gives a TDimension of 10.4.
                    beam.TDimension = ishape.Depth - 2.0 * ishape.Kdes;
                    beam.FlangeThickness = ishape.FlangeThickness;
                    beam.WebThickness = ishape.WebThickness;
                    beam.FlangeWidth = ishape.Width;
                }
                else if (shape is DB_Channel)
                {
                    var channel = shape as DB_Channel;

                    beam.Depth = channel.Depth;
                    beam.TDimension = channel.Depth - 2.0 * channel.Kdes;
                    beam.FlangeThickness = channel.FlangeThickness;
                    beam.WebThickness = channel.WebThickness;
                    beam.FlangeWidth = channel.Width;
                }
            }

            // Runs for every property name; it only acts on the material dialog button.
            SetMaterial(beam, property, ref lastMaterial);
        }

        /// <summary>
        /// Launch the HSS dialog.
        /// </summary>
        /// <param name="hss">The HSS builder.</param>
        /// <param name="property">The property.</param>
        /// <param name="lastShape">The previous shape.</param>
        /// <param name="lastMaterial">The previous material.</param>
        public static void HSSDialog(HSSBuilder hss, string property, ref DB_Base lastShape, ref Steel lastMaterial)
        {
            if (property == "ShapeDatabaseDialog")
            {
                var types = new[] { typeof(DB_RectangularTube) };
                var shape = ShapeDialog.Show<Steel>(lastShape,types);
                if (shape == null)
                {
                    return;
                }

                lastShape = shape;
                // Any other shape type is remembered but leaves the HSS dimensions unchanged.
                if (shape is DB_RectangularTube)
                {
                    var hssShape = shape as DB_RectangularTube;

                    hss.Depth = hssShape.Depth;
                    hss.Width = hssShape.Width;
                    hss.Thickness = hssShape.Thickness;

                }
            }

            SetMaterial(hss, property, ref lastMaterial);
        }
    }
}
