/*
 * Fills the parameters of an RDLC summary report for the wood bolted-shear connection. It saves a
 * picture of the model, adds member and bolt values, the wood specification, one parameter set per
 * limit state and the detailing unity. Every parameter name is the caller's prefix plus a fixed
 * name, and limit-state names also get a short suffix. The layout comes from an embedded resource.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using Microsoft.Reporting.WinForms;
using System;
using System.IO;

namespace IXRARIX.VAConnect.Wood.BoltedShear
{
    public class WBSSummaryReport : IRDLCReportObject
    {
        /// <summary>
        /// The resource name must match the embedded .rdlc exactly; otherwise
        /// GetManifestResourceStream returns null.
        /// </summary>
        public Stream ReportStream => GetType().Assembly.GetManifestResourceStream($"IXRARIX.VAConnect.Wood.BoltedShear.WBSSummaryReport.rdlc");

        public void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
        {
            // Renders a 672 by 672 image using ModelOnlyFilter and passes it to the report as a
            // file URI.
            string imageFile = ConnectionWindow.SaveImageToTemp(ModelOnlyFilter.Instance, 672, 672);
            Set("TheImage", $"file:///{imageFile}");

            IProject project = VAC.Controller.GetProject();
            Model model = project.Model;

            // Each name is built from the member prefix and a property, so "Main" plus "Width"
            // becomes the parameter "MainWidth".
            mInsertMember(model.MainMember.ToBuilder(), "Main");
            mInsertMember(model.SideMember.ToBuilder(), "Side");
            mInsertBoltGroup(model.BoltGroup.ToBuilder());
            Set("Specification", project.WoodSpec);

            // Each limit state fills the same base names, and its suffix keeps the values apart.
            foreach (var limit in WBSDesign.WBSLimitStates)
                SetLimitStates(report, limit, prefix);

            Set("DetailingUnity", project.DesignSet?.Detailing?.UnityDisplay ?? "-");

            void mInsertMember(MemberBuilder member, string pre)
            {
                mInsert(pre + "Width", member, nameof(member.Width));
                mInsert(pre + "Thickness", member, nameof(member.Thickness));
                mInsert(pre + "Material", member, nameof(member.MaterialName));
            }

            void mInsertBoltGroup(WoodBoltGroupBuilder group)
            {
                WoodBoltBuilder typical = group.Typical;
                mInsert("BoltSize", typical, nameof(typical.Size));
                mInsert("BoltDr", typical, nameof(typical.Dr));
                // BoltUseDr shows the root diameter Dr when UseRootDiameter is set; otherwise it
                // shows the nominal diameter for the bolt size. Both are in small length units.
                string rootUse = typical.UseRootDiameter
                    ? Unit.report(ETUnit.LENGTH_SMALL_UNIT, typical.Dr)
                    : Unit.report(ETUnit.LENGTH_SMALL_UNIT, BoltUtilities.Diameter(typical.Size));
                Set("BoltUseDr", rootUse);
                mInsert("BoltFyb", typical, nameof(typical.Fyb));
                string shear = typical.IsDoubleShear
                    ? "Double Shear" : "Single Shear";
                Set("BoltShearType", shear);
            }

            // Uses the builder's DisplayValue so each value is formatted as the UI shows it.
            void mInsert(string parameter, UIObject builder, string property)
            {
                Set(parameter, builder.DisplayValue(property, true));
            }

            void Set(string parameter, string value)
            {
                SetLR(report, parameter, value, prefix);
            }
        }

        /// <summary>
        /// A fixed view for the report picture: no load set or service case, with axes and side
        /// view off. Dimensions, both members, bolts and the resultant load are drawn.
        /// </summary>
        private class ModelOnlyFilter : IViewFilter
        {
            public static ModelOnlyFilter Instance { get; } = new ModelOnlyFilter();
            ModelOnlyFilter() { }
            public string VisibleLoadSet { get => null; }
            public string VisibleServiceCase { get => null; }
            public bool DrawDimensions => true;
            public bool DrawAxes => false;
            public bool DrawMainMember => true;
            public bool DrawSideMember => true;
            public bool DrawBolts => true;
            public bool DrawSideView => false;
            public bool DisplayResultantLoad => true;
        }

        /// <summary>
        /// controllingLS is null when there is no project or design set, or when the controlling
        /// state does not apply. Every field then prints "-".
        /// </summary>
        static void SetLimitStates(LocalReport report, WBSDesign.LS limit, string prefix)
        {
            var controllingLS = VAC.Controller.GetProject()?.DesignSet
                ?.ControllingLimitState(limit)
                .Map(l => l?.Applies == true ? l : null);

            // For example, ModeIm gives suffix "Im", so the title goes to prefix + "LSTitleIm".
            string suffix = StrLS(limit);
            Set("LSTitle", WBSDesign.Title(limit));
            Set("LSLoadKey", controllingLS?.LoadKey.ToString() ?? "-");
            Set("LSDemand", Formatted(controllingLS?.Demand));
            Set("LSCapacity", Formatted(controllingLS?.Strength));
            Set("LSUnity", controllingLS?.UnityDisplay ?? "-");

            string Formatted(double? d)
            {
                // Demand and capacity show "-" when there is no real demand, even though the unity
                // can still show a value.
                if (!d.HasValue || controllingLS == null || !controllingLS.HasRealDemand) 
                    return "-";
                return Unit.report(ETUnit.FORCE_UNIT, d.Value);
            }

            void Set(string parameter, string value)
            {
                SetLR(report, parameter, value, prefix, suffix);
            }
        }

        static void SetLR(LocalReport report, string parameter, string value, string prefix, string suffix = "")
        {
            report.SetParameters(new ReportParameter(prefix + parameter + suffix, value));
        }

        /// <summary>
        /// Any limit state without a case here throws, so every value in WBSDesign.WBSLimitStates
        /// needs a suffix.
        /// </summary>
        static string StrLS(WBSDesign.LS limit)
        {
            switch (limit)
            {
                case WBSDesign.LS.ModeIm: return "Im";
                case WBSDesign.LS.ModeIs: return "Is";
                case WBSDesign.LS.ModeII: return "II";
                case WBSDesign.LS.ModeIIIm: return "IIIm";
                case WBSDesign.LS.ModeIIIs: return "IIIs";
                case WBSDesign.LS.ModeIV: return "IV";
                case WBSDesign.LS.NetSectionTension_Main: return "NTm";
                case WBSDesign.LS.NetSectionTension_Side: return "NTs";
                case WBSDesign.LS.RowTearout_Main: return "RTm";
                case WBSDesign.LS.RowTearout_Side: return "RTs";
                case WBSDesign.LS.GroupTearout_Main: return "GTm";
                case WBSDesign.LS.GroupTearout_Side: return "GTs";
                default: throw new IXRARIXException($"WBSDesign.LS value ({limit.ToString()}) not recognized.");
            }
        }
    }
}
