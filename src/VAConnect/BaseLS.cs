/*
 * Base for one limit-state check result. Subclasses set demand, nominal capacity, phi and code
 * text through protected setters. The base derives Strength as capacity times phi and UnityValue
 * as demand over strength. Each setter asserts its range and keeps the old value when given one
 * outside it, so an object whose capacity or phi was never set has zero strength and an infinite
 * unity. Results are ranked by CompareControlling. A subclass that names an embedded report
 * definition gets a LocalReport whose parameters are filled by reflection from its own properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Reporting.WinForms;
using System.IO;
using System.ComponentModel;
using System.Collections.ObjectModel;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using System.Reflection;

namespace IXRARIX.VAConnect
{
	public abstract class BaseLS : IRDLCReportObject
	{
		/// <summary>
		/// Manifest resource name of the report definition. When it is null, ReportStream and
		/// Report both return null.
		/// </summary>
		protected abstract string mLocalReportPath { get; }

		protected BaseLS() :
			base()
		{
            this.Applies = true;
            this.mDemand = 0.0;
            this.mCapacity = 0.0;
            this.mPhi = 0.0;
            this.mCodeText = null;
            this.mLoadSet = null;
            this.mLoadCombination = null;
            // -2 lies outside the range that the LoadKey setter and the other constructor accept,
            // so it marks an object built without a load.
            this.mLoadKey = -2;
		}
        protected BaseLS(string loadset, string loadcombination, int loadKey)
            : base()
        {
            Debugging.AssertString(loadset, "loadset should not be null or empty in BaseLS");
            Debugging.AssertString(loadcombination, "load combo should not be null or empty in BaseLS");
            Debugging.AssertCondition(loadKey >= 0, "load key should greater than zero in BaseLS");

            this.mLoadSet = loadset;
            this.mLoadCombination = loadcombination;
            this.mLoadKey = loadKey;

            this.Applies = true;
            this.mDemand = 0.0;
            this.mCapacity = 0.0;
            this.mPhi = 0.0;
            this.mCodeText = null;
        }

		public Stream ReportStream
		{
			get
			{
				if (this.mLocalReportPath == null)
				{
					return null;
				}
				// Searches the assembly of the runtime subclass, so the resource must be embedded
				// where that subclass is defined.
				return this.GetType().Assembly.GetManifestResourceStream(this.mLocalReportPath);
			}
		}

		/// <summary>
		/// Fills every report parameter whose name starts with the prefix up to the ending key,
		/// reading the value by reflection from the property named by the rest of the parameter
		/// name. With ignorePrefix, every parameter and data set is this object's, by its own name.
		/// </summary>
		public virtual void InsertReportData(LocalReport report, string prefix, char prefixEndingKey, bool ignorePrefix)
		{
			if (report != null)
			{
                System.Type spType = this.GetType();
				try
				{
					ReadOnlyCollection<ReportParameterInfo> reportParameters = report.GetParameters();
					foreach (ReportParameterInfo rp in reportParameters)
					{
						string pName = rp.Name;
						// Example: prefix "Bolt." with key '.' and parameter "Bolt.Diameter" gives
						// index 4, so the first five characters match and the property read is
						// "Diameter". A name without the key gives index -1 and compares an empty
						// substring.
						int pKeyIndex = pName.IndexOf(prefixEndingKey);
						if (ignorePrefix || pName.Substring(0, pKeyIndex + 1) == prefix)
						{
                            // Replace removes every occurrence of the prefix in the name, not only
                            // the leading one.
                            string pValue = ReflectionUtility.DisplayValue(ignorePrefix ? pName : pName.Replace(prefix, ""), spType, this, true);
                            Debugging.AssertCondition(pValue != "", "Local reports do not allow empty strings for parameters.");
                            Debugging.AssertCondition(pValue != "error", "the report has an unknown parameter");
							report.SetParameters(
									new ReportParameter(pName, pValue)
								);
						}
					}

					IEnumerable<string> dataSourceNames = report.GetDataSourceNames();
					foreach (string datasetName in dataSourceNames)
					{
						// A data set matches if the prefix appears anywhere in its name, which is
						// looser than the test for parameters.
						if (ignorePrefix || datasetName.Contains(prefix))
						{
							this.InsertReportTable(report, datasetName);
						}
					}
				}
				catch (Exception e)
				{
					// Any failure, including a parameter with no matching property, is rethrown
					// with only the original message text.
					throw new IXRARIXException("Setting report parameters failed.\nDetails: " + e.Message);
				}
			}
		}
		protected virtual void InsertReportTable(LocalReport report, string dataSourceName)
		{
		}
        public virtual int CompareControlling(BaseLS other)
        {
            // This is a reference test, so distinct objects with equal values still fall through
            // to the numeric comparison below.
            if (this == other)
            {
                return 0;
            }
            if (other == null)
            {
                return 1;
            }
            // Example: unities 0.8 and 0.95 give -1, so the second one ranks higher. Equal unities
            // with demands 10 and 12 also give -1.
            if (DoubleUtility.Equals(this.UnityValue, other.UnityValue))
            {
                return this.Demand.CompareTo(other.Demand);
            }
            return this.UnityValue.CompareTo(other.UnityValue);
        }

		public LocalReport Report
		{
			get 
			{
                LocalReport report = null;
                if (mLocalReportPath != null)
                {
                    // A fresh report is built on every read of this property.
                    report = new LocalReport();
                    report.ReportEmbeddedResource = mLocalReportPath;

                    // The definition on its own names its parameters without a prefix.
                    this.InsertReportData(report, "dummy", '*', true);
                }
                return report;

			}
		}

        [DisplayName("Load Set")]
        public string LoadSet
        {
            get { return mLoadSet; }
            protected set 
            {
                Debugging.AssertString(value, "loadset should not be null or empty in BaseLS");
                mLoadSet = value; 
            }
        }
        
        [DisplayName("Load Combination")]
        public string LoadCombination
        {
            get { return mLoadCombination; }
            protected set 
            {
                Debugging.AssertString(value, "load combo should not be null or empty in BaseLS");
                mLoadCombination = value;
            }
        }

        [DisplayName("Load Key")]
        public int LoadKey
        {
            get { return mLoadKey; }
            protected set 
            {
                Debugging.AssertCondition(value >= 0, "load key should greater than zero in BaseLS");
                mLoadKey = value;
            }
        }


		private double mDemand;
		private double mCapacity;
		private double mPhi;
		private string mCodeText;
        private bool mApplies;
        private string mLoadSet;
        private string mLoadCombination;
        private int mLoadKey;

        /// <summary>
        /// A null value is asserted against and then ignored, so the previous text remains.
        /// </summary>
        public string CodeText { get { return mCodeText; } protected set { Debugging.CheckCondition(value != null); if (value != null) mCodeText = value; } }
        public bool Applies
        {
            get
            {
                return mApplies;
            }
            set
            {
                mApplies = value;
            }
        }
		public virtual double Demand
		{
			get { return mDemand; }
            // A negative demand is rejected and the old value kept; zero is accepted.
            protected set { Debugging.CheckCondition(value >= 0); if (value >= 0) mDemand = value;}
		}
        public virtual bool HasRealDemand { get { return true; } }


        [DisplayName("ϕ")]
        [Format(ETUnitFormat.FIXED_UNIT, 2)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public double Phi
        {
            get { return mPhi; }
            // Zero or negative values are rejected, so phi stays 0 until a subclass sets a
            // positive value.
            protected set { Debugging.CheckCondition(value > 0); if (value > 0) mPhi = value; }
        }

		public virtual double NominalCapacity
		{
			get { return mCapacity; }
            protected set { Debugging.CheckCondition(value > 0); if (value > 0) mCapacity = value; }
		}

        /// <summary>
        /// Stays zero until both NominalCapacity and Phi have been given positive values.
        /// </summary>
        public virtual double Strength { get { return this.NominalCapacity * this.Phi; } }

        [DisplayName("Unity")]
        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public virtual double UnityValue
        {
            get
            {
                // Zero strength gives positive infinity instead of a division, so an unfinished
                // result ranks above every finite one in CompareControlling. Example: demand 5
                // against strength 20 gives 0.25.
                return (Strength > 0) ? Math.Abs(this.Demand / this.Strength) : Double.PositiveInfinity;
            }
        }

        public virtual string UnityDisplay
        {
            get
            {
                // Finds the property by its name as a string, so renaming UnityValue breaks this
                // display.
                return ReflectionUtility<BaseLS>.DisplayDoubleValue("UnityValue", this, false);
            }
        }

        public virtual string Title
        {
            // Uses the runtime type, so each subclass reports its own display name.
            get { return ReflectionUtility.DisplayName(this.GetType()); }
        }
    }
}
