/*
 * Fills the base plate summary RDLC report from the current project. It first saves a snapshot of
 * the connection model to a temporary file and passes it to the report as a file URI. It then sets
 * parameters for the plate, anchor bolt, pedestal, specifications and analysis method. After that
 * come the controlling bearing, bending, tension, shear, interaction and detailing results. Each
 * parameter name is the caller's prefix plus a fixed key, and these keys must match those declared
 * in the embedded .rdlc. When a result group is missing, every key in that group is still set, to
 * "-", so the report gets a value for each parameter it declares.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.VAConnect;
using Microsoft.Reporting.WinForms;
using System;
using System.IO;

namespace IXRARIX.VAConnect.BasePlate
{

    public class BPSummaryReport : IRDLCReportObject
    {
        /// <summary>
        /// Reads the report definition from a resource embedded in this class's assembly. The
        /// string must equal the resource's namespace-qualified name, or GetManifestResourceStream
        /// returns null instead of a stream.
        /// </summary>
        public Stream ReportStream => this.GetType().Assembly.GetManifestResourceStream(
                                          $"IXRARIX.VAConnect.BasePlate.BPSummaryReport.rdlc");
        /// <summary>
        /// Each value is sent with its own SetParameters call, and prefix is prepended to every
        /// parameter name. A given name is set only once per path through the method.
        /// </summary>
        public void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
        {
            // These two sizes go to SaveImageToTemp together with the model-only filter, and so
            // set the proportions of the captured picture.
            double width = 725.7600000000001;
            double height = 672;
            
            string selectedImage = ConnectionWindow.SaveImageToTemp(ModelOnlyFilter.Instance, width, height, false);

            // Image of Connection
            report.SetParameters(new ReportParameter(prefix + "TheImage", @"file:///" +selectedImage ));

            // Base Plate
            IBasePlateProject project = VAC.Controller.GetProject();

            // The builder formats model properties by name through DisplayValue. Here true is
            // passed for the dimensioned values T and Fy, and below false is passed for Size, Type
            // and IsCracked.
            BasePlateBuilder bp = project.Model.BasePlate.ToBuilder();
            report.SetParameters(new ReportParameter(prefix + "BasePlateName", bp.Name));
            report.SetParameters(new ReportParameter(prefix + "ThicknessT",
                bp.DisplayValue("T", true)));
            report.SetParameters(new ReportParameter(prefix + "YieldStress",
                bp.DisplayValue("Fy", true)));

            AnchorBoltBuilder bolt = project.Model.Anchorage.Bolt.ToBuilder();
            report.SetParameters(new ReportParameter(prefix + "dia",
                bolt.DisplayValue("Size", false)));
            report.SetParameters(new ReportParameter(prefix + "BoltEmbed",
                bolt.DisplayValue("Embed", true)));
            report.SetParameters(new ReportParameter(prefix + "BoltFy",
                bolt.DisplayValue("Fy", true)));
            report.SetParameters(new ReportParameter(prefix + "BoltFu",
                bolt.DisplayValue("Fu", true)));
            report.SetParameters(new ReportParameter(prefix + "BoltType",
                bolt.DisplayValue("Type", false)));

            // Pedestal
            PedestalBuilder ped = new PedestalBuilder(project.Model.Pedestal);
            // The strength shown is the grout's only when the pedestal has grout and that grout is
            // weaker than the concrete. For example, grout 4 with concrete 5 shows the grout
            // value, grout 6 with concrete 5 shows the concrete value, and no grout always shows
            // the concrete value.
            string fc = ped.HasGrout && ped.Grout < ped.Concrete
                ? ped.DisplayValue("Grout", true)
                : ped.DisplayValue("Concrete", true);
            report.SetParameters(new ReportParameter(prefix + "Fc", fc));
            report.SetParameters(new ReportParameter(prefix + "CrackMsg",
                ped.DisplayValue("IsCracked", false)));

            // Specs, etc.
            report.SetParameters(new ReportParameter(prefix + "ConcSpec", project.ConcreteSpec));
            report.SetParameters(new ReportParameter(prefix + "SteelSpec", project.SteelSpec));
            // The FEA flag picks the method text, and the note is produced only for FEA. Otherwise
            // message is null, so AnalysisMessage is set with a null value rather than an empty
            // string.
            string method = project.BPSettings.FEA ? "Finite Element Analysis" : "AISC Design Guide One";
            string message = project.BPSettings.FEA ? "Note, anchorage design is not available when using FEA." : null;
            report.SetParameters(new ReportParameter(prefix + "AnalysisMethod", method));
            report.SetParameters(new ReportParameter(prefix + "AnalysisMessage", message));

            // Strength Results
            BasePlateDesign bearing = project.BasePlateDesign?.ControllingBearingResult;
            // The null-conditional above sends both cases to the dash branch: no base plate design
            // at all, or a design with no controlling bearing result.
            if (bearing != null)
            {
                ConcreteBearingLS ls = bearing.ConcreteBearing;
                string loadState = AddLoad(ls);
                report.SetParameters(new ReportParameter(prefix + "LoadKey1", loadState));
                // Values are looked up by property name through ReflectionUtility, so "fpu" and
                // "PhiFpn" must stay in step with the members of ConcreteBearingLS if those are
                // renamed.
                string fpu = ReflectionUtility<ConcreteBearingLS>.DisplayDoubleValue("fpu", ls, true);
                string fpn = ReflectionUtility<ConcreteBearingLS>.DisplayDoubleValue("PhiFpn", ls, true);
                report.SetParameters(new ReportParameter(prefix + "Fpu", fpu));
                report.SetParameters(new ReportParameter(prefix + "Fpn", fpn));
                report.SetParameters(new ReportParameter(prefix + "BearingUnity", ls.UnityDisplay));
            }
            else
            {
                report.SetParameters(new ReportParameter(prefix + "LoadKey1", "-"));
                report.SetParameters(new ReportParameter(prefix + "Fpu", "-"));
                report.SetParameters(new ReportParameter(prefix + "Fpn", "-"));
                report.SetParameters(new ReportParameter(prefix + "BearingUnity", "-"));
            }

            // Mirrors the bearing block for plate bending. It fills LoadKey2, Mu, Mn and
            // BendingUnity from the controlling bending result, or dashes when there is none.
            BasePlateDesign bending = project.BasePlateDesign?.ControllingBendingResult;
            if (bending != null)
            {
                PlateBendingLS ls = bending.PlateBending;
                string loadState = AddLoad(ls);
                report.SetParameters(new ReportParameter(prefix + "LoadKey2", loadState));
                string mu = ReflectionUtility<PlateBendingLS>.DisplayDoubleValue("MuPlate", ls, true);
                string mn = ReflectionUtility<PlateBendingLS>.DisplayDoubleValue("PhiMn", ls, true);
                report.SetParameters(new ReportParameter(prefix + "Mu", mu));
                report.SetParameters(new ReportParameter(prefix + "Mn", mn));
                report.SetParameters(new ReportParameter(prefix + "BendingUnity", ls.UnityDisplay));
            }
            else
            {
                report.SetParameters(new ReportParameter(prefix + "LoadKey2", "-"));
                report.SetParameters(new ReportParameter(prefix + "Mu", "-"));
                report.SetParameters(new ReportParameter(prefix + "Mn", "-"));
                report.SetParameters(new ReportParameter(prefix + "BendingUnity", "-"));
            }

            // Tension fills four rows: bolt steel (1), concrete breakout (2), pullout (3) and
            // side-face blowout (4). All four are filled only when a controlling tension result
            // exists.
            AnchorageTensionDesign tension = project.AnchorageDesign?.ControllingTensionResult;
            if (tension != null)
            {
                // The single load key for the tension section comes from the overall controlling
                // limit state. The four rows below it show every tension limit state of that
                // result, not only the controlling one.
                string loadState = AddLoad(tension.ControllingLimitState);
                report.SetParameters(new ReportParameter(prefix + "LoadKey3", loadState));

                BoltTensionLS bolt1 = tension.BoltTension;
                string tu = ReflectionUtility<BoltTensionLS>.DisplayDoubleValue("Tu", bolt1, true);
                string tn = ReflectionUtility<BoltTensionLS>.DisplayDoubleValue("PhiNsa", bolt1, true);
                report.SetParameters(new ReportParameter(prefix + "Tu1", tu));
                report.SetParameters(new ReportParameter(prefix + "Tn1", tn));
                report.SetParameters(new ReportParameter(prefix + "TensionUnity1", bolt1.UnityDisplay));

                BaseLS ls = tension.BreakoutLimitState;
                // Breakout is a plain BaseLS, so its demand and strength are formatted directly
                // with Unit.report in force units, instead of by property name through
                // ReflectionUtility.
                tu = Unit.report(ETUnit.FORCE_UNIT, ls.Demand);
                tn = Unit.report(ETUnit.FORCE_UNIT, ls.Strength);
                report.SetParameters(new ReportParameter(prefix + "Tu2", tu));
                report.SetParameters(new ReportParameter(prefix + "Tn2", tn));
                report.SetParameters(new ReportParameter(prefix + "TensionUnity2", ls.UnityDisplay));

                ConcretePulloutLS pullout = tension.PullOut;
                tu = ReflectionUtility<ConcretePulloutLS>.DisplayDoubleValue("Tu", pullout, true);
                tn = ReflectionUtility<ConcretePulloutLS>.DisplayDoubleValue("PhiNpn", pullout, true);
                report.SetParameters(new ReportParameter(prefix + "Tu3", tu));
                report.SetParameters(new ReportParameter(prefix + "Tn3", tn));
                report.SetParameters(new ReportParameter(prefix + "TensionUnity3", pullout.UnityDisplay));

                BaseLS blowout = tension.BlowoutLimitState;
                // Blowout rows get numbers only when the limit state applies. Otherwise they show
                // "N.A" for demand and strength and "N.A." for the unity value.
                if (blowout.Applies)
                {
                    tu = Unit.report(ETUnit.FORCE_UNIT, blowout.Demand);
                    tn = Unit.report(ETUnit.FORCE_UNIT, blowout.Strength);
                    report.SetParameters(new ReportParameter(prefix + "Tu4", tu));
                    report.SetParameters(new ReportParameter(prefix + "Tn4", tn));
                    report.SetParameters(new ReportParameter(prefix + "TensionUnity4", blowout.UnityDisplay));
                }
                else
                {
                    report.SetParameters(new ReportParameter(prefix + "Tu4", "N.A"));
                    report.SetParameters(new ReportParameter(prefix + "Tn4", "N.A"));
                    report.SetParameters(new ReportParameter(prefix + "TensionUnity4", "N.A."));
                }
            }
            else
            {
                // The dash branch sets all thirteen tension keys, matching the keys set in the
                // filled branch.
                report.SetParameters(new ReportParameter(prefix + "LoadKey3", "-"));
                report.SetParameters(new ReportParameter(prefix + "Tu1", "-"));
                report.SetParameters(new ReportParameter(prefix + "Tn1", "-"));
                report.SetParameters(new ReportParameter(prefix + "TensionUnity1", "-"));
                report.SetParameters(new ReportParameter(prefix + "Tu2", "-"));
                report.SetParameters(new ReportParameter(prefix + "Tn2", "-"));
                report.SetParameters(new ReportParameter(prefix + "TensionUnity2", "-"));
                report.SetParameters(new ReportParameter(prefix + "Tu3", "-"));
                report.SetParameters(new ReportParameter(prefix + "Tn3", "-"));
                report.SetParameters(new ReportParameter(prefix + "TensionUnity3", "-"));
                report.SetParameters(new ReportParameter(prefix + "Tu4", "-"));
                report.SetParameters(new ReportParameter(prefix + "Tn4", "-"));
                report.SetParameters(new ReportParameter(prefix + "TensionUnity4", "-"));
            }

            // Shear fills three rows: bolt steel (1), concrete breakout (2) and pryout (3). There
            // is no fourth row as there is for tension.
            AnchorageShearDesign shear = project.AnchorageDesign?.ControllingShearResult;
            if (shear != null)
            {
                string loadState = AddLoad(shear.ControllingLimitState);
                report.SetParameters(new ReportParameter(prefix + "LoadKey4", loadState));

                BoltShearLS boltShear = shear.BoltShear;
                string vu = ReflectionUtility<BoltShearLS>.DisplayDoubleValue("Vu", boltShear, true);
                string vn = ReflectionUtility<BoltShearLS>.DisplayDoubleValue("PhiVsa", boltShear, true);
                report.SetParameters(new ReportParameter(prefix + "Vu1", vu));
                report.SetParameters(new ReportParameter(prefix + "Vn1", vn));
                report.SetParameters(new ReportParameter(prefix + "ShearUnity1", boltShear.UnityDisplay));

                BaseLS ls = shear.BreakoutLimitState;
                vu = Unit.report(ETUnit.FORCE_UNIT, ls.Demand);
                vn = Unit.report(ETUnit.FORCE_UNIT, ls.Strength);
                report.SetParameters(new ReportParameter(prefix + "Vu2", vu));
                report.SetParameters(new ReportParameter(prefix + "Vn2", vn));
                report.SetParameters(new ReportParameter(prefix + "ShearUnity2", ls.UnityDisplay));

                // The ls variable is reused for pryout, which is also a BaseLS formatted in force
                // units, so row 3 follows the same pattern as breakout in row 2.
                ls = shear.PryoutLimitState;
                vu = Unit.report(ETUnit.FORCE_UNIT, ls.Demand);
                vn = Unit.report(ETUnit.FORCE_UNIT, ls.Strength);
                report.SetParameters(new ReportParameter(prefix + "Vu3", vu));
                report.SetParameters(new ReportParameter(prefix + "Vn3", vn));
                report.SetParameters(new ReportParameter(prefix + "ShearUnity3", ls.UnityDisplay));
            }
            else
            {
                report.SetParameters(new ReportParameter(prefix + "LoadKey4", "-"));
                report.SetParameters(new ReportParameter(prefix + "Vu1", "-"));
                report.SetParameters(new ReportParameter(prefix + "Vn1", "-"));
                report.SetParameters(new ReportParameter(prefix + "ShearUnity1", "-"));
                report.SetParameters(new ReportParameter(prefix + "Vu2", "-"));
                report.SetParameters(new ReportParameter(prefix + "Vn2", "-"));
                report.SetParameters(new ReportParameter(prefix + "ShearUnity2", "-"));
                report.SetParameters(new ReportParameter(prefix + "Vu3", "-"));
                report.SetParameters(new ReportParameter(prefix + "Vn3", "-"));
                report.SetParameters(new ReportParameter(prefix + "ShearUnity3", "-"));
            }


            // The interaction check yields one unity value, and its load key is taken from the
            // same object rather than from a separate controlling state.
            AnchorageInteractionLS interaction = project.AnchorageDesign?.ControllingInteractionResult;
            if (interaction != null)
            {
                report.SetParameters(new ReportParameter(prefix + "InteractionUnity", interaction.UnityDisplay));
                string loadState = AddLoad(interaction);
                report.SetParameters(new ReportParameter(prefix + "LoadKey5", loadState));
            }
            else
            {
                report.SetParameters(new ReportParameter(prefix + "InteractionUnity", "-"));
                report.SetParameters(new ReportParameter(prefix + "LoadKey5", "-"));
            }

            // The null-coalescing default gives "-" when there is no anchorage design, no
            // detailing result, or no UnityDisplay text.
            string anchorageDetailing = project.AnchorageDesign?.AnchorageDetailing?.UnityDisplay ?? "-";
            report.SetParameters(new ReportParameter(prefix + "DetailingUnity", anchorageDetailing));

            // The same pattern applies to base plate detailing, giving "-" when the design, its
            // detailing result or its unity text is null.
            string basePlateDetailing = project.BasePlateDesign?.BasePlateDetailing?.UnityDisplay ?? "-";
            report.SetParameters(new ReportParameter(prefix + "BPDetailUnity", basePlateDetailing));
        }

        /// <summary>
        /// Produces the text of a limit state's LoadKey. It is used for every LoadKey parameter,
        /// LoadKey1 through LoadKey5.
        /// </summary>
        private static string AddLoad(BaseLS ls)
        {
           return ls.LoadKey.ToString();
        }
        #region ModelOnlyFilter

        /// <summary>
        /// A single shared view filter used only for the report image. The private constructor
        /// means Instance is the only object of this type.
        /// </summary>
        private class ModelOnlyFilter : IViewFilter, IBaseViewFilter
        {
            private static readonly IViewFilter instance = new ModelOnlyFilter();
            public static IViewFilter Instance
            {
                get { return instance; }
            }

            private ModelOnlyFilter()
            {
            }

            /// <summary>
            /// Both members return null, so the filter names no load set and no service case for
            /// the drawing.
            /// </summary>
            public string VisibleLoadSet => null;
            public string VisibleServiceCase => null;
            /// <summary>
            /// Every drawing flag is true except LabelAnchorage, so the pedestal, dimensions,
            /// plate, column, anchorage and axes all appear in the image, while the anchors
            /// themselves are left unlabeled.
            /// </summary>
            public bool DrawPedestal => true;
            public bool DrawDimensions => true;
            public bool DrawBasePlate => true;
            public bool DrawColumn => true;
            public bool DrawAnchorage => true;
            public bool LabelAnchorage => false;
            public bool DrawAxes => true;
        }
        #endregion
    }
}
