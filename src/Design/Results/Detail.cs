using IXRARIX.Core.Units;

namespace IXRARIX.Design.Results
{
    /// <summary>
    /// One line of a calculation's working, shown in reports as its Display text.
    /// </summary>
    public abstract class Detail
    {
        public abstract string Display { get; }
    }

    /// <summary>
    /// A named value with its unit, shown as "name = value unit". Two physical details are equal
    /// when name, unit and value are, whatever their subclass.
    /// </summary>
    public class PhysicalDetail : Detail
    {
        private readonly string mName;
        private readonly ETUnit mUnitType;
        private readonly double mValue;

        public PhysicalDetail(string name, ETUnit unit, double value)
        {
            mName = name;
            mUnitType = unit;
            mValue = value;
        }

        public string Name => mName;
        public ETUnit UnitType => mUnitType;
        public double Value => mValue;

        public override string Display => $"{Name} = {Unit.show(UnitType, Value, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT)}".Trim();

        public override bool Equals(object obj) =>
                obj is PhysicalDetail other && other.Name == Name && other.UnitType == UnitType && other.Value.Equals(Value);

        public override int GetHashCode() => (Name?.GetHashCode() ?? 0) ^ Value.GetHashCode();
    }

    /// <summary>
    /// A line of plain text.
    /// </summary>
    public class TextDetail : Detail
    {
        private readonly string mText;

        public TextDetail(string text) => mText = text;

        public override string Display => mText;

        public override bool Equals(object obj) => obj is TextDetail other && other.Display == Display;

        public override int GetHashCode() => mText?.GetHashCode() ?? 0;
    }
}
