/*
 * Builds a configurable calculation report for a base plate and anchorage connection and holds the
 * user's report options as properties shown in an inspector. Each option setter stores its flag,
 * raises InspectorNeedsUpdate and calls NotifyReportModified. Visible and StringDropDownOptions
 * decide which options the inspector shows and what the two load key lists offer. DoWork later
 * reads the stored flags in a fixed order and appends headings, sub-reports and tables to one list
 * of ReportDataItem objects. That list is then handed to SetReportViewer, so the order of the
 * checks in DoWork is the page order. Project data is fetched from VAC.Controller.GetProject() at
 * build time rather than cached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.UI.Reporting;
using Microsoft.Reporting.WinForms;
using static IXRARIX.VAConnect.RDLCUtilities;

namespace IXRARIX.VAConnect.BasePlate
{
    /// <summary>
    /// A single shared report manager for the base plate module; all option state lives in its
    /// instance fields, so every caller sees and changes the same settings through Manager.
    /// </summary>
    public class ReportManager : BaseReportManager
    {
        #region Singleton

        /// <summary>
        /// The constructor is private so Manager is the only way to get an instance;
        /// ViewFilter.Filter is handed to the base class at creation.
        /// </summary>
        private ReportManager() : base(ViewFilter.Filter)
        {
        }

        /// <summary>
        /// Creates the instance on the first read and returns the same object on every later read;
        /// Browsable(false) keeps it out of the inspector's property list.
        /// </summary>
        [Browsable(false)]
        public static ReportManager Manager => mInstance ?? (mInstance = new ReportManager());
        /// <summary>
        /// Holds the lazily created instance; stays null until Manager is first read.
        /// </summary>
        static ReportManager mInstance;

        #endregion

        #region Property backers 

        /// <summary>
        /// Backing flags for the inspector options; each is written only by its property setter
        /// here and read by DoWork or by the detailed report builders to decide what goes into the
        /// report.
        /// </summary>
        bool mIncludeDesignSummaryReport;
        bool mIncludeAnchorageImage;
        bool mIncludeBasePlateDetailedReport;
        bool mIncludeAnchorageDetailedReport;
        bool mIncludeLoadLegendTable;
        bool mIncludeModelSummaryText;
        bool mIncludeAppliedLoadTable;
        bool mIncludeLoadComboTable;
        bool mIncludeDesignLoads;
        bool mIncludeBoltTensionForceTable;
        bool mIncludeBPDesignTable;
        bool mIncludeBasePlateAnalysisTable;
        bool mIncludePlateBendingTable;
        bool mIncludeConcreteBearingTable;
        bool mIncludeAnchorTensionTable;
        bool mIncludeTensionBoltDesignTable;
        bool mIncludeTensionGroupBreakoutTable;
        bool mIncludeTensionSingleBreakoutTable;
        bool mIncludeTensionPulloutTable;
        bool mIncludeTensionGroupBlowoutTable;
        bool mIncludeTensionSingleBlowoutTable;
        bool mIncludeAnchorShearTable;
        bool mIncludeShearBoltTable;
        bool mIncludeShearGroupBreakoutTable;
        bool mIncludeShearGroupPryoutTable;
        bool mIncludeShearSinglePryoutTable;
        bool mIncludeAnchorageInteractionTable;
        /// <summary>
        /// Load key for the base plate detailed report; -1 stands for the controlling load, and any
        /// other value is passed unchanged to DesignResult.
        /// </summary>
        int mBPDetailedReportLoad;
        /// <summary>
        /// Load key for the anchorage detailed report, with the same -1 convention as the base
        /// plate key.
        /// </summary>
        int mAncDetailedReportLoad;
        /// <summary>
        /// Section toggles inside the anchorage detailed report; they are consulted only when
        /// AnchorageDetailedReport runs, which needs IncludeAnchorageDetailedReport set.
        /// </summary>
        bool mIncludeBoltTension;
        bool mIncludeTensionBreakout;
        bool mIncludeTensionPullout;
        bool mIncludeSideBlowout;
        bool mIncludeBoltShear;
        bool mIncludeShearBreakout;
        bool mIncludeShearPryout;
        bool mIncludeInteraction;
        bool mIncludeDetailing;
        bool mIncludeBasePlateAnalysis;
        bool mIncludePlateBending;
        bool mIncludeConcreteBearing;
        bool mIncludeBPDetailing;

        #endregion

        #region Public Properties

        /// <summary>
        /// The Category strings on these properties are matched literally by Visible and
        /// DG1OnlyCategories, so renaming a category changes which options get hidden.
        /// </summary>
        [System.ComponentModel.Category("Summary")]
        [System.ComponentModel.Description("A single report summarizing each limit state check")]
        [DisplayName("Design Summary")]
        [BooleanText("Included", "")]
        public bool IncludeDesignSummaryReport
        {
            get => mIncludeDesignSummaryReport;
            // Every option setter below follows this same three-step pattern: store the value,
            // mark the inspector for refresh, then signal that the report changed.
            set
            {
                mIncludeDesignSummaryReport = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }
        
        [System.ComponentModel.Category("Summary")]
        [System.ComponentModel.Description("Include a picture of the anchorage with the bolts labeled.")]
        [DisplayName("Anchorage Image")]
        [BooleanText("Included", "")]
        public bool IncludeAnchorageImage
        {
            get => mIncludeAnchorageImage;
            set
            {
                mIncludeAnchorageImage = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// Master switch for the base plate detailed report; Visible hides the report load key and
        /// the four base plate section toggles while this is false.
        /// </summary>
        [System.ComponentModel.Category("Base Plate Detailed Reports")]
        [System.ComponentModel.Description("A hand-calculation sytle report for the base plate analysis and design")]
        [DisplayName("Detailed Reports")]
        [BooleanText("Included", "")]
        public bool IncludeBasePlateDetailedReport
        {
            get => mIncludeBasePlateDetailedReport;
            set
            {
                mIncludeBasePlateDetailedReport = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        } 

        /// <summary>
        /// Master switch for the anchorage detailed report; it is always visible, and the other
        /// options in its category show only when it is true and IsDG1 holds.
        /// </summary>
        [System.ComponentModel.Category("Anchorage Detailed Reports")]
        [System.ComponentModel.Description("A hand-calculation sytle report for the anchorage design")]
        [BooleanText("Included", "")]
        [DisplayName("Anchorage Design")]
        public bool IncludeAnchorageDetailedReport
        {
            get => mIncludeAnchorageDetailedReport;
            set
            {
                mIncludeAnchorageDetailedReport = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// Exposes the stored load key as text for a combo box whose choices come from
        /// StringDropDownOptions.
        /// </summary>
        [DisplayName("Report Load Key")]
        [System.ComponentModel.Description("The design load for this detailed report, see the Load Legend Table for guidance")]
        [System.ComponentModel.Category("Base Plate Detailed Reports")]
        [StringComboBox]
        public string BPDetailedReportLoad
        {
            get
            {
                // Shown when mCurrentLimitStates has no entries, whatever key is stored.
                var ret = "No Results";
                if (mCurrentLimitStates.Any())
                {
                    // The -1 sentinel is shown as mControllingString; any other key is shown as
                    // its number, so a stored 4 reads back as "4".
                    ret = mBPDetailedReportLoad == -1 ? mControllingString : mBPDetailedReportLoad.ToString();
                }
                return ret;
            }
            set
            {
                // Any text that is not an integer, such as the controlling entry or "No Results",
                // is stored as -1; picking "7" stores 7.
                mBPDetailedReportLoad = int.TryParse(value, out var number) ? number : -1;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// Same text-to-key mapping as BPDetailedReportLoad, but for the anchorage report; Visible
        /// treats it like the other anchorage detailed options.
        /// </summary>
        [DisplayName("Report Load Key")]
        [System.ComponentModel.Description("The design load for this detailed report, see the Load Legend Table for guidance")]
        [System.ComponentModel.Category("Anchorage Detailed Reports")]
        [StringComboBox]
        public string AncDetailedReportLoad
        {
            get
            {
                var ret = "No Results";
                if (mCurrentLimitStates.Any())
                {
                    // With limit states present, -1 reads back as mControllingString; otherwise
                    // the stored key is shown as a number.
                    ret = mAncDetailedReportLoad == -1 ? mControllingString : mAncDetailedReportLoad.ToString();
                }
                return ret;
            }
            set
            {
                // Non-numeric text falls back to -1, so choosing the controlling entry makes the
                // anchorage report use the controlling load.
                mAncDetailedReportLoad = int.TryParse(value, out var number) ? number : -1;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// Selects which limit state classes AnchorageDetailedReport copies into the anchorage
        /// detailed report.
        /// </summary>
        [System.ComponentModel.Category("Anchorage Detailed Reports")]
        [System.ComponentModel.Description("Include the bolt tension section of the the report")]
        [DisplayName("Bolt Tension")]
        [BooleanText("Included", "")]
        public bool IncludeBoltTension
        {
            get => mIncludeBoltTension;
            set
            {
                mIncludeBoltTension = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [System.ComponentModel.Category("Anchorage Detailed Reports")]
        [System.ComponentModel.Description("Include the tension breakout section of the the report")]
        [DisplayName("Tension Breakout")]
        [BooleanText("Included", "")]
        public bool IncludeTensionBreakout
        {
            get => mIncludeTensionBreakout;
            set
            {
                mIncludeTensionBreakout = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [System.ComponentModel.Category("Anchorage Detailed Reports")]
        [System.ComponentModel.Description("Include the tension pullout section of the the report")]
        [DisplayName("Tension Pullout")]
        [BooleanText("Included", "")]
        public bool IncludeTensionPullout
        {
            get => mIncludeTensionPullout;
            set
            {
                mIncludeTensionPullout = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [System.ComponentModel.Category("Anchorage Detailed Reports")]
        [System.ComponentModel.Description("Include the tension side blowout section of the the report")]
        [DisplayName("Tension Sideblowout")]
        [BooleanText("Included", "")]
        public bool IncludeSideBlowout
        {
            get => mIncludeSideBlowout;
            set
            {
                mIncludeSideBlowout = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [System.ComponentModel.Category("Anchorage Detailed Reports")]
        [System.ComponentModel.Description("Include the bolt shear section of the the report")]
        [DisplayName("Bolt Shear")]
        [BooleanText("Included", "")]
        public bool IncludeBoltShear
        {
            get => mIncludeBoltShear;
            set
            {
                mIncludeBoltShear = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [System.ComponentModel.Category("Anchorage Detailed Reports")]
        [System.ComponentModel.Description("Include the shear breakout section of the the report")]
        [DisplayName("Shear Breakout")]
        [BooleanText("Included", "")]
        public bool IncludeShearBreakout
        {
            get => mIncludeShearBreakout;
            set
            {
                mIncludeShearBreakout = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [System.ComponentModel.Category("Anchorage Detailed Reports")]
        [System.ComponentModel.Description("Include the shear pryout section of the the report")]
        [DisplayName("Shear Pryout")]
        [BooleanText("Included", "")]
        public bool IncludeShearPryout
        {
            get => mIncludeShearPryout;
            set
            {
                mIncludeShearPryout = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [System.ComponentModel.Category("Anchorage Detailed Reports")]
        [System.ComponentModel.Description("Include the interaction section of the the report")]
        [DisplayName("Interaction")]
        [BooleanText("Included", "")]
        public bool IncludeInteraction
        {
            get => mIncludeInteraction;
            set
            {
                mIncludeInteraction = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [System.ComponentModel.Category("Anchorage Detailed Reports")]
        [System.ComponentModel.Description("Include the detailing section of the the report")]
        [DisplayName("Detailing")]
        [BooleanText("Included", "")]
        public bool IncludeDetailing
        {
            get => mIncludeDetailing;
            set
            {
                mIncludeDetailing = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// When set, BasePlateDetailedReport adds an analysis section built either by
        /// DG1AnalysisDetailedReport or by FEAAnalysisDetailedReport, depending on IsDG1.
        /// </summary>
        [System.ComponentModel.Category("Base Plate Detailed Reports")]
        [System.ComponentModel.Description("Include the analysis section of the the report")]
        [DisplayName("Analysis")]
        [BooleanText("Included", "")]
        public bool IncludeBasePlateAnalysis
        {
            get => mIncludeBasePlateAnalysis;
            set
            {
                mIncludeBasePlateAnalysis = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// Plate bending and concrete bearing sections share one "Base Plate Design Checks"
        /// heading; concrete bearing is always listed first regardless of property order.
        /// </summary>
        [System.ComponentModel.Category("Base Plate Detailed Reports")]
        [System.ComponentModel.Description("Include the plate bending section of the the report")]
        [DisplayName("Plate Bending Design")]
        [BooleanText("Included", "")]
        public bool IncludePlateBending
        {
            get => mIncludePlateBending;
            set
            {
                mIncludePlateBending = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }  

        /// <summary>
        /// Adds the design's ConcreteBearing object to the design checks list when the base plate
        /// detailed report is built.
        /// </summary>
        [System.ComponentModel.Category("Base Plate Detailed Reports")]
        [System.ComponentModel.Description("Include the concrete bearing section of the the report")]
        [DisplayName("Concrete Bearing Design")]
        [BooleanText("Included", "")]
        public bool IncludeConcreteBearing
        {
            get => mIncludeConcreteBearing;
            set
            {
                mIncludeConcreteBearing = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// Detailing is taken from the project's BasePlateDesign rather than from the per-load
        /// design, so it does not change with the chosen load key.
        /// </summary>
        [System.ComponentModel.Category("Base Plate Detailed Reports")]
        [System.ComponentModel.Description("Include the plate detailing section of the the report")]
        [DisplayName("Plate Detailing")]
        [BooleanText("Included", "")]
        public bool IncludeBPDetailing
        {
            get => mIncludeBPDetailing;
            set
            {
                mIncludeBPDetailing = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// Produces a summary built from the criteria, base plate, column, anchorage, pedestal and
        /// base plate settings builders.
        /// </summary>
        [System.ComponentModel.Category("Tables: Model and Loads")]
        [System.ComponentModel.Description("A summary of the connection model's input data")]
        [DisplayName("Model Summary")]
        [BooleanText("Included", "")]
        public bool IncludeModelSummaryText
        {
            get => mIncludeModelSummaryText;
            set
            {
                mIncludeModelSummaryText = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }
        
        /// <summary>
        /// The legend rows come from the same DesignLoads() list as the load key drop-downs, so its
        /// keys are the ones the detailed reports accept.
        /// </summary>
        [System.ComponentModel.Category("Tables: Model and Loads")]
        [System.ComponentModel.Description("Shows a unique Key for each design load. Along with the corresponding load set and load combination")]
        [DisplayName("Load Legend")]
        [BooleanText("Included", "")]
        public bool IncludeLoadLegendTable
        {
            get => mIncludeLoadLegendTable;
            set
            {
                mIncludeLoadLegendTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [System.ComponentModel.Category("Tables: Model and Loads")]
        [System.ComponentModel.Description("The applied load input")]
        [DisplayName("Applied Loads")]
        [BooleanText("Included", "")]
        public bool IncludeAppliedLoadTable
        {
            get => mIncludeAppliedLoadTable;
            set
            {
                mIncludeAppliedLoadTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        [System.ComponentModel.Category("Tables: Model and Loads")]
        [System.ComponentModel.Description("The generated and custom load combinations.")]
        [DisplayName("Load Combinations")]
        [BooleanText("Included", "")]
        public bool IncludeLoadComboTable
        {
            get => mIncludeLoadComboTable;
            set
            {
                mIncludeLoadComboTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// Renders one row per design load with the key and the three force and three moment
        /// components.
        /// </summary>
        [System.ComponentModel.Category("Tables: Model and Loads")]
        [System.ComponentModel.Description("The strength level loads the connection was designed for.")]
        [DisplayName("Design Loads")]
        [BooleanText("Included", "")]
        public bool IncludeDesignLoads
        {
            get => mIncludeDesignLoads;
            set
            {
                mIncludeDesignLoads = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// Unlike the anchorage tension and shear tables, this bolt force table is not limited by
        /// IsDG1 in DoWork.
        /// </summary>
        [System.ComponentModel.Category("Tables: Bolt Forces")]
        [System.ComponentModel.Description("A summary of the anchorage tension results for each anchor bolt.")]
        [DisplayName("Bolt Forces")]
        [BooleanText("Included", "")]
        public bool IncludeBoltTensionForceTable
        {
            get => mIncludeBoltTensionForceTable;
            set
            {
                mIncludeBoltTensionForceTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// Follows the same setter pattern as the other options but has no BooleanText attribute,
        /// so it uses the inspector's default boolean display.
        /// </summary>
        [System.ComponentModel.Category("Limit State Table Options")]
        [System.ComponentModel.Description("Show only the extreme result (largest unity value) in each table")]
        [DisplayName("Controlling Row Only")]
        public bool ControllingRowOnly
        {
            get => mControllingRowOnly;
            set
            {
                mControllingRowOnly = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// Nine-column table mixing analysis values with concrete bearing and plate bending
        /// strengths for each design.
        /// </summary>
        [System.ComponentModel.Category("Tables: Base Plate Design")]
        [System.ComponentModel.Description("A summary of the base plate design for each design load")]
        [DisplayName("Base Plate Summary")]
        [BooleanText("Included", "")]
        public bool IncludeBPDesignTable
        {
            get => mIncludeBPDesignTable;
            set
            {
                mIncludeBPDesignTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// Built by BasePlateDG1AnalysisTable or BasePlateFEAAnalysisTable depending on IsDG1.
        /// </summary>
        [System.ComponentModel.Category("Tables: Base Plate Design")]
        [System.ComponentModel.Description("A summary of the Design Guide #1 base plate analysis for each design load")]
        [DisplayName("Base Plate Analysis")]
        [BooleanText("Included", "")]
        public bool IncludeBasePlateAnalysisTable
        {
            get => mIncludeBasePlateAnalysisTable;
            set
            {
                mIncludeBasePlateAnalysisTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }  

        /// <summary>
        /// Emitted through AddLimitStateTable with the PlateBendingLS type.
        /// </summary>
        [System.ComponentModel.Category("Tables: Base Plate Design")]
        [System.ComponentModel.Description("Plate bending limit state for each design load")]
        [DisplayName("Plate Bending")]
        [BooleanText("Included", "")]
        public bool IncludePlateBendingTable
        {
            get => mIncludePlateBendingTable;
            set
            {
                mIncludePlateBendingTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }
        
        [System.ComponentModel.Category("Tables: Base Plate Design")]
        [System.ComponentModel.Description("Concrete bearing limit state for each design load")]
        [DisplayName("Concrete Bearing")]
        [BooleanText("Included", "")]
        public bool IncludeConcreteBearingTable
        {
            get => mIncludeConcreteBearingTable;
            set
            {
                mIncludeConcreteBearingTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// This and the other tables in the three DG1-only categories are hidden unless IsDG1
        /// holds, and DoWork skips them in the same case even when the flag is stored as true.
        /// </summary>
        [System.ComponentModel.Category("Tables: Anchorage Tension Design")]
        [System.ComponentModel.Description("A summary of the anchorage tension design for each design load.")]
        [DisplayName("Tension Design Summary")]
        [BooleanText("Included", "")]
        public bool IncludeAnchorTensionTable
        {
            get => mIncludeAnchorTensionTable;
            set
            {
                mIncludeAnchorTensionTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        } 

        [System.ComponentModel.Category("Tables: Anchorage Tension Design")]
        [System.ComponentModel.Description("A summary of the bolt tension limit state for each design load.")]
        [DisplayName("Bolt Tension Design")]
        [BooleanText("Included", "")]
        public bool IncludeTensionBoltDesignTable
        {
            get => mIncludeTensionBoltDesignTable;
            set
            {
                mIncludeTensionBoltDesignTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }  

        [System.ComponentModel.Category("Tables: Anchorage Tension Design")]
        [System.ComponentModel.Description("A summary of the group tension breakout limit state for each design load.")]
        [DisplayName("Group Tension Breakout")]
        [BooleanText("Included", "")]
        public bool IncludeTensionGroupBreakoutTable
        {
            get => mIncludeTensionGroupBreakoutTable;
            set
            {
                mIncludeTensionGroupBreakoutTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }  

        [System.ComponentModel.Category("Tables: Anchorage Tension Design")]
        [System.ComponentModel.Description("A summary of the single tension breakout limit state for each design load.")]
        [DisplayName("Single Tension Breakout")]
        [BooleanText("Included", "")]
        public bool IncludeTensionSingleBreakoutTable
        {
            get => mIncludeTensionSingleBreakoutTable;
            set
            {
                mIncludeTensionSingleBreakoutTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        } 
        [System.ComponentModel.Category("Tables: Anchorage Tension Design")]
        [System.ComponentModel.Description("A summary of the tension pullout limit state for each design load.")]
        [DisplayName("Pullout")]
        [BooleanText("Included", "")]
        public bool IncludeTensionPulloutTable
        {
            get => mIncludeTensionPulloutTable;
            set
            {
                mIncludeTensionPulloutTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        } 
        [System.ComponentModel.Category("Tables: Anchorage Tension Design")]
        [System.ComponentModel.Description("A summary of the group side-blowout limit state for each design load.")]
        [DisplayName("Group Side Blowout")]
        [BooleanText("Included", "")]
        public bool IncludeTensionGroupBlowoutTable
        {
            get => mIncludeTensionGroupBlowoutTable;
            set
            {
                mIncludeTensionGroupBlowoutTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        } 

        [System.ComponentModel.Category("Tables: Anchorage Tension Design")]
        [System.ComponentModel.Description("A summary of the single side-blowout limit state for each design load.")]
        [DisplayName("Single Side Blowout")]
        [BooleanText("Included", "")]
        public bool IncludeTensionSingleBlowoutTable
        {
            get => mIncludeTensionSingleBlowoutTable;
            set
            {
                mIncludeTensionSingleBlowoutTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }

        /// <summary>
        /// Summary of the controlling shear limit state per shear design, including the sign and
        /// direction of the demand.
        /// </summary>
        [System.ComponentModel.Category("Tables: Anchorage Shear Design")]
        [System.ComponentModel.Description("A summary of the anchorage shear design for each design load.")]
        [DisplayName("Shear Summary")]
        [BooleanText("Included", "")]
        public bool IncludeAnchorShearTable
        {
            get => mIncludeAnchorShearTable;
            set
            {
                mIncludeAnchorShearTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }
        
        [System.ComponentModel.Category("Tables: Anchorage Shear Design")]
        [System.ComponentModel.Description("A summary of the bolt shear limit state for each design load.")]
        [DisplayName("Bolt Shear")]
        [BooleanText("Included", "")]
        public bool IncludeShearBoltTable
        {
            get => mIncludeShearBoltTable;
            set
            {
                mIncludeShearBoltTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        } 
        [System.ComponentModel.Category("Tables: Anchorage Shear Design")]
        [System.ComponentModel.Description("A summary of the group shear breakout limit state for each design load.")]
        [DisplayName("Group Shear Breakout")]
        [BooleanText("Included", "")]
        public bool IncludeShearGroupBreakoutTable
        {
            get => mIncludeShearGroupBreakoutTable;
            set
            {
                mIncludeShearGroupBreakoutTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }
        [System.ComponentModel.Category("Tables: Anchorage Shear Design")]
        [System.ComponentModel.Description("A summary of the group pryout limit state for each design load.")]
        [DisplayName("Group Pryout")]
        [BooleanText("Included", "")]
        public bool IncludeShearGroupPryoutTable
        {
            get => mIncludeShearGroupPryoutTable;
            set
            {
                mIncludeShearGroupPryoutTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }
        [System.ComponentModel.Category("Tables: Anchorage Shear Design")]
        [System.ComponentModel.Description("A summary of the single pryout limit state for each design load.")]
        [DisplayName("Single Pryout")]
        [BooleanText("Included", "")]
        public bool IncludeShearSinglePryoutTable
        {
            get => mIncludeShearSinglePryoutTable;
            set
            {
                mIncludeShearSinglePryoutTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        } 

        /// <summary>
        /// Built through AddLimitStateTable with AnchorageInteractionLS, and only when IsDG1.
        /// </summary>
        [System.ComponentModel.Category("Tables: Anchorage Interaction")]
        [System.ComponentModel.Description("A summary of the anchorage interaction for each design load.")]
        [DisplayName("Interaction")]
        [BooleanText("Included", "")]
        public bool IncludeAnchorageInteractionTable
        {
            get => mIncludeAnchorageInteractionTable;
            set
            {
                mIncludeAnchorageInteractionTable = value;
                InspectorNeedsUpdate = true;
                NotifyReportModified();
            }
        }
        #endregion

        /// <summary>
        /// Supplies the combo box choices for the two load key properties; for every other property
        /// it returns the default, which is null for this reference type.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == nameof(BPDetailedReportLoad) || propertyName == nameof(AncDetailedReportLoad))
            {
                var options = new List<string>();
                // Each design load contributes its Key as text, in the order DesignLoads() returns
                // them.
                var strings = DesignLoads().Select(l => l.Key.ToString()).ToList();

                // ToList always returns a list, so this effectively tests for at least one design
                // load.
                if (strings?.Count > 0)
                {
                    // The controlling entry goes first, so the list for keys 1, 2, 3 reads:
                    // controlling text, "1", "2", "3"; it parses to -1 in the setters.
                    options.Add(mControllingString);
                    options.AddRange(strings);
                }
                else
                {
                    // With no design loads the only choice is "No Results", which the setters
                    // store as -1.
                    options.Add("No Results");
                }
                return options;
            }

            return default;
        }

        /// <summary>
        /// Category names whose options are shown only when IsDG1 holds; a new list is built on
        /// every read.
        /// </summary>
        [Browsable(false)]
        static List<string> DG1OnlyCategories => new List<string>
        {
            "Tables: Anchorage Tension Design",
            "Tables: Anchorage Shear Design",
            "Tables: Anchorage Interaction"
        };

        /// <summary>
        /// Decides inspector visibility per property by testing the category first and then the
        /// property name.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            // Rules for the anchorage detailed report category are settled here and never reach
            // the later checks.
            if (categoryName == "Anchorage Detailed Reports")
            {
                if (propertyName == nameof(IncludeAnchorageDetailedReport))
                {
                    return true;
                }

                // Every other option in this category, including AncDetailedReportLoad, needs both
                // IsDG1 and the master switch on.
                return IsDG1 && IncludeAnchorageDetailedReport;

            }
            // Any property in a DG1-only category follows IsDG1 alone, independent of its own
            // value.
            if (DG1OnlyCategories.Contains(categoryName))
            {
                return IsDG1;
            }
            // Because && binds tighter than ||, this returns true for any property outside the
            // five base plate detailed names, and for those five only when
            // IncludeBasePlateDetailedReport is true.
            return propertyName != nameof(BPDetailedReportLoad)
             && propertyName != nameof(IncludeBasePlateAnalysis)
             && propertyName != nameof(IncludeConcreteBearing)
             && propertyName != nameof(IncludePlateBending)
             && propertyName != nameof(IncludeBPDetailing)
             || IncludeBasePlateDetailedReport;
        }

        /// <summary>
        /// True unless the project's base plate settings have FEA set to true; with no project the
        /// null-conditional gives null, which is not true, so the result is also true.
        /// </summary>
        [Browsable(false)]
        bool IsDG1 => VAC.Controller.GetProject()?.BPSettings.FEA != true;

        /// <summary>
        /// Appends report pieces in a fixed order: summary, image, detailed reports, model and load
        /// tables, base plate tables, then anchorage tension, shear and interaction tables, and
        /// finally passes them to the viewer and calls finished.
        /// </summary>
        protected override void DoWork(ReportViewer viewer, Action<ReportViewer> finished)
        {
            // Items are rendered in the order they are added, so moving a block here reorders the
            // printed report.
            var items = new List<ReportDataItem>(); // each item holds a report and its default column widths
                                                    // design summary report first

            if (mIncludeDesignSummaryReport)
            {
                DesignSummaryReport(items);
            }
            if (mIncludeAnchorageImage)
            {
                AnchorageImage(items);
            }

            // Detailed reports come before the tables, right after the summary and anchorage
            // image.
            if (mIncludeBasePlateDetailedReport)
            {
                BasePlateDetailedReport(items);
            }
            if (mIncludeAnchorageDetailedReport)
            {
                AnchorageDetailedReport(items);
            }

            // The load legend precedes the other model and load tables.
            if (mIncludeLoadLegendTable)
            {
                LoadLegendTable(items);
            }
            if (mIncludeModelSummaryText)
            {
                ModelSummaryText(items);
            }
            if (mIncludeAppliedLoadTable)
            {
                AppliedLoadTable(items);
            }
            if (mIncludeLoadComboTable)
            {
                LoadComboTable(items);
            }
            if (mIncludeDesignLoads)
            {
                DesignLoads(items);
            }
            // Base plate tables follow the model and load tables regardless of IsDG1; the analysis
            // table itself switches on IsDG1.
            if (mIncludeBPDesignTable)
            {
                BPDesignTable(items);
            }
            if (mIncludeBasePlateAnalysisTable)
            {
                BasePlateAnalysisTable(items);
            }
            // Plate bending and concrete bearing tables go through the shared limit state table
            // builder keyed by type.
            if (mIncludePlateBendingTable)
            {
                AddLimitStateTable(items, typeof(PlateBendingLS));
            }
            if (mIncludeConcreteBearingTable)
            {
                AddLimitStateTable(items, typeof(ConcreteBearingLS));
            }
            // Bolt forces sit between the base plate tables and the anchorage tables and are
            // emitted for both DG1 and FEA projects.
            if (mIncludeBoltTensionForceTable)
            {
                FEABoltTensionTable(items);
            }
            // Anchorage tension tables are emitted only when IsDG1, matching their hidden state in
            // Visible.
            if (IsDG1)
            {
                if (mIncludeAnchorTensionTable)
                {
                    AnchorTensionTable(items);
                }
                if (mIncludeTensionBoltDesignTable)
                {
                    AddLimitStateTable(items, typeof(BoltTensionLS));
                }
                if (mIncludeTensionGroupBreakoutTable)
                {
                    TensionGroupBreakoutTable(items);
                }
                if (mIncludeTensionSingleBreakoutTable)
                {
                    TensionSingleBreakoutTable(items);
                }
                if (mIncludeTensionPulloutTable)
                {
                    AddLimitStateTable(items, typeof(ConcretePulloutLS));
                }
                if (mIncludeTensionGroupBlowoutTable)
                {
                    AddLimitStateTable(items, typeof(GroupSideBlowoutLS));
                }
                if (mIncludeTensionSingleBlowoutTable)
                {
                    AddLimitStateTable(items, typeof(SingleSideBlowoutLS));
                }
            }
            // Anchorage shear tables use the same IsDG1 gate as the tension tables.
            if (IsDG1)
            {
                if (mIncludeAnchorShearTable)
                {
                    AnchorShearTable(items);
                }
                if (mIncludeShearBoltTable)
                {
                    AddLimitStateTable(items, typeof(BoltShearLS));
                }
                if (mIncludeShearGroupBreakoutTable)
                {
                    ShearGroupBreakoutTable(items);
                }
                if (mIncludeShearGroupPryoutTable)
                {
                    AddLimitStateTable(items, typeof(GroupShearPryoutLS));
                }
                if (mIncludeShearSinglePryoutTable)
                {
                    AddLimitStateTable(items, typeof(SingleShearPryoutLS));
                }
            }
            // The interaction table is last and also needs IsDG1.
            if (IsDG1 && mIncludeAnchorageInteractionTable)
            {
                AddLimitStateTable(items, typeof(AnchorageInteractionLS));
            }

            // If every option is off, the single message keeps the report from being blank.
            if (items.Count == 0)
            {
                // no report was included
                items.Add(new ReportDataItem("The report is empty.", mNextPrefix, mMessageFontSize, false));
            }

            // All items are rendered into the viewer's local report before the callback is
            // invoked.
            SetReportViewer(items, viewer.LocalReport, true, true);
            // The callback receives the same viewer after its report has been set.
            finished(viewer);
        }

        /// <summary>
        /// Wraps a BPSummaryReport as one item whose data is supplied later through its
        /// InsertReportData method.
        /// </summary>
        void DesignSummaryReport(List<ReportDataItem> items)
        {
            var summaryReport = new BPSummaryReport();
            var item = new ReportDataItem(
                summaryReport.ReportStream,
                mNextPrefix,
                summaryReport.InsertReportData);
            items.Add(item);
        }

        /// <summary>
        /// Adds a heading and a full-page picture drawn through AnchorageFilter, which shows the
        /// anchorage with labels and leaves out the column.
        /// </summary>
        void AnchorageImage(List<ReportDataItem> items)
        {
            items.Add(new ReportDataItem("Anchor Bolt Layout", mNextPrefix, mHeadingFontSize, true));
            // These two sizes are passed to FullPageImage together with false and the filter.
            var imageDimension = 768;
            var height = 700.0;
            var image = new FullPageImage(false, AnchorageFilter.Instance, height, imageDimension);
            items.Add(new ReportDataItem(
                image.ReportStream,
                mNextPrefix,
                image.InsertReportData));
        }

        /// <summary>
        /// Builds the base plate detailed report for the chosen load key, or a heading plus a "No
        /// results exist" note when no design result is found.
        /// </summary>
        void BasePlateDetailedReport(List<ReportDataItem> items)
        {
            var project = VAC.Controller.GetProject();
            // Passes the stored key, -1 when the controlling option was chosen; a missing
            // BasePlateDesign makes design null through the null-conditional.
            var design = project.BasePlateDesign?.DesignResult(mBPDetailedReportLoad);
            if (design != null)
            {
                if (mIncludeBasePlateAnalysis)
                {
                    items.Add(new ReportDataItem("Base Plate Analysis", mNextPrefix, mHeadingFontSize, true));
                    // DG1 projects show the classification and analysis objects; FEA projects show
                    // project settings, the FEA result and a note.
                    if (IsDG1)
                    {
                        DG1AnalysisDetailedReport(items, design);
                    }
                    else
                    {
                        FEAAnalysisDetailedReport(items, project.BPSettings, design);
                    }
                }

                // The "Base Plate Design Checks" heading appears only if at least one of the three
                // design check sections is selected.
                if (mIncludePlateBending || mIncludeConcreteBearing || mIncludeBPDetailing)
                {
                    items.Add(new ReportDataItem("Base Plate Design Checks", mNextPrefix, mHeadingFontSize, true));
                    var list = new List<IRDLCReportObject>();
                    if (mIncludeConcreteBearing)
                    {
                        list.Add(design.ConcreteBearing);
                    }
                    if (mIncludePlateBending)
                    {
                        list.Add(design.PlateBending);
                    }
                    if (mIncludeBPDetailing)
                    {
                        // Detailing is added only when the project's BasePlateDesign has a
                        // BasePlateDetailing object.
                        if (VAC.Controller.GetProject().BasePlateDesign?.BasePlateDetailing != null)
                        {
                            list.Add(VAC.Controller.GetProject().BasePlateDesign.BasePlateDetailing);
                        }
                    }
                    // Any selected checks are passed to AddReport together as one list.
                    AddReport(list, items);
                }
            }
            else
            {
                // Shown when no base plate design result exists for the chosen key.
                items.Add(new ReportDataItem("Base Plate Report", mNextPrefix, mHeadingFontSize, true));
                items.Add(new ReportDataItem("No results exist", mNextPrefix, mMessageFontSize, false));
            }
        }

        /// <summary>
        /// Reports the DG1 classification and analysis objects of one design in that order.
        /// </summary>
        void DG1AnalysisDetailedReport(List<ReportDataItem> items, IBasePlateDesign design)
        {
            var iDGAnalysisResult = design.AnalysisResult as DGAnalysisResult;
            // The analysis result is expected to be a DGAnalysisResult; the assertion flags a
            // mismatch before its members are read.
            Debugging.AssertObject(iDGAnalysisResult, "failed to find the bp analysis result");
            var objectList = new List<IRDLCReportObject>
            {
                iDGAnalysisResult.AnalysisClassification,
                iDGAnalysisResult.AnalysisObject,
            };
            AddReport(objectList, items);
        }

        /// <summary>
        /// Reports the base plate settings and the FEA result as categorized tables, followed by a
        /// two-line note about the FEA model.
        /// </summary>
        void FEAAnalysisDetailedReport(List<ReportDataItem> items, BasePlateSettings settings, IBasePlateDesign design)
        {
            var bpAnalysisResult = design.AnalysisResult as BPResult;
            Debugging.AssertObject(bpAnalysisResult, "failed to find the bp analysis result");
            // Settings come first, then the analysis result; Enumerate turns the array into a
            // sequence before ToArray.
            var tables = new UIObject[]
            {
                settings.ToBPBuilder(),
                bpAnalysisResult,
            }.Enumerate().ToArray();
            // The two objects are grouped under the "Project Information" category label.
            AddCategories(items, tables, "Project Information");

            // The note lines are joined with the platform newline into one message item.
            var cat = string.Join(Environment.NewLine,
                "* Use mesh refinement to ensure FEA results have converged.",
                "* Use the 'Export FEA model to VisualAnalysis' feature to view the FEA model and its results in detail."
                );
            items.Add(new ReportDataItem(cat, mNextPrefix, mMessageFontSize, false));
        }

        /// <summary>
        /// Builds the anchorage detailed report from the limit states of the chosen load, plus
        /// detailing and any FEA message.
        /// </summary>
        void AnchorageDetailedReport(List<ReportDataItem> items)
        {
            items.Add(new ReportDataItem("Anchorage Design", mNextPrefix, mHeadingFontSize, true));

            var list = new List<IRDLCReportObject>();
            var anchorages = VAC.Controller.GetProject().AnchorageDesign;
            // The heading has already been added, so a missing anchorage design still leaves it in
            // the report, followed by the no-results message.
            var limitStates = anchorages?.DesignResult(mAncDetailedReportLoad);
            if (limitStates != null)
            {
                // Limit states whose Applies is false are skipped entirely, so their toggles have
                // no effect.
                foreach (var limitState in limitStates.Where(l => l.Applies))
                {
                    // Each limit state matches at most one branch, and the order of the list
                    // follows DesignResult, not the order of these checks.
                    if (limitState is AnchorageInteractionLS interactionLS && mIncludeInteraction)
                    {
                        list.Add(interactionLS);
                    }
                    else if (limitState is BoltShearLS shearLS && mIncludeBoltShear)
                    {
                        list.Add(shearLS);
                    }
                    else if (limitState is BoltTensionLS tensionLS && mIncludeBoltTension)
                    {
                        list.Add(tensionLS);
                    }
                    else if (limitState is ConcretePulloutLS pullout && mIncludeTensionPullout)
                    {
                        list.Add(pullout);
                    }
                    else if (limitState is GroupShearBreakoutLS gsb && mIncludeShearBreakout)
                    {
                        list.Add(gsb);
                    }
                    else if ((limitState is SingleShearPryoutLS || limitState is GroupShearPryoutLS) && mIncludeShearPryout)
                    {
                        // Single and group pryout share the shear pryout toggle; side blowout and
                        // tension breakout below pair their single and group types in the same
                        // way.
                        list.Add(limitState);
                    }
                    else if ((limitState is SingleSideBlowoutLS || limitState is GroupSideBlowoutLS) && mIncludeSideBlowout)
                    {
                        list.Add(limitState);
                    }
                    else if ((limitState is SingleTensionBreakoutLS || limitState is GroupTensionBreakoutLS) && mIncludeTensionBreakout)
                    {
                        list.Add(limitState);
                    }
                }
            }

            // Detailing is added after all limit states and only when both present and selected.
            if (anchorages?.AnchorageDetailing != null && mIncludeDetailing)
            {
                list.Add(anchorages.AnchorageDetailing);
            }
            // The FEA message is added whenever it exists; no option turns it off.
            if (anchorages?.FEAAnchorageDesignMessage != null)
            {
                list.Add(anchorages.FEAAnchorageDesignMessage);
            }
            // An empty list gives the "No results exist" message instead of an empty report
            // section.
            if (list.Count > 0)
            {
                AddReport(list, items);
            }
            else
            {
                items.Add(new ReportDataItem("No results exist", mNextPrefix, mMessageFontSize, false));
            }
        }

        /// <summary>
        /// Tabulates design loads with a reflection table limited to six named properties.
        /// </summary>
        void DesignLoads(List<ReportDataItem> items)
        {
            var listOfLoads = DesignLoads().Select(a => new UIUltimateColumnReaction(a)).ToList();

            // The table title also serves as the heading text added before the table.
            var table = new ReflectionTable("Design Loads", typeof(UIUltimateColumnReaction), null);
            items.Add(new ReportDataItem(table.Title, mNextPrefix, mHeadingFontSize, true));
            // Only these properties become columns; CalcColumnWidths gets 6 to match this count.
            table.SetVisiblePropertyNames(new[] { "LoadKey", "Fx", "Fy", "Fz", "Mx", "My" });
            table.SetData(listOfLoads);
            // An empty load list still produces a table with headings and a footnote.
            if (!listOfLoads.Any()) table.TableData.Footnote = "No design loads exist.";
            // 0.55 matches the load key width that the hand-built tables below give their first
            // column.
            items.Add(new ReportDataItem(table.TableData, mNextPrefix, CalcColumnWidths(6, 0.55)));
        }

        /// <summary>
        /// Feeds the design loads, wrapped for display, to the shared LoadLegendTable overload.
        /// </summary>
        void LoadLegendTable(List<ReportDataItem> items)
        {
            var list = DesignLoads().Select(l => new UIUltimateColumnReaction(l)).ToList();
            LoadLegendTable(items, list);
        }

        /// <summary>
        /// Feeds the project's factored combinations, wrapped for display, to the shared
        /// LoadComboTable overload.
        /// </summary>
        void LoadComboTable(List<ReportDataItem> items)
        {
            var list = VAC.Controller.GetProject().LoadManager.FactoredCombinations.Select(c => new UIFactoredCombination(c)).ToList();
            LoadComboTable(items, list);
        }

        /// <summary>
        /// Passes six model builders to the shared ModelSummaryText overload in the order listed
        /// here.
        /// </summary>
        void ModelSummaryText(List<ReportDataItem> list)
        {
            var project = VAC.Controller.GetProject();
            var objects = new UIObject[]
            {
                project.LoadManager.Criteria.ToBuilder(),
                project.Model.BasePlate.ToBuilder(),
                project.Model.Column.ToBuilder(),
                project.Model.Anchorage.ToBuilder(),
                project.Model.Pedestal.ToBuilder(),
                project.BPSettings.ToBPBuilder(),
            };
            ModelSummaryText(list, objects);
        }

        /// <summary>
        /// Builds a nine-column table by hand with one row per base plate design.
        /// </summary>
        void BPDesignTable(List<ReportDataItem> items)
        {
            var bpDesign = VAC.Controller.GetProject().BasePlateDesign;
            // With no base plate design the row count is zero and the loop below is skipped.
            var rows = bpDesign?.Count() ?? 0;
            const int columns = 9;
            var table = new TableData("Base Plate Design", columns, rows);
            items.Add(new ReportDataItem(table.Title, mNextPrefix, mHeadingFontSize, true));

            // Six reflected headings; with the inserts below the columns become LoadKey, Pu, Mux,
            // Muy, Fpu, PhiFpn, Mu, PhiMn, Unity.
            var fieldNames = new[] { "LoadKey", "Pu", "Mux", "Muy", "Fpu", "Mu" };
            var headings = new List<string>();
            var units = new List<string>();
            foreach (var fieldName in fieldNames)
            {
                headings.Add(ReflectionUtility<UIBPAnalysisResult>.PropertyDisplayName(fieldName));
                units.Add(ReflectionUtility<UIBPAnalysisResult>.UnitLabel(fieldName));
            }
            // Inserting at index 5 places the bearing strength between Fpu and Mu, e.g. position 5
            // of 7 after the insert.
            headings.Insert(5, ReflectionUtility<ConcreteBearingLS>.PropertyDisplayName(nameof(ConcreteBearingLS.PhiFpn)));
            units.Insert(5, ReflectionUtility<ConcreteBearingLS>.UnitLabel(nameof(ConcreteBearingLS.PhiFpn)));

            // The plate bending strength and the unity column are appended, bringing the total to
            // the nine declared columns.
            headings.Add(ReflectionUtility<PlateBendingLS>.PropertyDisplayName(nameof(PlateBendingLS.PhiMn)));
            units.Add(ReflectionUtility<PlateBendingLS>.UnitLabel(nameof(PlateBendingLS.PhiMn)));

            headings.Add("Unity");
            units.Add("");

            // Headings are set in order, so this loop relies on both lists holding exactly
            // `columns` entries.
            for (var i = 0; i < columns; i++)
            {
                table.SetHeading(headings[i]);
                table.SetSubHeading(units[i]);
            }

            // Each design writes nine cells in the same order as the headings.
            if (bpDesign != null)
            {
                foreach (var design in bpDesign)
                {
                    // The row label is the load key of the design's analysis reaction.
                    var index = design.AnalysisResult.Reaction.Key;
                    var label = index.ToString();

                    table.SetData(label);
                    var analyse = new UIBPAnalysisResult(design.AnalysisResult);

                    var analysisType = analyse.GetType();
                    table.SetData(ReflectionUtility.DisplayDoubleValue(nameof(analyse.Pu), analysisType, analyse));
                    table.SetData(ReflectionUtility.DisplayDoubleValue(nameof(analyse.Mux), analysisType, analyse));
                    table.SetData(ReflectionUtility.DisplayDoubleValue(nameof(analyse.Muy), analysisType, analyse));
                    table.SetData(ReflectionUtility.DisplayDoubleValue(nameof(analyse.Fpu), analysisType, analyse));

                    // PhiFpn is read from the concrete bearing object and placed under the
                    // inserted bearing column.
                    table.SetData(ReflectionUtility.DisplayDoubleValue(nameof(design.ConcreteBearing.PhiFpn), design.ConcreteBearing.GetType(), design.ConcreteBearing));
                    // The name MuPlate is taken via nameof on the analysis result and looked up on
                    // the UI wrapper type for the Mu column.
                    table.SetData(ReflectionUtility.DisplayDoubleValue(nameof(design.AnalysisResult.MuPlate), analysisType, analyse));
                    table.SetData(ReflectionUtility.DisplayDoubleValue(nameof(design.PlateBending.PhiMn), design.PlateBending.GetType(), design.PlateBending));

                    // Unity is written as a unitless fixed value with three as the precision
                    // argument and no unit text.
                    table.SetData(Unit.show(ETUnit.UNITLESS_UNIT, design.MaxUnity, ETUnitFormat.FIXED_UNIT, 3, ETShowUnit.NO_UNIT));
                }
            }

            // DataRowCount of zero means no design rows were written, so a footnote explains the
            // empty table.
            if (table.DataRowCount == 0)
            {
                table.Footnote = $"No Base Plate Design results exist.";
            }
            items.Add(new ReportDataItem(table, mNextPrefix, CalcColumnWidths(columns, 0.55)));
        }

        /// <summary>
        /// Adds the analysis heading, then the DG1 or FEA analysis table chosen by IsDG1.
        /// </summary>
        void BasePlateAnalysisTable(List<ReportDataItem> list)
        {
            list.Add(new ReportDataItem("Base Plate Analysis", mNextPrefix, mHeadingFontSize, true));
            var item = IsDG1 ? BasePlateDG1AnalysisTable(list, "Base Plate Analysis") : BasePlateFEAAnalysisTable(list, "Base Plate Analysis");
            list.Add(item);
        }

        /// <summary>
        /// Builds the DG1 analysis table by merging each result's classification and analysis
        /// object into one row per load key.
        /// </summary>
        ReportDataItem BasePlateDG1AnalysisTable(List<ReportDataItem> list, string title)
        {
            var bpDesign = VAC.Controller.GetProject().BasePlateDesign;
            // Only results whose type is DGAnalysisResult are kept; a missing design yields an
            // empty sequence.
            var bpResult = bpDesign?.Select(r => r.AnalysisResult).OfType<DGAnalysisResult>() ?? Enumerable.Empty<DGAnalysisResult>();
            // Column order follows this list; names not found on either type produce no column.
            List<string> fieldNames = new List<string>
            {
                "LoadKey", "AnalysisClassificationMessage", "Fpu", "Mum", "Mun", "Munprime", "MuTension", "TensionBoltNames", "BoltTension"
            };
            var types = new List<Type>{
                typeof(UIBPAnalysisResult),
                typeof(DGAnalysisResult)
           };
            // Two objects per result go into one flat list; GenerateTableData rejoins them on
            // LoadKey.
            var dataList = bpResult.SelectMany(r => new object[]
            {
                r.AnalysisClassification, // Classification are common to each Reaction
                r.AnalysisObject,
            }).ToList();
            // Rows are grouped on the LoadKey property value, so both objects of a result must
            // expose it.
            var tableData = GenerateTableData(title, fieldNames, types, dataList, "LoadKey");
            // These nine widths sum to 7.33 and align with the nine field names above.
            var tableWidths = new double[] {
                0.55, // "Load Key"
                1.44, // "Analysis Status",
                0.65, // "Fpu\n(kip)",
                0.65, // "Mum\n(kip-in/in)",
                0.65, // "Mun\n(kip-in/in)",
                0.65, // "M<sub>un</sub><sup>'</sup>\n(kip-in/in)",
                0.65, // "Tu\n(kip/in)",
                1.44, // "Anchignore row\n(material)",
                0.65  // "Tn\n(kip/in)"
            };
            // The sum must equal TABLEWIDTH within 0.001, so widening one column means narrowing
            // another.
            Debugging.CheckCondition(TABLEWIDTH.EqualsWithTolerance(tableWidths.Sum(), 0.001));
            if (!dataList.Any())
            {
                tableData.Footnote = $"No {title} results exist.";
            }
            return new ReportDataItem(tableData, mNextPrefix, tableWidths);
        }
        /// <summary>
        /// Builds the FEA analysis table from results of type BPResult, one object per row.
        /// </summary>
        ReportDataItem BasePlateFEAAnalysisTable(List<ReportDataItem> list, string title)
        {

            var bpDesign = VAC.Controller.GetProject().BasePlateDesign;
            var bpResult = bpDesign?.Select(r => r.AnalysisResult).OfType<BPResult>() ?? Enumerable.Empty<BPResult>();
            // Each BPResult is its own row, since no second object shares its load key here.
            var dataList = bpResult.Cast<object>().ToList();
            List<string> fieldNames =new  List<string>
            {
                "LoadKey", "FEAMessage", "Fpu", "MuPlate"
            };
            // Properties are read only from BPResult, so all four columns come from that type.
            var types = new[]{
                typeof(BPResult),
            }.Enumerate();
            var tableData = GenerateTableData(title, fieldNames, types, dataList, "LoadKey");

            // Four widths summing to 7.33, the same total the other hand-sized tables use.
            var tableWidths = new double[] {
                0.55, // "Load Key"
                3.78, // "Analysis Status",
                1.50, // "Fpu\n(kip)",
                1.50, // "Mum\n(kip-in/in)"
            };
            Debugging.CheckCondition(TABLEWIDTH.EqualsWithTolerance(tableWidths.Sum(), 0.001));
            if (!dataList.Any())
            {
                tableData.Footnote = $"No {title} results exist.";
            }
            return new ReportDataItem(tableData, mNextPrefix, tableWidths );
        }

        /// <summary>
        /// Turns objects of several types into one table: columns are named properties in the order
        /// given, rows are objects grouped by the join property's value.
        /// </summary>
        static TableData GenerateTableData(
            string tableTitle,
            List<string> desiredColumns,
            IEnumerable<Type> typeList,
            List<object> dataList,
            string joinOnProperty,
            string footnote = null)
        {
            // When two types declare the same property name, the first type in typeList wins,
            // since OrderBy is stable and DistinctBy keeps the first entry.
            var sourceProperties =
                    (from type in typeList
                     from prop in type.GetProperties()
                     where desiredColumns.Contains(prop.Name)
                     orderby desiredColumns.IndexOf(prop.Name) // reflection order returns the columns in unpredictable order
                     select prop)
                    .DistinctBy(p => p.Name);
            // Headings and unit labels use the property's declaring type, which for an inherited
            // property is the base type.
            var propertiesData = from property in sourceProperties
                                 select new
                                 {
                                     title = ReflectionUtility.PropertyDisplayName(property.Name, property.DeclaringType),
                                     unit = ReflectionUtility.UnitLabel(property.Name, property.DeclaringType)
                                 };
            // For each object, only properties whose declaring type it is assignable to supply
            // values; objects sharing a join value form one row, with cells sorted by column
            // index.
            var rows =
                from v in dataList
                let type = v.GetType()
                group
                    from prop in sourceProperties
                    where prop.DeclaringType.IsAssignableFrom(type)
                    select new
                    {
                        // Objects are grouped by the joinOnProperty value looked up on each
                        // object's runtime type; for key 3, its classification and analysis values
                        // end up in one row.
                        value = ReflectionUtility.DisplayValue(prop, v),
                        index = desiredColumns.IndexOf(prop.Name)
                    }
                by type.GetProperty(joinOnProperty).GetValue(v) into g
                select g.SelectMany(x => x).OrderBy(x => x.index);
            var r = new
            {
                title = tableTitle,
                headingList = propertiesData,
                rowList = rows
            };

            // Column and row counts come from the queries, which are deferred and so evaluated
            // again when enumerated below.
            var t = new TableData(r.title, r.headingList.Count(), r.rowList.Count(), footnote);
            foreach (var h in r.headingList)
            {
                t.SetHeading(h.title);
                t.SetSubHeading(h.unit);
            }
            // Cells are written row after row; a row missing a property has fewer cells and shifts
            // later data into earlier columns.
            foreach (var row in r.rowList)
            {
                foreach (var item in row)
                {
                    t.SetData(item.value);
                }
            }
            return t;
        }

        /// <summary>
        /// Lists the controlling tension limit state of each anchorage tension design in a
        /// six-column table.
        /// </summary>
        void AnchorTensionTable(List<ReportDataItem> items)
        {
            items.Add(new ReportDataItem("Anchorage Tension Design", mNextPrefix, mHeadingFontSize, true));
            // A missing anchorage design gives an empty sequence and a table with headings only.
            var results = VAC.Controller.GetProject().AnchorageDesign?.TensionDesigns
                ?? Enumerable.Empty<AnchorageTensionDesign>();
            const int columns = 6;
            var rows = results.Count();
            // Force columns carry the current force unit in their subheadings; the other
            // subheadings are blank.
            var table = new TableData("Anchor Tension Design", columns, rows);
            table.SetHeading("Load Key");
            table.SetSubHeading("");
            table.SetHeading("Bolts");
            table.SetSubHeading("");
            table.SetHeading("Nu");
            table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            table.SetHeading("ϕNn");
            table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            table.SetHeading("Unity");
            table.SetSubHeading("");
            table.SetHeading("Limit State");
            table.SetSubHeading("");
            // Each row writes six cells in heading order: key, bolt names, demand, strength, unity
            // text and code text.
            foreach (var anchorTension in results)
            {
                // Only the controlling limit state of each design is reported.
                var action = anchorTension.ControllingLimitState;
                var label = anchorTension.LoadKey.ToString();
                table.SetData(label);
                table.SetData(action.ControllingBoltNames);
                table.SetData(Unit.show(
                    ETUnit.FORCE_UNIT,
                    action.Demand,
                    ETUnitFormat.NICE_UNIT,
                    -1,
                    ETShowUnit.NO_UNIT));
                table.SetData(Unit.show(
                    ETUnit.FORCE_UNIT,
                    action.Strength,
                    ETUnitFormat.NICE_UNIT,
                    -1,
                    ETShowUnit.NO_UNIT));
                table.SetData(action.UnityDisplay);
                table.SetData(action.CodeText);
            }
            // Six widths summing to 7.33, checked against TABLEWIDTH below.
            var tableWidths = new double[] {
                0.55, // loadkey
                1.50, // bolts
                0.91, // Nu
                0.91, // ΦNn
                0.91, // Unity
                2.55, // Limit state
            };
            Debugging.CheckCondition(TABLEWIDTH.EqualsWithTolerance(tableWidths.Sum(), 0.001));
            items.Add(new ReportDataItem(table, mNextPrefix, tableWidths));
        }

        /// <summary>
        /// Lists per-bolt forces for every analysis result in a seven-column table.
        /// </summary>
        void FEABoltTensionTable(List<ReportDataItem> items)
        {
            var project = VAC.Controller.GetProject();
            var anchorResults = project.AnchorageResults;
            items.Add(new ReportDataItem("Bolt Forces", mNextPrefix, mHeadingFontSize, true));
            const int columns = 7;
            // One row for each bolt and each result; 2 bolts and 3 results give 6 rows.
            var rows = anchorResults.Count * project.Model.Bolts.Count;
            var table = new TableData("Bolt Forces", columns, rows);
            table.SetHeading("Anchor Bolt");
            table.SetSubHeading("");
            table.SetHeading("Load Key");
            table.SetSubHeading("");
            table.SetHeading("Load Set");
            table.SetSubHeading("");
            table.SetHeading("Load Combination");
            table.SetSubHeading("");
            table.SetHeading("Vxu");
            table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            table.SetHeading("Vyu");
            table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            table.SetHeading("Tu");
            table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");

            // Bolts form the outer loop, so all loads for bolt 0 come before bolt 1, and i is the
            // bolt index passed to GetAnchorBoltForce.
            for (var i = 0; i < project.Model.Bolts.Count; i++)
            {
                foreach (var analysisResult in anchorResults)
                {
                    var load = analysisResult.Reaction;
                    table.SetData(project.Model.Bolts[i].Name);
                    table.SetData(load.Key.ToString());
                    table.SetData(load.LoadSet);
                    table.SetData(load.LoadCombination);
                    // X, Y and Z force components fill the Vxu, Vyu and Tu columns in that order.
                    table.SetData(Unit.show(
                        ETUnit.FORCE_UNIT,
                        analysisResult.GetAnchorBoltForce(i, Cartesian.X),
                        ETUnitFormat.NICE_UNIT,
                        -1,
                        ETShowUnit.NO_UNIT));
                    table.SetData(Unit.show(
                        ETUnit.FORCE_UNIT,
                        analysisResult.GetAnchorBoltForce(i, Cartesian.Y),
                        ETUnitFormat.NICE_UNIT,
                        -1,
                        ETShowUnit.NO_UNIT));
                    table.SetData(Unit.show(
                        ETUnit.FORCE_UNIT,
                        analysisResult.GetAnchorBoltForce(i, Cartesian.Z),
                        ETUnitFormat.NICE_UNIT,
                        -1,
                        ETShowUnit.NO_UNIT));
                }
            }
            // Seven widths matching the seven columns, summing to 7.33.
            var tableWidths = new double[] { 0.75, 0.75, 1.5, 2.08, 0.75, 0.75, 0.75, };
            Debugging.CheckCondition(TABLEWIDTH.EqualsWithTolerance(tableWidths.Sum(), 0.001));
            // The footnote depends on analysis results only; with results but no bolts the table
            // is empty and has no footnote.
            if (!anchorResults.Any())
            {
                table.Footnote = "No Bolt Forces exist.";
            }
            items.Add(new ReportDataItem(table, mNextPrefix, tableWidths));
        }

        /// <summary>
        /// Adds the group tension breakout table and, when the model sizes rebar to prevent
        /// breakout, a note after it.
        /// </summary>
        void TensionGroupBreakoutTable(List<ReportDataItem> list)
        {
            AddLimitStateTable(list, typeof(GroupTensionBreakoutLS));
            // The note depends only on the model's TensionReinforcing setting, not on the table's
            // content.
            if(VAC.Controller.GetProject().Model.Anchorage.TensionReinforcing == TensionReinforcing.BarsSizedToPreventBreakout)
            {
                list.Add(new ReportDataItem("Note: Rebar to be designed to prevent tension breakout", mNextPrefix, mMessageFontSize, false));
            }
        }

        /// <summary>
        /// Same as the group version but for SingleTensionBreakoutLS, with the same rebar note.
        /// </summary>
        void TensionSingleBreakoutTable(List<ReportDataItem> list)
        {
            AddLimitStateTable(list, typeof(SingleTensionBreakoutLS));
            if (VAC.Controller.GetProject().Model.Anchorage.TensionReinforcing == TensionReinforcing.BarsSizedToPreventBreakout)
            {
                list.Add(new ReportDataItem("Note: Rebar to be designed to prevent tension breakout", mNextPrefix, mMessageFontSize, false));
            }
        }

        /// <summary>
        /// Lists the controlling shear limit state of each anchorage shear design, with the sign
        /// and direction appended to the demand.
        /// </summary>
        void AnchorShearTable(List<ReportDataItem> items)
        {
            items.Add(new ReportDataItem("Anchorage Shear Design", mNextPrefix, mHeadingFontSize, true));
            var results = VAC.Controller.GetProject().AnchorageDesign?.ShearDesigns
           ?? Enumerable.Empty<AnchorageShearDesign>();
            const int columns = 6;
            var rows = results.Count();
            var table = new TableData("Anchor Shear Design", columns, rows);
            table.SetHeading("Load Key");
            table.SetSubHeading("");
            table.SetHeading("Bolts");
            table.SetSubHeading("");
            table.SetHeading("Vu");
            table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            table.SetHeading("ϕVn");
            table.SetSubHeading("(" + Unit.showUnit(ETUnit.FORCE_UNIT) + ")");
            table.SetHeading("Unity");
            table.SetSubHeading("");
            table.SetHeading("Limit State");
            table.SetSubHeading("");
            foreach (var anchorShear in results)
            {
                var action = anchorShear.ControllingLimitState;
                var label = anchorShear.LoadKey.ToString();
                table.SetData(label);
                table.SetData(action.ControllingBoltNames);
                // Demand text is followed by the sign and the Direction value in parentheses, with
                // "+" when IsPositive and "-" otherwise.
                var sign = anchorShear.IsPositive ? "+" : "-";
                table.SetData(Unit.show(
                    ETUnit.FORCE_UNIT,
                    action.Demand,
                    ETUnitFormat.NICE_UNIT,
                    -1,
                    ETShowUnit.NO_UNIT) + " (" + sign + anchorShear.Direction.ToString() + ")");
                table.SetData(Unit.show(
                    ETUnit.FORCE_UNIT,
                    action.Strength,
                    ETUnitFormat.NICE_UNIT,
                    -1,
                    ETShowUnit.NO_UNIT));
                table.SetData(action.UnityDisplay);
                table.SetData(action.CodeText);
            }
            var tableWidths = new double[] {
                0.55, // loadkey
                1.50, // bolts
                0.91, // Vu
                0.91, // ΦVn
                0.91, // Unity
                2.55, // Limit state
            };
            Debugging.CheckCondition(TABLEWIDTH.EqualsWithTolerance(tableWidths.Sum(), 0.001));
            items.Add(new ReportDataItem(table, mNextPrefix, tableWidths));
        }

        /// <summary>
        /// Adds the group shear breakout table and a note when ShearReinforcing is set to bars
        /// sized to prevent breakout.
        /// </summary>
        void ShearGroupBreakoutTable(List<ReportDataItem> list)
        {
            AddLimitStateTable(list, typeof(GroupShearBreakoutLS));
            if (VAC.Controller.GetProject().Model.Anchorage.ShearReinforcing == ShearReinforcing.BarsSizedToPreventBreakout)
            {
                list.Add(new ReportDataItem("Note: Rebar to be designed to prevent shear breakout", mNextPrefix, mMessageFontSize, false));
            }
        }

        /// <summary>
        /// View filter for the anchorage image: it draws pedestal, dimensions, base plate, labeled
        /// anchorage and axes but leaves out the column.
        /// </summary>
        class AnchorageFilter : IViewFilter
        {
            /// <summary>
            /// One shared instance is created when the class is first used; the private constructor
            /// keeps it the only one.
            /// </summary>
            static readonly IViewFilter _instance = new AnchorageFilter();
            AnchorageFilter() { }

            public static IViewFilter Instance => _instance;
            /// <summary>
            /// Both load selection members return null for this picture.
            /// </summary>
            public string VisibleLoadSet => null;
            public string VisibleServiceCase => null;
            public bool DrawPedestal => true;
            public bool DrawDimensions => true;
            public bool DrawBasePlate => true;
            /// <summary>
            /// The column is the only element this filter turns off.
            /// </summary>
            public bool DrawColumn => false;
            public bool DrawAnchorage => true;
            public bool LabelAnchorage => true;
            public bool DrawAxes => true;
        }
    }
}
