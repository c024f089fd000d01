using System;
using System.ComponentModel;
using System.Linq;


using IXRARIX.Core.Geometry;


using IXRARIX.Core.Units;

using IXRARIX.Core.Utility;
using DoubleUtility = IXRARIX.Core.Utility.DoubleUtility;

using IXRARIX.Core.Utility.Reflection;



namespace IXRARIX.VAConnect
{
    /// <summary>
    /// Stores information pertaining to an GroupBolt connection LS.
    /// </summary>
    [Summary(new string[]
         { "LoadKey", "Theta", "Eccentricity", "rn", "C", "Rux", "Ruy", "Ru", "PhiRn", "UnityValue" })]
    [DisplayName(@"Bolt Group Shear")]
    public class GroupBoltShearLS : BaseLS
    {
        private readonly BoltGroup mBolts;
        private readonly int mPlanes;
        private Threads mThreadType;
        /// <summary>
        /// The local report path.
        /// </summary>
        protected override string mLocalReportPath
        {
            get
            {
                return @"IXRARIX.VAConnect.Design.Steel.LimitStates.GroupBoltShearLS.rdlc";
            }
        }

        /// <summary>
        /// Constructs a new GroupBolt connection LS.
        /// </summary>
        /// <param name="_group">The bolt group.</param>
        /// <param name="_planes">The number of planes.</param>
        /// <param name="_demandFvy">The vertical demand Fv.</param>
        /// <param name="_demandFvx">The horizontal demand Fv.</param>
        /// <param name="_eccentricity">The eccentricity.</param>
        /// <param name="element"> Descriptor string for supporting element tied to limit state.</param>
        /// <param name="loadset">The loadset.</param>
        /// <param name="loadcombo">The load combination.</param>
        /// <param name="loadkey">The load key.</param>
        public GroupBoltShearLS(BoltGroup _group, int _planes,
                                double _demandFvy, double _demandFvx,
                                double _eccentricity,
                                string element,
                                string loadset, string loadcombo, int loadkey)
            : base(loadset, loadcombo, loadkey)
        {
            // The constructor runs the capacity calculation at once, so the group must hold bolts
            // and have at least one shear plane before SetCapacity reads them.
            Debugging.AssertCondition(_group.Bolts.Any(), "No bolts in GroupBoltShear");
            mBolts = _group;
            Debugging.AssertCondition(_planes > 0, "must have planes");
            mPlanes = _planes;
            mDemandY = _demandFvy;
            MDemandVx = _demandFvx;
            // Eccentricity is a distance; the eccentric solve and the zero test below take it as
            // non-negative.
            Debugging.AssertCondition(_eccentricity >= 0, @"Negative eccentricity in GroupBoltShear");
            mEccentricity = _eccentricity;
            Message = " ";
            Element = element;
            SetCapacity();
        }

        // Fills capacity, C, message and angle from the stored demands; it reads mDemandY,
        // MDemandVx and mEccentricity, so these must be set before it is called.
        private void SetCapacity()
        {
            DesignBolt b = mBolts.Typical;
            Debugging.AssertCondition(b != null, @"could not get IDesignBolt in GroupBoltShearLS");
            MFNv = Spec.Fnv(b);
            // Single bolt nominal strength: shear stress times bolt area times the number of shear
            // planes, e.g. 54 ksi on 0.442 in² over 2 planes gives about 47.7 kips.
            Rn = MFNv * b.Area * mPlanes;
            mThreadType = b.ThreadType;
            // The resultant of both components, e.g. Rux 3 and Ruy 4 give Ru 5; it is what the
            // group capacity is checked against.
            Demand = Math.Sqrt(MDemandVx * MDemandVx + mDemandY * mDemandY);

            // With no eccentricity or no vertical load the group takes the load concentrically, so
            // every bolt counts fully and C is just the bolt count.
            if (DoubleUtility.IsZero(Eccentricity) ||
                DoubleUtility.IsZero(mDemandY)
               )
            {
                C = mBolts.CountTotal;
                NominalCapacity = C * Rn;
                Message = "(Same as the Total Bolt Count)";
            }
            else
            {
                // Eccentric vertical load rotates the group, so C comes from the instantaneous
                // center solve rather than the bolt count.
                var group = new EccentricBoltGroup(mBolts, Eccentricity, MDemandVx,
                                                   mDemandY,
                                                   MFNv * mPlanes);
                Return<EccentricBase.ICRResult> result = group.Solve();
                if (result.Error == null)
                {
                    NominalCapacity = result.Item.Capacity;
                    C = result.Item.C;
                    Message = "(From the Instantaneous Center of Rotation Method)";
                }
                else
                {
                    // On a failed solve a tiny nonzero capacity is kept instead of zero, so the
                    // check still produces a strength and reports as failing, with the solver
                    // error carried in Message.
                    NominalCapacity = C = .0001;
                    Message = "(" + result.Error + ")";
                }
            }

            // Angle of the resultant measured from vertical; absolute values keep it between 0 and
            // π/2 whatever the load signs.
            Theta = Math.Atan2(Math.Abs(MDemandVx), Math.Abs(mDemandY));
            // Resistance factor applied to the nominal capacity to give the reported strength.
            Phi = 0.75d;
            CodeText = "Group Bolt Shear";
        }

