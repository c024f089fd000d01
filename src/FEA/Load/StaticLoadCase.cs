/*
 * Holds a static load case as the model it belongs to plus a list of plate pressure loads kept in
 * the order added. Each PlateLoad fixes its plate and three corner pressures at construction. The
 * solver reads them back through PlateLoads and Pressures.
 */
using System.Collections.Generic;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Load
{
    /// <summary>
    /// A pressure on a plate along its local z (its normal), given at the three corners.
    /// </summary>
    public class PlateLoad
    {
        public PlateLoad(string name, Plate plate, PlateLoadType type, double p0, double p1, double p2)
        {
            Name = name;
            Plate = plate;
            Type = type;
            // Pressures follow the plate's corner order, so Pressures[c] is the value at
            // plate.Node(c).
            Pressures = new[] { p0, p1, p2 };
        }

        public string Name { get; }
        public Plate Plate { get; }
        public PlateLoadType Type { get; }
        public IReadOnlyList<double> Pressures { get; }
    }

    public class StaticLoadCase
    {
        private readonly List<PlateLoad> mPlateLoads = new List<PlateLoad>();

        public StaticLoadCase(string name, AnalysisModel model)
        {
            Name = name;
            Model = model;
        }

        public string Name { get; }
        public AnalysisModel Model { get; }
        public IReadOnlyList<PlateLoad> PlateLoads => mPlateLoads;

        /// <summary>
        /// No check is made for duplicates or for a plate from another model. Every added load is
        /// summed into the case.
        /// </summary>
        public void AddPlateLoad(PlateLoad load) => mPlateLoads.Add(load);
    }
}
