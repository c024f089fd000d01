/*
 * Holds the connection, the load, the plate moment and bearing stress demands, and the bolts in
 * tension; derived analyses fill these in. The constructor zeroes the demands and splits the
 * load's X and Y shear evenly over all bolts. Derived constructors then overwrite the protected
 * fields. Read-only properties combine these values into controlling moments and per-bolt values.
 * ReportStream and InsertReportData feed an RDLC local report by matching report parameter names
 * to these properties through reflection.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace IXRARIX.VAConnect
{
    public abstract class DGBaseAnalysis : IRDLCReportObject
    {
        protected double mFpu;
        protected double mMum;
        protected double mMun;
        protected double mMunprime;
        protected double mMuTension;
        /// <summary>
        /// TensionBolts, BoltTension and TensionBoltNames all read this list. DGAnalysisResult
        /// caches each entry's force by bolt ID.
        /// </summary>
        protected readonly List<DesignGuideAnchorBolt> mTensionBolts; //only used in derived classes
        readonly double mVx_bolt;
        readonly double mVy_bolt;

        protected DesignGuideConnection mConnection { get; private set; }
        protected DesignGuideLoad mLoad { get; private set; }
        /// <summary>
        /// Name of a derived class's embedded report resource. It is null here, which makes
        /// ReportStream return null.
        /// </summary>
        protected virtual string mLocalReportPath { get { return null; } }

        /// <summary>
        /// make sure the load is converted to the AISC DG convention before sending it in
        /// </summary>
        protected DGBaseAnalysis(DesignGuideConnection connection, DesignGuideLoad load)
        {
            StartupActions.SetUnitSystem();

            Debugging.AssertObject(connection, "connection sent to DGAnalysis");
            Debugging.AssertObject(load, "load sent to DGAnalysis");
            mConnection = connection;
            mLoad = load;

            mFpu = 0;
            mMum = 0;
            mMun = 0;
            mMuTension = 0;
            mTensionBolts = new List<DesignGuideAnchorBolt>();

            // Shear is shared equally by every bolt: with Fxu 20 and four bolts, each bolt gets 5.
            // The assertion requires at least four bolts.
            var NUMBOLTS = connection.Bolts.Count();
            Debugging.AssertCondition(NUMBOLTS > 3, "should be at least four bolts in BaseDGAnalysis");
            mVx_bolt = mLoad.UltimateLoad.Fxu / NUMBOLTS;
            mVy_bolt = mLoad.UltimateLoad.Fyu / NUMBOLTS;
        }

        public IEnumerable<DesignGuideAnchorBolt> TensionBolts
        {
            get { return mTensionBolts; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Concrete bearing stress demand")]
        [Units(ETUnit.STRESS_UNIT)]
        public double Fpu
        {
            get { return mFpu; }
        }

        [DisplayName("Mu")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Controlling plate bending moment demand")]
        [Units(ETUnit.LINEAR_MOMENT_UNIT)]
        public double MuPlate
        {
            get
            {
                // Example: Mum 4, Mun 6, Munprime 5 and MuTension 3 give MuBearing 6, so MuPlate
                // is also 6.
                return System.Math.Max(MuBearing, mMuTension);
            }
        }

        [DisplayName("Mu(m)")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LINEAR_MOMENT_UNIT)]
        [Description("Plate bending moment demand in cantilever m direction")]
        public double Mum
        {
            get { return mMum; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("Mu(n)")]
        [Description("Plate bending moment demand in cantilever n direction")]
        [Units(ETUnit.LINEAR_MOMENT_UNIT)]
        public double Mun
        {
            get { return mMun; }
        }

        [Units(ETUnit.LINEAR_MOMENT_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Plate bending moment demand from yield-line theory cantilever distance")]
        [DisplayName("Mu(λn')")]
        public double Munprime
                {
            get { return mMunprime; }
        }

        [Description("Plate bending moment demand on concrete bearing side")]
        [Units(ETUnit.LINEAR_MOMENT_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double MuBearing
        {
            get
            {
                return DoubleUtility.Max(mMum, mMun, mMunprime);
            }
        }

        [Description("Plate bending moment demand on anchor tension side")]
        [Units(ETUnit.LINEAR_MOMENT_UNIT)]
        [DisplayName("Mu(T)")]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double MuTension
        {
            get { return mMuTension; }
        }

        [Description("Tension in each anchor bolt.")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("Tension/Bolt")]
        public double BoltTension
        {
            get 
            { 
                var result = 0.0;
                // Reports the first tension bolt's force as the per-bolt value, or 0 when no bolt
                // is in tension.
                if (mTensionBolts.Any())
                {
                    result = mTensionBolts[0].TensionForce;
                }
                return result; 
            }
        }

        [DisplayName("VuX/Bolt")]
        [Description("Shear in each anchor bolt in the X direction.")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        public double BoltShearX
        {
            get { return mVx_bolt; }
        }

        [Units(ETUnit.FORCE_UNIT)]
        [DisplayName("VuY/Bolt")]
        [Description("Shear in each anchor bolt in the Y direction.")]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double BoltShearY
        {
            get { return mVy_bolt; }
        }

        [DisplayName("Tension Bolts")]
        public string TensionBoltNames
        {
            get 
            {
                // Gives "none" when no bolt is in tension, the single name when there is one, and
                // otherwise a comma-separated list such as "B1, B2".
                string value = "none";
                if (mTensionBolts.Any()) 
                {
                    if (mTensionBolts.Count() > 1)
                    {
                        var list = new List<string>();
                        foreach (var bolt in mTensionBolts)
                        {
                            list.Add(bolt.Name);
                        }
                        value = string.Join(", ", list);
                    }
                    else
                    {
                        value = mTensionBolts.First().Name;
                    }
                }
                return value; 
            }
        }

        [DisplayName("Load Key")]
        public int LoadKey
        {
            // LoadKey, LoadCombination and LoadSet identify the load. DGAnalysisResult asserts
            // that they match the classification and the load.
            get { return mLoad.UltimateLoad.Key; }
        }

        public string LoadCombination
        {
            get { return mLoad.UltimateLoad.LoadCombination; }
        }

        public string LoadSet
        {
            get { return mLoad.UltimateLoad.LoadSet; }
        }

        public Stream ReportStream
        {
            get
            {
                // GetType() resolves to the runtime derived class, so the resource is read from
                // the assembly that declares that class.
                if (mLocalReportPath == null)
                    return null;
                else
                return GetType().Assembly.GetManifestResourceStream(mLocalReportPath);
            }
        }

        /// <summary>
        /// Fills each report parameter whose name up to and including the first prefixEndingKey
        /// equals prefix. Example: with prefix "DG." and key '.', parameter "DG.MuPlate" is set
        /// from this object's MuPlate property. A name without prefixEndingKey compares an empty
        /// string with prefix. Any exception while reading or setting parameters becomes a failed
        /// assertion.
        /// </summary>
        public void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix = false)
        {
            if (null != report)
            {
                var type = GetType();
                try
                {
                    foreach (var param in report.GetParameters())
                    {
                        var key = param.Name;
                        var prefixIndex = key.IndexOf(prefixEndingKey);
                        if (key.Substring(0, prefixIndex+1) == prefix)
                        {
                            string value = ReflectionUtility.DisplayValue(key.Replace(prefix,""), type, this, true);
                            // Empty strings and "error" are asserted against before the value is
                            // set on the report.
                            Debugging.AssertCondition(value != "", "Local reports do not allow empty strings for parameters.");
                            Debugging.AssertCondition(value != "error", "the report has an unknown parameter");
                            report.SetParameters(new ReportParameter(key, value));
                        }
                    }
                }
                catch (System.Exception)
                {
                    Debugging.AssertCondition(false, "setting report parameters failed, the report path was wrong or the report is missing");
                }
            }
        }
    }
}
