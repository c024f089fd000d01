/*
 * Represents one wood adjustment factor's setting as an immutable value: Calculate and Ignore are
 * shared instances without a value, and Override makes a new one that holds its value. Write and
 * the reading constructor round-trip a fixed-size record framed by VERSION at both ends, and
 * equality compares option and value together.
 */
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members.Wood
{
    /// <summary>
    /// The setting of one adjustment factor: calculate it, ignore it (1.0), or override it with a
    /// value. Only an override holds a value. Immutable, with value equality.
    /// </summary>
    public sealed class CFactorInfo
    {
        /// <summary>
        /// Written at both ends of each record; the reading constructor checks the leading copy and
        /// passes what it read on to the trailing check.
        /// </summary>
        private const int VERSION = 20200220;

        private static readonly CFactorInfo sCalculate = new CFactorInfo(CFactorOption.Calculate, null);
        private static readonly CFactorInfo sIgnore = new CFactorInfo(CFactorOption.Ignore, null);

        private readonly CFactorOption mUseOption;
        private readonly double? mValue;

        private CFactorInfo(CFactorOption option, double? value)
        {
            mUseOption = option;
            mValue = value;
        }

        public static CFactorInfo Calculate => sCalculate;
        public static CFactorInfo Ignore => sIgnore;
        public static CFactorInfo Override(double value) => new CFactorInfo(CFactorOption.Override, value);

        public CFactorOption UseOption => mUseOption;

        /// <summary>
        /// The overriding value; null unless the factor is overridden.
        /// </summary>
        public double? Value => mValue;

        /// <summary>
        /// Null when valid. An overriding factor must be greater than zero.
        /// </summary>
        public string IsValid(string name) =>
                mUseOption == CFactorOption.Override && !(mValue > 0)
                        ? $"The override of {name} must be greater than zero."
                        : null;

        #region Serialization

        public void Write(BinaryWriter stream)
        {
            stream.Write(VERSION);
            // The option is stored as its enum number, so reordering CFactorOption would change
            // what saved records mean.
            stream.Write((short)mUseOption);
            stream.Write(mValue.HasValue);
            // A double is written even when there is no value, so every record has the same size;
            // the flag before it tells the reader whether to keep it.
            stream.Write(mValue ?? 0.0);
            stream.Write(VERSION);
        }

        public CFactorInfo(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, nameof(CFactorInfo), VERSION);
            mUseOption = (CFactorOption)stream.ReadInt16();
            bool hasValue = stream.ReadBoolean();
            double value = stream.ReadDouble();
            // The double is always read to stay in step with Write, then kept only when the flag
            // says a value was written.
            mValue = hasValue ? value : null;
            ReadFile.DoubleCheckVersion(stream, version);
        }

        #endregion

        #region Equality

        public override bool Equals(object obj) => Equals(obj as CFactorInfo);

        public bool Equals(CFactorInfo other) =>
                !ReferenceEquals(other, null) && mUseOption == other.mUseOption && mValue == other.mValue;

        public override int GetHashCode() => (int)mUseOption;

        public static bool operator ==(CFactorInfo a, CFactorInfo b) =>
                ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));

        public static bool operator !=(CFactorInfo a, CFactorInfo b) => !(a == b);

        #endregion
    }
}
