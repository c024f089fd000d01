/*
 * Packages one base plate result for one load in one of two forms: a successful result holding the
 * load, the classification and the analysis object, or an error message alone. The successful
 * constructor asserts that all three inputs share the same load combination, load set and key. It
 * then copies each tension bolt's force into a dictionary keyed by bolt ID. Every accessor except
 * ErrorMessage first calls AssertNoError, so callers should check ErrorMessage for null before
 * reading results.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VAConnect.BasePlate;
using System.Collections.Generic;
using System.Diagnostics;

namespace IXRARIX.VAConnect
{
    public class DGAnalysisResult : IBPAnalysisResult, IAnchorBoltAnalysisResult
    {
        /// <summary>
        /// Null for a successful result. It is set only by the error constructor, which leaves the
        /// load, classification and analysis fields null.
        /// </summary>
        readonly string mErrorMessage;
        readonly DesignGuideLoad mLoad;
        readonly DGClassification mAnalysisClassification;
        readonly DGBaseAnalysis mAnalysisObject;
        /// <summary>
        /// Holds the tension force for each bolt the analysis lists as in tension, keyed by bolt
        /// ID. A bolt not in this dictionary carries no tension.
        /// </summary>
        readonly Dictionary<int, double> mBoltTensionCache;

        public DGAnalysisResult(DesignGuideLoad load, DGClassification classification, DGBaseAnalysis analysis)
        {
            StartupActions.SetUnitSystem();
            Debugging.AssertObject(load, "load in DesignGuideAnalysisResult");
            Debugging.AssertObject(classification, "classification in DesignGuideAnalysisResult");
            Debugging.AssertObject(analysis, "analysis in DesignGuideAnalysisResult");

            mLoad = load;
            mAnalysisClassification = classification;
            mAnalysisObject = analysis;

            // This check must run after the three fields are assigned, because it reads all of
            // them.
            AssertLoadConsistency();

            mBoltTensionCache = new Dictionary<int, double>();
            foreach (var bolt in mAnalysisObject.TensionBolts)
            {
                // Each bolt ID may appear only once, and each listed bolt must carry positive
                // tension. Dictionary.Add also throws on a repeated key.
                Debugging.AssertCondition(!mBoltTensionCache.ContainsKey(bolt.ID),"duplicate bolt IDs");
                Debugging.AssertCondition(bolt.TensionForce > 0, "should be non zero tension for here");
                mBoltTensionCache.Add(bolt.ID, bolt.TensionForce);
            }

            mErrorMessage = null;
        }

        public DGAnalysisResult(string error)
        {
            StartupActions.SetUnitSystem();
            Debugging.AssertString(error, "you should set a real error if you are going to use this DesignGuideAnalysisResult constructor");
            mErrorMessage = error;

            mLoad = null;
            mAnalysisClassification = null;
            mAnalysisObject = null;
        }

        public string ErrorMessage
        {
            get { return mErrorMessage; }
        }

        public UltimateLoad Reaction
        {
            get
            {
                AssertNoError();
                return mLoad.UltimateLoad;
            }
        }

        public DGClassification AnalysisClassification
        {
            get
            {
                AssertNoError();
                return mAnalysisClassification;
            }
        }

        public DGBaseAnalysis AnalysisObject
        {
            get
            {
                AssertNoError();
                return mAnalysisObject;
            }
        }

        public double MuPlate
        {
            get
            {
                AssertNoError();
                return mAnalysisObject.MuPlate;
            }
        }

        public double Fpu
        {
            get
            {
                AssertNoError();
                return mAnalysisObject.Fpu;
            }
        }

        /// <summary>
        /// For X or Y, this returns the analysis object's shear per bolt, which is the same for
        /// every bolt, so boltID is ignored. For any other direction it returns the cached tension,
        /// or 0 when the bolt is not in tension. Example: with BoltShearX 5 and bolt 3 cached at
        /// 12, (3, X) gives 5, (3, other) gives 12 and (7, other) gives 0.
        /// </summary>
        public double GetAnchorBoltForce(int boltID, Cartesian direction)
        {
            AssertNoError();
            double value = 0;
            if (Cartesian.X == direction)
            {
                value = mAnalysisObject.BoltShearX;
            }
            else if (Cartesian.Y == direction)
            {
                value = mAnalysisObject.BoltShearY;
            }
            else if (mBoltTensionCache.ContainsKey(boltID))
            {
                value = mBoltTensionCache[boltID];
            }

            return value;
        }

        void AssertNoError()
        {
            if (null != mErrorMessage)
            {
                string message = "a method";
                try
                {
                    // Frame 0 is this method, so frame 1 is the accessor that called it. If the
                    // stack walk throws, the fallback text "a method" is kept.
                    message = new StackTrace().GetFrame(1).GetMethod().Name;
                }
                catch
                { }

                Debugging.AssertCondition(false, "make sure there isn't an error before calling "+message+" in DesignGuideAnalysisResult");
            }
        }

        /// <summary>
        /// Compares the three copies of each load identifier, taken from the load, the
        /// classification and the analysis object.
        /// </summary>
        void AssertLoadConsistency()
        {
            var set1 = mLoad.UltimateLoad.LoadCombination;
            var set2 = mAnalysisClassification.LoadCombination;
            var set3 = mAnalysisObject.LoadCombination;
            Debugging.AssertCondition(set1 == set2 && set1 == set3, "load combinations should all be the same in DesignGuideAnalysisResult");       
            
            var set4 = mLoad.UltimateLoad.LoadSet;
            var set5 = mAnalysisClassification.LoadSet;
            var set6 = mAnalysisObject.LoadSet;
            Debugging.AssertCondition(set4 == set5 && set4 == set6, "load sets should all be the same in DesignGuideAnalysisResult");

            var key1 = mLoad.UltimateLoad.Key;
            var key2 = mAnalysisClassification.LoadKey;
            var key3 = mAnalysisObject.LoadKey;
            Debugging.AssertCondition(key1 == key2 && key1 == key3, "load keys should all be the same in DesignGuideAnalysisResult");
        }
    }
}