        /// <summary>
        /// The horizontal demand.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        public Double Rux { get { return MDemandVx; } }

        /// <summary>
        /// The vertical demand.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        public Double Ruy { get { return mDemandY; } }

        /// <summary>
        /// The group bolt vector demand.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        public Double Ru { get { return Demand; } }

        /// <summary>
        /// The load angle measured in radians.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.ANGLE_UNIT)]
        [DisplayName("θ")]
        public double Theta
        {
            get
            {
                return mTheta;
            }
            private set
            {
                mTheta = value;
            }
        } private double mTheta;
        /// <summary>
        /// The spacing in the Y direction.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public Double SpacingY { get { return mBolts.SpacingY; } }

        /// <summary>
        /// The spacing in the X direction.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public Double SpacingX { get { return mBolts.SpacingX; } }

        /// <summary>
        /// The number of bolts in the X direction.
        /// </summary>
        public Int32 CountX { get { return mBolts.CountX; } }

        /// <summary>
        /// The number of bolts in the Y direction.
        /// </summary>
        public Int32 CountY { get { return mBolts.CountY; } }

        /// <summary>
        /// The total bolt count.
        /// </summary>
        public Int32 CountTotal { get { return mBolts.CountTotal; } }

        /// <summary>
        /// What to print for the thread type.
        /// </summary>
        public String ThreadTypeName 
        { 
            get 
            { 
                // Report code: threads excluded from the shear planes print as X, every other
                // thread type as N.
                if (mThreadType == Threads.X)
                {
                    return "X";
                }

                return "N";
            }
        }

        /// <summary>
        /// The bolt eccentricity.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName(@"e")]
        public Double Eccentricity
        {
            get
            {
                return mEccentricity;
            }
        }

        /// <summary>
        /// The instantaneous center of rotation C factor.
        /// </summary>
        [Format(ETUnitFormat.FIXED_UNIT, 3)]
        [Units(ETUnit.UNITLESS_UNIT)]
        public Double C
        {
            get
            {
                return mC;
            }
            private set
            {
                mC = value;
            }
        } private double mC;

        /// <summary>
        /// Message to describe where the results come from.
        /// </summary>
        public String Message
        {
            get
            {
                return mMessage;
            }
            private set
            {
                mMessage = value;
            }
        } private String mMessage;

        /// <summary>
        /// The bolt size.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        public Double BoltSize { get { return mBolts.Typical.Diameter; } }

        /// <summary>
        /// The allowable shear stress.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.STRESS_UNIT)]
        public Double Fnv
        {
            get
            {
                return MFNv;
            }
            private set
            {
                MFNv = value;
            }
        } private double MFNv;

        /// <summary>
        /// The bolt capacity.
        /// </summary>
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.FORCE_UNIT)]
        public Double rn
        {
            get
            {
                return Rn;
            }
            private set
            {
                Rn = value;
            }
        } private double Rn;


        /// <summary>
        /// The final strength (phi Rn)
        /// </summary>
        [Units(ETUnit.FORCE_UNIT)]
        [Format(ETUnitFormat.NICE_UNIT)]
        [DisplayName(@"ϕRn")]
        public Double PhiRn
        {
            get
            {
                return Strength;
            }
        }

        /// <summary>
        /// The horizontal demand.
        /// </summary>
        public Double MDemandVx { get; }

        /// <summary>
        /// The vertical demand.
        /// </summary>
        private readonly double mDemandY;

        /// <summary>
        /// The bolt eccentricity.
        /// </summary>
        private readonly double mEccentricity;


        /// <summary>
        /// Describes connection Element limit state relates to.
        /// </summary>
        public string Element { get; }

        /// <summary>
        /// Title.
        /// </summary>
        public override string Title
        {
            get
            {
                return BuildTitle(Element);
            }
        }


        /// <summary>
        /// Builds the title from an element name.
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static string BuildTitle(string element)
        {
            return @"Bolt Group Shear - " + element;
        }
    }
}
