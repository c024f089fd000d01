/*
 * Immutable record of one factored load result: the combination key and equation text, a seismic
 * flag, and the load set with six force and moment components copied from a ConnectionLoad.
 */
namespace IXRARIX.VAConnect
{
    public class UltimateLoad
    {
        /// <summary>
        /// Values are copied at construction, so later changes to reaction do not affect this
        /// object. reaction must not be null.
        /// </summary>
        public UltimateLoad(int key, string effectiveEquation, bool containsSeismic,
            ConnectionLoad reaction)
        {
            Key = key;
            LoadCombination = effectiveEquation;
            LoadSet = reaction.LoadSet;
            ContainsSeismic = containsSeismic;
            Fxu = reaction.Fx;
            Fyu = reaction.Fy;
            Fzu = reaction.Fz;
            Mxu = reaction.Mx;
            Myu = reaction.My;
            Mzu = reaction.Mz;
        }

        public int Key { get; }

        public string LoadCombination { get; }

        public string LoadSet { get; }

        public bool ContainsSeismic { get; }

        public double Fxu { get; }

        public double Fyu { get; }

        public double Fzu { get; }

        public double Mxu { get; }

        public double Myu { get; }

        public double Mzu { get; }
    }
}
