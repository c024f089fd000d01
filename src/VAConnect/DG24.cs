/*
 * Computes two nominal strengths for a plate bearing on a hollow section wall, local yielding and
 * local crippling, from section and plate dimensions and yield stress. Each method derives r and N
 * the same way and returns a SpecCapacity that carries the strength, a reference label and every
 * input and derived value as a detail for reporting.
 */
namespace IXRARIX.VAConnect;

using System;
using IXRARIX.Core.Units;
using IXRARIX.Design.Results;
using static System.Math;

public static class DG24
{
    /// <summary>
    /// Fixed modulus used only by the crippling equation and reported there as "E", so Fy must be
    /// in the same stress unit.
    /// </summary>
    public const Double ESteel = 29_000;

    /// AISC 360–10 Eqn K1-11
    /// AISC 360–05 Eqn K1-6
    public static SpecCapacity HSSWallLocalYielding(double d, double T, double tw, double tf, double bf, double tp, double t, double B, double Fy)
    {
        // Half of d − T − 2·tf; for example d=10, T=7, tf=0.5 gives r=1.
        var r = 1 / 2.0 * (d - T - 2 * tf);
        // Bearing length is capped at bf; with r=1, tw=0.3, tf=0.5 the sum is 2+0.3+2.5=4.8, which
        // stands if bf=6.
        var N = Min(2 * r + tw + 5 * tf, bf);
        // The smaller of the spread-length term and the full-width term governs; with Fy=50,
        // t=0.25, tp=0.5, N=4.8, B=8 this gives min(91.25, 100)=91.25.
        var Pn1 = Min(Fy * t * (5 * tp + N), B * Fy * t);

        return new SpecCapacity(Pn1, ETUnit.FORCE_UNIT, "DG 24 Example 4.1 & AISC 360-05 Eqn K1-11")
            .WithDetail("r", ETUnit.LENGTH_SMALL_UNIT, r)
            .WithDetail("d", ETUnit.LENGTH_SMALL_UNIT, d)
            .WithDetail("T", ETUnit.LENGTH_SMALL_UNIT, T)
            .WithDetail("tw", ETUnit.LENGTH_SMALL_UNIT, tw)
            .WithDetail("tf", ETUnit.LENGTH_SMALL_UNIT, tf)
            .WithDetail("N", ETUnit.LENGTH_SMALL_UNIT, N)
            .WithDetail("tp", ETUnit.LENGTH_SMALL_UNIT, tp)
            .WithDetail("t", ETUnit.LENGTH_SMALL_UNIT, t)
            .WithDetail("B", ETUnit.LENGTH_SMALL_UNIT, B)
            .WithDetail("Fy", ETUnit.STRESS_UNIT, Fy);
    }

    /// AISC 360–10 Eqn K1-15
    public static SpecCapacity HSSWallLocalCrippling(double d, double T, double tw, double tf, double bf, double tp, double t, double B, double Fy)
    {
        var r = 1 / 2.0 * (d - T - 2 * tf);
        var N = Min(2 * r + tw + 5 * tf, bf);
        // Unlike yielding, no B cap applies, and strength grows with N/B and with t/tp to the 1.5
        // power; t must be nonzero or the square root divides by zero.
        var Pn1 = 0.80 * t * t * (1 + 6 * (N / B) * Pow(t / tp, 1.5)) * Sqrt(ESteel * Fy * tp / t);

        return new SpecCapacity(Pn1, ETUnit.FORCE_UNIT, "DG 24 Example 4.1 & AISC 360-10 Eqn K1-15")
            .WithDetail("r", ETUnit.LENGTH_SMALL_UNIT, r)
            .WithDetail("d", ETUnit.LENGTH_SMALL_UNIT, d)
            .WithDetail("T", ETUnit.LENGTH_SMALL_UNIT, T)
            .WithDetail("tw", ETUnit.LENGTH_SMALL_UNIT, tw)
            .WithDetail("tf", ETUnit.LENGTH_SMALL_UNIT, tf)
            .WithDetail("N", ETUnit.LENGTH_SMALL_UNIT, N)
            .WithDetail("tp", ETUnit.LENGTH_SMALL_UNIT, tp)
            .WithDetail("t", ETUnit.LENGTH_SMALL_UNIT, t)
            .WithDetail("B", ETUnit.LENGTH_SMALL_UNIT, B)
            .WithDetail("Fy", ETUnit.STRESS_UNIT, Fy)
            .WithDetail("E", ETUnit.STRESS_UNIT, ESteel);
    }
}
