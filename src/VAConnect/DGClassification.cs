/*
 * Classifies a base plate load case once, in the constructor, into one of these cases: concentric
 * compression, compression with a small or large moment in the weak or strong direction,
 * concentric tension, or failed. It computes critical eccentricities from plate size, axial load
 * and concrete bearing strength, then compares the load's absolute eccentricities with them. The
 * remaining properties expose those values, the load moments and the bearing check's areas for
 * display. AnalysisClassificationMessage turns the result into text, and ReportStream with
 * InsertReportData pass the properties to an embedded RDLC report by parameter name.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using Microsoft.Reporting.WinForms;
using System;
using System.ComponentModel;
using System.IO;

namespace IXRARIX.VAConnect
{
    public class DGClassification : IRDLCReportObject
    {
        readonly DesignGuideConnection mConnection;
        readonly DesignGuideLoad mLoad;
        readonly ConcreteBearingLS mBearingCheck;
        /// <summary>
        /// Every branch of the constructor assigns this field, so it is fixed from construction on.
        /// </summary>
        readonly Classifiction mClassification;
        readonly double mEccentricityB;
        readonly double mEccentricityN;
        readonly double mEcritB;
        readonly double mEcritN;
        readonly double mMun;
        readonly double mMub;

        /// <summary>
        /// make sure the load is converted to the AISC DG convention before sending it in
        /// </summary>
        public DGClassification(DesignGuideConnection connection, DesignGuideLoad load, ConcreteBearingLS bearingCheck)
        {
            StartupActions.SetUnitSystem();

            Debugging.AssertObject(connection, "connection set to Classification");
            Debugging.AssertObject(load, "load set to Classification");
            Debugging.AssertObject(bearingCheck, "bearingCheck set to Classification");

            mConnection = connection;
            mLoad = load;
            mBearingCheck = bearingCheck;

            // Each critical eccentricity is half a plate dimension less Pu over twice the bearing
            // strength times the other dimension. Example: N 20, B 16, Pu 400 and strength 2.5
            // give ecritN = 10 - 400/80 = 5 and ecritB = 8 - 400/100 = 4.
            mEcritN = mConnection.BasePlateN / 2 - mLoad.Pu_DGConvention / (2 * mBearingCheck.Strength * mConnection.BasePlateB);
            mEcritB = mConnection.BasePlateB / 2 - mLoad.Pu_DGConvention / (2 * mBearingCheck.Strength * mConnection.BasePlateN);
            // Only magnitudes are compared below. The EccentricityB and EccentricityN properties
            // still return the signed values from the load.
            mEccentricityB = Math.Abs(mLoad.EccentricityB);
            mEccentricityN = Math.Abs(mLoad.EccentricityN);
            mMun = mLoad.MuN;
            mMub = mLoad.MuB;

            // A non-negative Pu takes the compression branches. Any negative Pu is classified as
            // concentric axial tension without looking at eccentricity.
            if (mLoad.Pu_DGConvention >= 0)
            {
                // This test comes before the critical eccentricity check, so a load whose
                // eccentricities DoubleUtility.IsZero treats as zero is never classed as Failed.
                if (DoubleUtility.IsZero(mEccentricityB) && DoubleUtility.IsZero(mEccentricityN))
                {
                    mClassification = Classifiction.ConcentricAxialCompression;
                }
                else if (mEcritN < 0 || mEcritB < 0)
                {
                    mClassification = Classifiction.Failed;
                }
                else if (!DoubleUtility.IsZero(mEccentricityB))
                {
                    if (mEccentricityB <= mEcritB)
                    {
                        mClassification = Classifiction.CompressionSmallMomentWeak;
                    }
                    else
                    {
                        mClassification = Classifiction.CompressionLargeMomentWeak;
                    }
                }
                else
                {
                    if (mEccentricityN <= mEcritN)
                    {
                        mClassification = Classifiction.CompressionSmallMomentStrong;                        
                    }
                    else
                    {
                        mClassification = Classifiction.CompressionLargeMomentStrong;                        
                    }
                }
            }
            else
            {
                mClassification = Classifiction.ConcentricAxialTension;
            }
        }

        public string LoadCombination
        {
            get { return mLoad.UltimateLoad.LoadCombination; }
        }

        public string LoadSet
        {
            get { return mLoad.UltimateLoad.LoadSet; }
        }

        [DisplayName("Load Key")]
        public int LoadKey
        {
            get { return mLoad.UltimateLoad.Key; }
        }

        [Description("Axial force")]
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Pu { get { return mLoad.Pu_DGConvention; } }

        [Units(ETUnit.MOMENT_UNIT)]
        [Description("Bending moment about N-axis")]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double Mun
        {
            get { return mMun; }
        }

        [Description("Bending moment about B-axis")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.MOMENT_UNIT)]
        public double Mub
        {
            get { return mMub; }
        }

        [Units(ETUnit.STRESS_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Concrete bearing strength")]
        public double fpn
        {
            get { return mBearingCheck.Strength; }
        }

        [Description("Load eccentricity in N direction")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double EccentricityN
        {
            get { return mLoad.EccentricityN; }
        }

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Load eccentricity in B direction")]
        public double EccentricityB
        {
            get { return mLoad.EccentricityB; }
        }

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Description("Critical eccentricity in N direction, beyond which anchors carry tension forces")]
        public double CritEccentricityN
        {
            get { return mEcritN; }
        }

        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Critical eccentricity in B direction, beyond which anchors carry tension forces")]
        public double CritEccentricityB
        {
            get { return mEcritB; }
        }

        [DisplayName("A1")]
        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Description("Area of base plate")]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double LoadedArea
        {
            // A1, A2 and Fc come from the bearing check, not from the connection.
            get
            {
                return mBearingCheck.LoadedArea;
            }
        }

        [Units(ETUnit.AREA_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName("A2")]
        [Description("Largest area contained on the support that is concentric with the loaded area")]
        public double SupportArea
        {
            get
            {
                return mBearingCheck.SupportArea;
            }
        }

        [Description("Length of pedestal")]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double BasePlateB
        {
            get
            {
                return mConnection.BasePlateB;
            }
        }

        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [Description("Width of pedestal")]
        [Format(ETUnitFormat.NICE_UNIT)]
        public double BasePlateN
        {
            get
            {
                return mConnection.BasePlateN;
            }
        }

        [Description("Concrete compressive strength")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT)]
        public double Fc
        {
            get
            {
                return mBearingCheck.Fc;
            }
        }


        [DisplayName("Analysis Classification")]
        [Description("AISC Design Guide #1 analysis classification for this base plate connection and loading")]
        public string AnalysisClassificationMessage
        {
            get
            {
                // Each enum value maps to fixed display text. An unmatched value asserts and
                // returns "error", the same text that InsertReportData rejects as a parameter
                // value.
                string message = " ";
                switch (mClassification)
                {
                    case Classifiction.ConcentricAxialCompression:
                        message = "Concentric Axial Compression";
                        break;
                    case Classifiction.CompressionSmallMomentWeak:
                        message = "Axial Compression with a Small Moment in the weak direction.";
                        break;
                    case Classifiction.CompressionLargeMomentWeak:
                        message = "Axial Compression with a Large Moment in the weak direction.";
                        break;
                    case Classifiction.CompressionSmallMomentStrong:
                        message = "Axial Compression with a Small Moment in the strong direction.";
                        break;
                    case Classifiction.CompressionLargeMomentStrong:
                        message = "Axial Compression with a Large Moment in the strong direction.";
                        break;
                    case Classifiction.ConcentricAxialTension:
                        message = "Concentric Axial Tension";
                        break;
                    case Classifiction.Failed:
                        message = "B and N dimensions are inadequate.";
                        break;
                    default:
                        Debugging.AssertCondition(false, "did you add a new AnalysisClassification");
                        message = "error";
                        break;
                }

                return message;
            }
        }

        /// <summary>
        /// Enum form of the classification for use within this assembly.
        /// AnalysisClassificationMessage is the text form used in reports.
        /// </summary>
        internal Classifiction AnalysisClassification
        {
            get { return mClassification; }
        }

        public Stream ReportStream
        {
            get
            {
                // Always the same embedded report, read from the assembly of the runtime type.
                return GetType().Assembly.GetManifestResourceStream("IXRARIX.VAConnect.Design.Steel.BasePlate.DesignGuideOne.DGClassification.rdlc");
            }
        }

        /// <summary>
        /// Matches parameters the same way DGBaseAnalysis.InsertReportData does. The name up to and
        /// including the first prefixEndingKey must equal prefix, and the name with prefix removed
        /// selects a property of this object. Any exception becomes a failed assertion.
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
                        if (key.Substring(0, prefixIndex + 1) == prefix)
                        {
                            string value = ReflectionUtility.DisplayValue(key.Replace(prefix, ""), type, this, true);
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
