/*
 * Shear rupture limit state for one bolt. The nominal capacity comes from
 * Spec.SingleBoltShearCapacity for the bolt and its number of shear planes, and it is recomputed
 * whenever the bolt is replaced through the Bolt setter. The remaining properties expose the
 * values named in the Summary attribute, with units and formats taken from their attributes.
 */
using System;
using System.ComponentModel;
using Microsoft.Reporting.WinForms;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VAConnect
{
    [DisplayName("Single Bolt Shear")]
    [Summary(new[] { "LoadKey", "Area", "Planes", "Fnv", "Capacity", "Fu", "UnityValue" })]
    public class SingleBoltShearLS : BaseLS
    {
        protected override string mLocalReportPath
        {
            get { return "IXRARIX.VAConnect.Design.Steel.LimitStates.SingleBoltShearLS.rdlc"; }
        }

        private DesignBolt mBolt;
        private readonly int mPlanes;

        public SingleBoltShearLS( DesignBolt _bolt, string loadset, string loadcombo, int loadkey )
            : base( loadset, loadcombo, loadkey )
        {
            mBolt = _bolt;
            // This constructor assumes a single shear plane.
            mPlanes = 1;
            SetCapacity();
        }

        public SingleBoltShearLS( DesignBolt _bolt, int _planes, string loadset, string loadcombo, int loadkey ) : base( loadset, loadcombo, loadkey )
        {
            mBolt = _bolt;
            // The plane count is fixed for the object's life, so replacing the bolt later keeps
            // it.
            mPlanes = _planes;
            SetCapacity();
        }

        public DesignBolt Bolt
        {
            set
            {
                mBolt = value;
                SetCapacity();
            }
            get { return mBolt; }
        }

        private void SetCapacity()
        {
            var result = Spec.SingleBoltShearCapacity( mBolt, mPlanes );

            // Only the nominal value is stored; Capacity applies Phi each time it is read.
            NominalCapacity = result.Capacity;

            CodeText = "Shear rupture";
        }

        [Units( ETUnit.STRESS_UNIT )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        public double Fnv
        {
            get { return Spec.Fnv( mBolt ); }
        }

        public string Planes
        {
            get { return mPlanes.ToString(); }
        }

        [Units( ETUnit.AREA_SMALL_UNIT )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        public double Area
        {
            get { return mBolt.Area; }
        }

        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        [Units( ETUnit.FORCE_UNIT )]
        public double Capacity
        {
            // Factored capacity is Phi times the nominal capacity, so a nominal of 24 with Phi
            // 0.75 reports 18.
            get { return Phi * NominalCapacity; }
        }

        [Units( ETUnit.FORCE_UNIT )]
        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        public double Fn
        {
            get { return NominalCapacity; }
        }

        [Format( ETUnitFormat.NICE_UNIT, -1 )]
        [Units( ETUnit.FORCE_UNIT )]
        public double Fu
        {
            // Returns Demand and appears in the Summary columns under the name Fu.
            get { return Demand; }
        }
    }
}
