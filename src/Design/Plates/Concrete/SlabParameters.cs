/*
 * Defines the option enums for concrete slab and wall design, the immutable records that describe
 * their reinforcement, a property-grid object that edits each bar layer, and a mutable builder for
 * the design parameters. The records change only through their With methods, each of which returns
 * a new copy with one member replaced. UISlabBars keeps a single SlabBars value and replaces it on
 * every row edit. It works out which layer a row belongs to by parsing the Location name out of
 * the property name, and uses that layer to drive the row's visibility, category, display name and
 * description. ConcreteSlabUtility supplies the option lists and the display text for these enums.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Env;
using IXRARIX.Design.Members.Concrete;

namespace IXRARIX.Design.Plates.Concrete
{
    #region Enums

    /// <summary>
    /// The minimum steel ratio a slab or wall is held to.
    /// </summary>
    public enum MinimumSteelOption
    {
        /// <summary>
        /// None applies no minimum steel ratio; UserSpecifiedRatio relies on the builder's
        /// XdirectionRhoMin and YdirectionRhoMin values.
        /// </summary>
        None,
        ShrinkageAndTemperature,
        Wall,
        UserSpecifiedRatio
    }

    /// <summary>
    /// How the minimum steel of a double-mat slab is counted: split between the two mats, or in
    /// each mat.
    /// </summary>
    public enum MinimumSteelPlacement
    {
        SplitBetweenMats,
        EachMat
    }

    /// <summary>
    /// The maximum bar spacing limits checked.
    /// </summary>
    public enum SpacingCheckOption
    {
        ONEWAYSLAB,
        TWOWAYSLAB,
        WALL,
        NONE
    }

    /// <summary>
    /// A layer of bars: of the single mat, or of the top or bottom mat; along local x or y.
    /// </summary>
    public enum Location
    {
        /// <summary>
        /// These member names must equal the prefixes of the UISlabBars row properties, because
        /// RowLocation parses a Location from text such as "BottomY" taken from "BottomYSpacing";
        /// renaming either side hides the row's layer.
        /// </summary>
        SingleX,
        SingleY,
        TopX,
        TopY,
        BottomX,
        BottomY
    }

    public static class ConcreteSlabUtility
    {
        /// <summary>
        /// Lists every MinimumSteelOption value in declaration order, so a new enum member must
        /// also be added here to be offered.
        /// </summary>
        public static IReadOnlyList<MinimumSteelOption> MinSteelOptionTypes { get; } =
            new[] { MinimumSteelOption.None, MinimumSteelOption.ShrinkageAndTemperature, MinimumSteelOption.Wall, MinimumSteelOption.UserSpecifiedRatio };

        public static IReadOnlyList<MinimumSteelPlacement> MinSteelPlacementTypes { get; } =
            new[] { MinimumSteelPlacement.SplitBetweenMats, MinimumSteelPlacement.EachMat };

        public static string Description(MinimumSteelOption option)
        {
            switch (option)
            {
                case MinimumSteelOption.None: return "None";
                case MinimumSteelOption.ShrinkageAndTemperature: return "Shrinkage and Temperature";
                case MinimumSteelOption.Wall: return "Wall";
                // The default branch covers UserSpecifiedRatio and also any value outside the
                // enum.
                default: return "User Specified Ratio";
            }
        }

        public static string Description(MinimumSteelPlacement placement) =>
            placement == MinimumSteelPlacement.SplitBetweenMats ? "Split Between Mats" : "In Each Mat";

        /// <summary>
        /// True for the three x-direction layers (SingleX, TopX, BottomX) and false for the three
        /// y-direction layers.
        /// </summary>
        public static bool IsX(Location location) =>
            location == Location.SingleX || location == Location.TopX || location == Location.BottomX;

        public static string MatName(Location location)
        {
            switch (location)
            {
                case Location.SingleX:
                case Location.SingleY: return "Single mat";
                case Location.TopX:
                case Location.TopY: return "Top mat";
                // BottomX, BottomY and any undefined value all fall to "Bottom mat"; this text is
                // also the category that UISlabBars groups rows under.
                default: return "Bottom mat";
            }
        }
    }

    #endregion

    #region Reinforcement

    /// <summary>
    /// Bars of one size at one spacing.
    /// </summary>
    public sealed record SlabBarSet(RebarSize Size, double Spacing);

    /// <summary>
    /// A mat: its x- and y-bars, and which of the two layers is outermost.
    /// </summary>
    public sealed record ReinforcementMat(SlabBarSet XBars, SlabBarSet YBars, bool IsXOnTop)
    {
        /// <summary>
        /// Each of these returns a copy with one member changed and leaves this mat unchanged;
        /// IsXOnTop decides which of the two layers is the outer one.
        /// </summary>
        public ReinforcementMat WithXOnTop() => this with { IsXOnTop = true };
        public ReinforcementMat WithYOnTop() => this with { IsXOnTop = false };
        public ReinforcementMat WithXBars(SlabBarSet bars) => this with { XBars = bars };
        public ReinforcementMat WithYBars(SlabBarSet bars) => this with { YBars = bars };
    }

    /// <summary>
    /// The bars of a slab or wall, compared by value.
    /// </summary>
    public interface ISlabReinforcement
    {
        double Fy { get; }
        ISlabReinforcement WithFy(double fy);
        double GetTopCover(double thickness);
        double GetBottomCover(double thickness);
    }

    /// <summary>
    /// A mat near each face, each with its own clear cover.
    /// </summary>
    public sealed record TwoMatReinforcement(double Fy, double TopCover, double BottomCover, ReinforcementMat Top, ReinforcementMat Bottom) : ISlabReinforcement
    {
        public ISlabReinforcement WithFy(double fy) => this with { Fy = fy };
        /// <summary>
        /// The covers are stored values, so the thickness argument is ignored for two mats.
        /// </summary>
        public double GetTopCover(double thickness) => TopCover;
        public double GetBottomCover(double thickness) => BottomCover;
        public TwoMatReinforcement WithTopCover(double cover) => this with { TopCover = cover };
        public TwoMatReinforcement WithBottomCover(double cover) => this with { BottomCover = cover };
        public TwoMatReinforcement WithTopMat(ReinforcementMat mat) => this with { Top = mat };
        public TwoMatReinforcement WithBottomMat(ReinforcementMat mat) => this with { Bottom = mat };
    }

    /// <summary>
    /// One mat placed by its bottom cover; the top cover is what the thickness leaves above its two
    /// layers.
    /// </summary>
    public sealed record SingleMatReinforcement(double Fy, double BottomCover, ReinforcementMat Mat) : ISlabReinforcement
    {
        public ISlabReinforcement WithFy(double fy) => this with { Fy = fy };
        public double GetBottomCover(double thickness) => BottomCover;
        /// <summary>
        /// For example, a thickness of 8, a BottomCover of 1.5 and two bar diameters of 0.5 give a
        /// top cover of 8 - 1.5 - 0.5 - 0.5 = 5.5; the result can be zero or negative if the layers
        /// do not fit in the thickness.
        /// </summary>
        public double GetTopCover(double thickness) =>
            thickness - BottomCover - Rebar.RebarDiameter(Mat.XBars.Size) - Rebar.RebarDiameter(Mat.YBars.Size);
        public SingleMatReinforcement WithBottomCover(double cover) => this with { BottomCover = cover };
        public SingleMatReinforcement WithMat(ReinforcementMat mat) => this with { Mat = mat };
    }

    /// <summary>
    /// The bar sets of every layer the panel shows; the layers of the other configuration are
    /// null.
    /// </summary>
    public sealed record SlabBars(SlabBarSet SingleX, SlabBarSet SingleY, SlabBarSet TopX, SlabBarSet TopY, SlabBarSet BottomX, SlabBarSet BottomY)
    {
        public SlabBarSet this[Location location]
        {
            get
            {
                switch (location)
                {
                    case Location.SingleX: return SingleX;
                    case Location.SingleY: return SingleY;
                    case Location.TopX: return TopX;
                    case Location.TopY: return TopY;
                    case Location.BottomX: return BottomX;
                    // Any value other than the five listed cases, including BottomY, returns
                    // BottomY.
                    default: return BottomY;
                }
            }
        }

        /// <summary>
        /// Returns a new SlabBars that differs only in the given layer; the same default-to-BottomY
        /// mapping as the indexer applies.
        /// </summary>
        public SlabBars With(Location location, SlabBarSet bars)
        {
            switch (location)
            {
                case Location.SingleX: return this with { SingleX = bars };
                case Location.SingleY: return this with { SingleY = bars };
                case Location.TopX: return this with { TopX = bars };
                case Location.TopY: return this with { TopY = bars };
                case Location.BottomX: return this with { BottomX = bars };
                default: return this with { BottomY = bars };
            }
        }
    }

    #endregion

    /// <summary>
    /// The size and spacing of each layer of bars, as the slab panel shows them: the single mat's
    /// layers, or the top and bottom mats' layers. Subclasses name the rows.
    /// </summary>
    public class UISlabBars : UIObject
    {
        /// <summary>
        /// useMetric chooses the bar size names in EnumConverter; null is treated like false, so
        /// imperial names are used.
        /// </summary>
        public UISlabBars(bool oneLayer, SlabBars bars, bool? useMetric)
        {
            UseOneLayer = oneLayer;
            Bars = bars;
            UseMetric = useMetric;
        }

        /// <summary>
        /// Hidden from the grid; the row properties below read and write through it rather than
        /// holding their own state.
        /// </summary>
        [Browsable(false)]
        public SlabBars Bars { get; set; }

        [Browsable(false)]
        public bool UseOneLayer { get; set; }

        [Browsable(false)]
        public bool? UseMetric { get; set; }

        #region Rows
        public RebarSize SingleXSize { get => Size(Location.SingleX); set => SetSize(Location.SingleX, value); }
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double SingleXSpacing { get => Spacing(Location.SingleX); set => SetSpacing(Location.SingleX, value); }
        public RebarSize SingleYSize { get => Size(Location.SingleY); set => SetSize(Location.SingleY, value); }
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double SingleYSpacing { get => Spacing(Location.SingleY); set => SetSpacing(Location.SingleY, value); }
        public RebarSize TopXSize { get => Size(Location.TopX); set => SetSize(Location.TopX, value); }
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double TopXSpacing { get => Spacing(Location.TopX); set => SetSpacing(Location.TopX, value); }
        public RebarSize TopYSize { get => Size(Location.TopY); set => SetSize(Location.TopY, value); }
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double TopYSpacing { get => Spacing(Location.TopY); set => SetSpacing(Location.TopY, value); }
        public RebarSize BottomXSize { get => Size(Location.BottomX); set => SetSize(Location.BottomX, value); }
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double BottomXSpacing { get => Spacing(Location.BottomX); set => SetSpacing(Location.BottomX, value); }
        public RebarSize BottomYSize { get => Size(Location.BottomY); set => SetSize(Location.BottomY, value); }
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double BottomYSpacing { get => Spacing(Location.BottomY); set => SetSpacing(Location.BottomY, value); }
        #endregion

        /// <summary>
        /// A layer that is null for the current configuration reads as the default RebarSize and a
        /// spacing of 0, so hidden rows still return a value.
        /// </summary>
        private RebarSize Size(Location location) => Bars[location]?.Size ?? default;
        private double Spacing(Location location) => Bars[location]?.Spacing ?? 0;
        /// <summary>
        /// Copies the layer's record with one field changed and swaps in a whole new SlabBars,
        /// because both records are immutable.
        /// </summary>
        private void SetSize(Location location, RebarSize size) => Bars = Bars.With(location, Bars[location] with { Size = size });
        private void SetSpacing(Location location, double spacing) => Bars = Bars.With(location, Bars[location] with { Spacing = spacing });

        /// <summary>
        /// The row's layer: "TopXSpacing" is of TopX.
        /// </summary>
        private static Location? RowLocation(string propertyName) =>
            Enum.TryParse(propertyName.Replace("Size", "").Replace("Spacing", ""), out Location location) ? location : (Location?)null;

        /// <summary>
        /// The base gives the same text for every layer; subclasses override these four to name
        /// rows per location.
        /// </summary>
        protected virtual string SizeName(Location location) => "Size";
        protected virtual string SizeDescription(Location location) => "The bar size.";
        protected virtual string SpacingName(Location location) => "Spacing";
        protected virtual string SpacingDescription(Location location) => "The bar spacing.";

        /// <summary>
        /// The single mat's rows show with one layer, the top and bottom mats' rows with two.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            // For example, with UseOneLayer false, "TopXSpacing" maps to TopX, which is not a
            // single-mat layer, so false == false makes the row visible while "SingleXSize" is
            // hidden.
            var location = RowLocation(propertyName);
            if (location.HasValue)
                return UseOneLayer == (location == Location.SingleX || location == Location.SingleY);
            // Properties whose names do not parse to a Location, such as Bars or UseOneLayer, fall
            // back to the base rules.
            return base.Visible(propertyName, categoryName);
        }

        public override string Category(string propertyName)
        {
            var location = RowLocation(propertyName);
            // Groups each row under its mat name, for example "TopYSize" under "Top mat".
            return location.HasValue ? ConcreteSlabUtility.MatName(location.Value) : base.Category(propertyName);
        }

        public override string DisplayName(string propertyName)
        {
            var location = RowLocation(propertyName);
            if (!location.HasValue)
                return base.DisplayName(propertyName);
            // Any row whose name does not end in "Size" is taken to be a spacing row.
            return propertyName.EndsWith("Size") ? SizeName(location.Value) : SpacingName(location.Value);
        }

        public override string Description(string propertyName)
        {
            var location = RowLocation(propertyName);
            if (!location.HasValue)
                return base.Description(propertyName);
            return propertyName.EndsWith("Size") ? SizeDescription(location.Value) : SpacingDescription(location.Value);
        }

        /// <summary>
        /// Every property whose name ends in "Size" gets a bar size map: the metric map only when
        /// UseMetric is true, and the imperial map when it is false or null.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName) =>
            propertyName.EndsWith("Size") ? (UseMetric == true ? Rebar.MetricSizeMap : Rebar.ImperialSizeMap) : base.EnumConverter(propertyName);
    }

    /// <summary>
    /// The design parameters of a concrete slab or wall, edited through the slab panel.
    /// </summary>
    public sealed class ConcreteSlabParameterBuilder
    {
        /// <summary>
        /// The only constructor copies from an existing builder, assigning each property from the
        /// other one in turn; a property added to the class must also be added here, or copies will
        /// lose it.
        /// </summary>
        public ConcreteSlabParameterBuilder(ConcreteSlabParameterBuilder other)
        {
            CodeType = other.CodeType;
            HighSeismic = other.HighSeismic;
            UseSeismicOverstrength = other.UseSeismicOverstrength;
            Enabled = other.Enabled;
            MinimumSteelOption = other.MinimumSteelOption;
            // Kept apart from MinimumSteelOption, so the flexural minimum can be checked whatever
            // minimum steel option is chosen.
            CheckFlexuralAsMin = other.CheckFlexuralAsMin;
            SpacingCheckOption = other.SpacingCheckOption;
            MinimumSteelPlacement = other.MinimumSteelPlacement;
            IsXVerticalDirection = other.IsXVerticalDirection;
            // Used when MinimumSteelOption is UserSpecifiedRatio, giving one ratio for each bar
            // direction.
            XdirectionRhoMin = other.XdirectionRhoMin;
            YdirectionRhoMin = other.YdirectionRhoMin;
            UseMetricBars = other.UseMetricBars;
            UseOneLayer = other.UseOneLayer;
            Reinforcement = other.Reinforcement;
            RebarXVector = other.RebarXVector;
            EnviroParameters = other.EnviroParameters;
        }

        public ConcreteCodes.Specification CodeType { get; set; }
        public bool HighSeismic { get; set; }
        public bool UseSeismicOverstrength { get; set; }
        /// <summary>
        /// False turns the slab's checks off.
        /// </summary>
        public bool Enabled { get; set; }
        public MinimumSteelOption MinimumSteelOption { get; set; }
        public bool CheckFlexuralAsMin { get; set; }
        public SpacingCheckOption SpacingCheckOption { get; set; }
        /// <summary>
        /// Chooses whether a double-mat slab meets its minimum steel with both mats together or
        /// with each mat separately.
        /// </summary>
        public MinimumSteelPlacement MinimumSteelPlacement { get; set; }
        public bool IsXVerticalDirection { get; set; }
        public double XdirectionRhoMin { get; set; }
        public double YdirectionRhoMin { get; set; }
        public bool UseMetricBars { get; set; }
        /// <summary>
        /// Decides which rows of UISlabBars are visible: the single-mat rows when true, the top and
        /// bottom mat rows when false.
        /// </summary>
        public bool UseOneLayer { get; set; }
        public ISlabReinforcement Reinforcement { get; set; }
        /// <summary>
        /// The direction of the x-bars, a unit vector.
        /// </summary>
        public ImmutableVector RebarXVector { get; set; }
        public EnviroParameters EnviroParameters { get; set; }

        /// <summary>
        /// Scales the given direction to unit length, so (3, 4, 0) becomes (0.6, 0.8, 0); a zero
        /// vector leaves RebarXVector unchanged rather than dividing by zero.
        /// </summary>
        public void SetCustomRebarXVector(double x, double y, double z)
        {
            double length = Math.Sqrt(x * x + y * y + z * z);
            if (length > 0)
                RebarXVector = new ImmutableVector(x / length, y / length, z / length);
        }
    }
}
