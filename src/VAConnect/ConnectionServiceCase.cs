/*
 * Stores one named service case of connection loads: a load source, a list of ConnectionLoad
 * objects, flags for analysis and building-code use, a live-load pattern number and a user-defined
 * flag. Loads enter through AddConnectionLoad as clones, change in place through
 * ModifyConnectionLoad and leave through RemoveConnectionLoad. LoadCount is a cached list size,
 * refreshed after adds, removes and reads. Write and Read handle the same fields in the same
 * order, bracketed by a version number, and Read also accepts older layouts.
 */
namespace IXRARIX.VAConnect
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using IXRARIX.Core.Interfaces;
    using IXRARIX.Core.Utility;
    using IXRARIX.Data;
    using IXRARIX.Data.Load;

    [DebuggerDisplay("{Name}, {LoadSource}, {LoadCount} Loads")]
    public class ConnectionServiceCase : BaseData, IServiceCase
    {

        private LoadSource mLoadSource;
        private List<ConnectionLoad> mConnectionForces;
        private bool mIncludeInAnalysis;
        private bool mIncludeInBuildingCodes;
        /// <summary>
        /// This is the raw stored pattern. LoadPattern reports 0 for directional sources whatever
        /// this field holds.
        /// </summary>
        private int mLoadPattern;
        /// <summary>
        /// Mirrors mConnectionForces.Count. Any path that adds or removes loads must call
        /// UpdateCachedValues, or LoadCount and IsEmpty go stale.
        /// </summary>
        private int mCachedLoadCount;
        private bool mIsUserDefined;

        public override void Write(BinaryWriter stream)
        {
            // The version marker is written both first and last, so Read can pick the layout and
            // check the trailing marker.
            stream.Write(20170801);
            base.Write(stream);
            // Field order here must match Read exactly. The source is stored as one byte, and the
            // loads as a count followed by each load.
            stream.Write((byte)mLoadSource);

            stream.Write(mConnectionForces.Count);
            foreach (ConnectionLoad ca in mConnectionForces)
            {
                ca.Write(stream);
            }

            stream.Write(mIncludeInAnalysis);
            stream.Write(mIncludeInBuildingCodes);

            stream.Write(mLoadPattern);

            stream.Write(mIsUserDefined);

            stream.Write(20170801);
        }

        public override void Read(BinaryReader stream, IReadReference project)
        {
            int version = ReadFile.CheckVersion(stream, "ServiceCase", 20170801);
            base.Read(stream, project);
            mLoadSource = (LoadSource)stream.ReadByte();

            // Loads are appended to the list the constructor created, so Read relies on
            // mConnectionForces being non-null.
            int numLoads = stream.ReadInt32();
            for (int i = 0; i < numLoads; ++i)
            {
                ConnectionLoad ca = new ConnectionLoad();
                ca.Read(stream, project);
                mConnectionForces.Add(ca);
            }

            mIncludeInAnalysis = stream.ReadBoolean();
            mIncludeInBuildingCodes = stream.ReadBoolean();
            // Older versions stored a live flag ahead of the pattern. A pattern read with the flag
            // false is discarded: live = false with pattern 3 gives mLoadPattern = 0.
            if (version < 20130227)
            {
                bool live = stream.ReadBoolean();
                mLoadPattern = stream.ReadInt32();
                if (!live)
                {
                    mLoadPattern = 0;
                }
            }
            else
            {
                mLoadPattern = stream.ReadInt32();
            }

            // The short-circuit && keeps older files from reading a byte they never wrote, and for
            // them the flag becomes false.
            mIsUserDefined = version >= 20170801 && stream.ReadBoolean();

            if (version >= 20170801)
            {
                // Only the current layout carries the trailing marker that Write adds.
                ReadFile.DoubleCheckVersion(stream, version);
            }

            // Refreshes LoadCount from the loads just read.
            UpdateCachedValues();
        }

        /// <summary>
        /// Gives a case with a placeholder name and an empty, non-null load list, which Read can
        /// then fill in.
        /// </summary>
        public ConnectionServiceCase()
            : base("dummyServiceCase")
        {
            mLoadSource = LoadSource.Dead_Loads;
            mConnectionForces = new List<ConnectionLoad>();
            mIncludeInAnalysis = false;
            mIncludeInBuildingCodes = true;
            mLoadPattern = 0;
            mCachedLoadCount = 0;
            mIsUserDefined = true;
        }

        public ConnectionServiceCase(string name, LoadSource source,
            bool includeInAnalysis, bool includeInBC, bool isUserDefined)
            : base(name)
        {
            mLoadSource = source;
            mConnectionForces = new List<ConnectionLoad>();
            mIncludeInAnalysis = includeInAnalysis;
            mIncludeInBuildingCodes = includeInBC;
            mLoadPattern = 0;
            mCachedLoadCount = 0;
            mIsUserDefined = isUserDefined;
        }

        /// <summary>
        /// This is a deep copy: each load is cloned, so edits to the copy never reach the
        /// original's loads.
        /// </summary>
        public ConnectionServiceCase(ConnectionServiceCase sc)
            : base(sc)
        {
            mLoadSource = sc.mLoadSource;
            mConnectionForces = new List<ConnectionLoad>();
            foreach (ConnectionLoad ca in sc.mConnectionForces)
            {
                ConnectionLoad nca = ca.Clone();
                mConnectionForces.Add(nca);
            }

            mIncludeInAnalysis = sc.mIncludeInAnalysis;
            mIncludeInBuildingCodes = sc.mIncludeInBuildingCodes;
            mLoadPattern = sc.mLoadPattern;
            mCachedLoadCount = sc.mCachedLoadCount;
            mIsUserDefined = sc.mIsUserDefined;
        }

        public ConnectionServiceCase Clone()
        {
            return new ConnectionServiceCase(this);
        }

        public LoadSource LoadSource
        {
            get
            {
                return mLoadSource;
            }

            set
            {
                CheckID();
                mLoadSource = value;
            }
        }

        public IEnumerable<ConnectionLoad> ConnectionLoads
        {
            get
            {
                return mConnectionForces;
            }
        }

        public bool IncludeInAnalysis
        {
            get
            {
                return mIncludeInAnalysis;
            }

            set
            {
                CheckID();
                mIncludeInAnalysis = value;
            }
        }

        public bool IncludeInBuildingCodes
        {
            get
            {
                return mIncludeInBuildingCodes;
            }

            set
            {
                CheckID();
                mIncludeInBuildingCodes = value;
            }
        }

        public bool IsLoadPattern
        {
            get
            {
                return LoadPattern != 0;
            }
        }

        /// <summary>
        /// Directional sources report no pattern, so IsLoadPattern, Information and IsValid treat
        /// them as unpatterned even when a number is stored.
        /// </summary>
        public int LoadPattern
        {
            get
            {
                if (IsDirectional)
                {
                    return 0;
                }

                return mLoadPattern;
            }

            set
            {
                CheckID();
                mLoadPattern = value;
            }
        }

        public int LoadCount
        {
            get
            {
                return mCachedLoadCount;
            }
        }

        /// <summary>
        /// True when there are no loads or every load reports IsZero. The cached count lets an
        /// empty case skip the loop.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                bool isempty = true;
                if (mCachedLoadCount > 0)
                {
                    foreach (ConnectionLoad ca in mConnectionForces)
                    {
                        if (!ca.IsZero)
                        {
                            isempty = false;
                            break;
                        }
                    }
                }

                return isempty;
            }
        }

        public bool IsUserDefined
        {
            get
            {
                return mIsUserDefined;
            }
        }

        public bool IsDirectional
        {
            get
            {
                return LoadUtilities.IsDirectionalSource(mLoadSource);
            }
        }

        /// <summary>
        /// Builds text such as "4 Loads. Pattern = 2." for a non-directional case with four loads
        /// and pattern 2.
        /// </summary>
        public virtual string Information
        {
            get
            {
                string outstring = LoadCount.ToString() + " Loads.";
                if (IsDirectional)
                {
                    outstring = outstring + " Directional separation for load combinations.";
                }

                if (IsLoadPattern)
                {
                    outstring = outstring + " Pattern = " + LoadPattern.ToString() + ".";
                }

                return outstring;
            }
        }

        public string LoadSourceName
        {
            get
            {
                return LoadUtilities.LoadSourceNameLong(LoadSource);
            }
        }

        public ConnectionLoad FindLoad(string loadset)
        {
            Debugging.AssertString(loadset,
                 "loadset sent to FindReactionFromLoadSet was null or empty");
            // Returns the first load whose LoadSet matches exactly, or null when none does.
            return mConnectionForces.Find(reaction => reaction.LoadSet == loadset);
        }

        public bool IsWindLoad()
        {
            // Relies on the LoadSource enum order: any value from Internal_Wind_Pressure_Flexible
            // through Wind_Speed, inclusive, counts as wind.
            if ((int)LoadSource >= (int)LoadSource.Internal_Wind_Pressure_Flexible &&
                (int)LoadSource <= (int)LoadSource.Wind_Speed)
            {
                return true;
            }

            return false;
        }

        public bool IsSeismicLoad()
        {
            // Uses the same range test over LoadSource, from Minimum_Ev_Seismic_Design_Load
            // through Unspecified_Seismic inclusive.
            if ((int)LoadSource >= (int)LoadSource.Minimum_Ev_Seismic_Design_Load &&
                (int)LoadSource <= (int)LoadSource.Unspecified_Seismic)
            {
                return true;
            }

            return false;
        }

        private void UpdateCachedValues()
        {
            mCachedLoadCount = mConnectionForces.Count;
        }

        public bool ContainsLoad(ConnectionLoad load)
        {
            // Matching follows ConnectionLoad's equality as List.Contains applies it.
            return mConnectionForces.Contains(load);
        }

        public bool ContainsLoadSet(string loadSet)
        {
            bool found = false;
            foreach (ConnectionLoad cl in mConnectionForces)
            {
                if (cl.LoadSet == loadSet)
                {
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Returns null on success, or a message on failure. Duplicates are rejected before
        /// validation, and a clone is stored so the caller's object stays outside the list.
        /// </summary>
        public string AddConnectionLoad(ConnectionLoad reaction)
        {
            Debugging.AssertCondition(reaction != null, "reaction does not exist");
            if (mConnectionForces.Contains(reaction))
            {
                return "Column reaction already exists in this service case.";
            }

            string retval = reaction.IsValid();
            if (retval != null)
            {
                return retval;
            }

            ConnectionLoad nreaction = reaction.Clone();
            mConnectionForces.Add(nreaction);
            UpdateCachedValues();
            return null;
        }

        /// <summary>
        /// Validates modified first, then finds original by list equality and copies modified's
        /// values into the stored instance. The stored position and reference stay the same, and
        /// the count is unchanged, so no cache refresh is needed.
        /// </summary>
        public string ModifyConnectionLoad(ConnectionLoad original, ConnectionLoad modified)
        {
            Debugging.AssertCondition(original != null, "original does not exist");
            Debugging.AssertCondition(modified != null, "modified does not exist");
            string retval = modified.IsValid();
            if (retval != null)
            {
                return retval;
            }

            int itemindex = mConnectionForces.IndexOf(original);
            if (itemindex < 0)
            {
                return "Column reactions does not exist in this service case.";
            }

            mConnectionForces[itemindex].PrivateProjectAssignment(modified);
            return retval;
        }

        public string RemoveConnectionLoad(ConnectionLoad load)
        {
            Debugging.AssertCondition(load != null, "load does not exist");
            if (!mConnectionForces.Contains(load))
            {
                return "Column reaction does not exist in this service case.";
            }

            mConnectionForces.Remove(load);
            UpdateCachedValues();
            return null;
        }

        /// <summary>
        /// Returns the message of the first failing load. The pattern check runs only when the
        /// loads pass and LoadPattern is non-zero. A stored -2 on a non-directional source fails,
        /// while on a directional source LoadPattern reads 0 and the case passes.
        /// </summary>
        public override string IsValid()
        {
            string isvalid = null;
            if (mConnectionForces == null)
            {
                isvalid = "the list of connection forces is missing";
            }
            else
            {
                foreach (ConnectionLoad ca in mConnectionForces)
                {
                    isvalid = ca.IsValid();
                    if (isvalid != null)
                    {
                        break;
                    }
                }
            }

            if (isvalid == null && IsLoadPattern)
            {
                if (mLoadPattern < 0)
                {
                    isvalid = "Live load pattern is invalid, please enter a number greater than or equal to zero.";
                }
            }

            return isvalid;
        }

        /// <summary>
        /// Copies source, flags and pattern but not mIsUserDefined. Loads are updated pairwise by
        /// index rather than replaced, so both cases must hold the same number of loads. An
        /// argument that is not a service case copies nothing.
        /// </summary>
        public override void PrivateProjectAssignment(IBaseData d)
        {
            ConnectionServiceCase sc = d as ConnectionServiceCase;
            Debugging.AssertObject(sc, "data is not a service case");
            if (sc != null)
            {
                base.PrivateProjectAssignment(d);
                mLoadSource = sc.LoadSource;
                mIncludeInAnalysis = sc.mIncludeInAnalysis;
                mIncludeInBuildingCodes = sc.mIncludeInBuildingCodes;
                mLoadPattern = sc.mLoadPattern;
                Debugging.AssertCondition(mConnectionForces.Count == sc.mConnectionForces.Count,
                    "connection forces count is not valid");
                for (int i = 0; i < mConnectionForces.Count; ++i)
                {
                    mConnectionForces[i].PrivateProjectAssignment(sc.mConnectionForces[i]);
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
