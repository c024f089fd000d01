/*
 * Computes block shear for a flange plate welded to a beam flange. It chooses which piece fails,
 * and along which lines, from the two widths, the end weld flag and the sign of the demand. Check
 * takes one of three branches, and each builds its limit state through CreateBlockShear, which
 * turns the shear line count, overlap length, tension length and thickness into areas. A plate
 * wider than the beam flange is checked in plate material and a narrower one in beam flange
 * material. Any other case yields a limit state marked as not applying.
 */
using IXRARIX.Core.Utility;
using System;

namespace IXRARIX.VAConnect
{
    public class FlangePlateBS
    {
        public static BlockShearLS Check( string element, double demand, Plate flangePlate, Plate beamFlange, double flangePlateOverlap, bool endWeld, string loadset, string loadcombo, int loadkey )
        {
            // These asserts accept zero, so a zero width or thickness gets through and yields zero
            // areas below.
            Debugging.AssertCondition( flangePlate.Fy >= 0, "Flange plate Fy must be positive" );
            Debugging.AssertCondition( flangePlate.Fu >= 0, "Flange plate Fu must be positive" );
            Debugging.AssertCondition( flangePlate.Width >= 0, "Flange plate width must be positive" );
            Debugging.AssertCondition( flangePlate.Thickness >= 0, "Flange plate thickness must be positive" );
            Debugging.AssertCondition( beamFlange.Fy >= 0, "Beam flange Fy must be positive" );
            Debugging.AssertCondition( beamFlange.Fu >= 0, "Beam flange Fu must be positive" );
            Debugging.AssertCondition( beamFlange.Width >= 0, "Beam flange width must be positive" );
            Debugging.AssertCondition( beamFlange.Thickness >= 0, "Beam flange thickness must be positive" );
            Debugging.AssertCondition( flangePlateOverlap >= 0, "Flange plate/beam flange overlap must be positive" );

            // Wider plate branch, checked in plate material. With plate width 10 and flange width
            // 6, anvWidth is 6 when end welded and min(6, 10 - 6) = 4 otherwise, and anWidth is
            // (10 + 6) / 2 = 8.
            if (flangePlate.Width > beamFlange.Width && demand >= 0)
            {
                // what plate width do we use for Anv?
                double anvWidth = endWeld ? beamFlange.Width : Math.Min( beamFlange.Width, flangePlate.Width - beamFlange.Width );

                // two shear lines, one tension line
                BlockShearLS anvOption = CreateBlockShear( element ?? "", flangePlate.Fy, flangePlate.Fu, 2, anvWidth, flangePlate.Thickness, demand, loadset, loadcombo, loadkey, flangePlateOverlap );

                // one shear line, one tension line
                double anWidth = (flangePlate.Width + beamFlange.Width) / 2.0;
                BlockShearLS anOption = CreateBlockShear( element ?? "", flangePlate.Fy, flangePlate.Fu, 1, anWidth, flangePlate.Thickness, demand, loadset, loadcombo, loadkey, flangePlateOverlap );

                // Pick the lesser of the two options
                return anvOption.Capacity < anOption.Capacity ? anvOption : anOption;
            }
            else if (!endWeld && demand >= 0 && !DoubleUtility.Equals( flangePlate.Width, beamFlange.Width ))
            {
                // Reached only when the plate is narrower than the beam flange, because a wider
                // plate with non-negative demand took the first branch; a flange of 8 and a plate
                // of 6 give a tension width of 2.
                double anvWidth = beamFlange.Width - flangePlate.Width;

                // two planes of shear, one plane of tension
                BlockShearLS anvOption = CreateBlockShear( element ?? "", beamFlange.Fy, beamFlange.Fu, 2, anvWidth, beamFlange.Thickness, demand, loadset, loadcombo, loadkey, flangePlateOverlap );

                return anvOption;
            }

            // Negative demand, equal widths, or an end welded plate that is not wider all land
            // here; the limit state is built, cleared of demand and marked as not applying.
            BlockShearLS defaultBlockShear = CreateBlockShear( element ?? "", beamFlange.Fy, beamFlange.Fu, 2, 1e10, beamFlange.Thickness, demand, loadset, loadcombo, loadkey, flangePlateOverlap );
            defaultBlockShear.HasNoDemand();
            defaultBlockShear.Applies = false;

            return defaultBlockShear;
        }


        private static BlockShearLS CreateBlockShear( string element2, double fy, double fu, double numberOfShearLines, double tensionLength, double thickness, double demand, string loadset,
            string loadcombo, int loadkey, double flangePlateOverlap )
        {
            // Gross and net shear areas are equal, lines times overlap times thickness, so 2
            // lines, overlap 12 and thickness 0.5 give 12 for each, while a tension length of 4
            // gives a tension area of 2.
            return new BlockShearLS( element2, demand, fy, fu,
                thickness, numberOfShearLines * flangePlateOverlap * thickness, numberOfShearLines * flangePlateOverlap * thickness, tensionLength * thickness, // convert to thickness areas
                true, // yield then fracture
                loadset, loadcombo, loadkey );

        }
    }
}
