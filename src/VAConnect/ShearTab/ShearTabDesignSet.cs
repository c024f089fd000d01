/*
 * Pairs one ShearTabDetailingLS detailing check with a sequence of ShearTabDesign results, handing
 * both unchanged to the generic Set base.
 */
using IXRARIX.Core.Geometry;
using System.Collections.Generic;


namespace IXRARIX.VAConnect.ShearTab
{
    public class ShearTabDesignSet : Set<ShearTabDetailingLS, ShearTabDesign, ShearTabDesign.LS>
    {
        public ShearTabDesignSet(ShearTabDetailingLS detailing, IEnumerable<ShearTabDesign> results) : base(detailing, results)
        { }
    }
}
