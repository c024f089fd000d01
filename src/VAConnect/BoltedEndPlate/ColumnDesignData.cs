using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using System.ComponentModel;
using System.IO;

namespace IXRARIX.VAConnect.BoltedEndPlate
{
    /// <summary>
    /// Represents data regarding the column design.
    /// </summary>
    public class ColumnDesignData
    {
        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        /// <param name="distToTopOfBeam">The distance from the top of the column to the top of the beam in units of {length}.</param>
        /// <param name="hasContinuityPlates">Whether or not the column has vertical continuity plates.</param>
        public ColumnDesignData(double? distToTopOfBeam, bool hasContinuityPlates)
        {
            mDistToTopOfBeam = distToTopOfBeam;
            mHasContinuityPlates = hasContinuityPlates;
        }
        private readonly double? mDistToTopOfBeam;
        private readonly bool mHasContinuityPlates;

        /// <summary>
        /// Converts this instance to a <see cref="ColumnDesignDataBuilder"/>.
        /// </summary>
        /// <param name="endPlateExtension">The end plate extension in units of {length}.</param>
        public ColumnDesignDataBuilder ToBuilder(double endPlateExtension)
        {
            return new ColumnDesignDataBuilder(this, endPlateExtension);
        }

        /// <summary>
        /// Gets the distance from the top of the column to the top of the beam in units of {length}.
        /// </summary>
        public double? DistToTopOfBeam => mDistToTopOfBeam;

        /// <summary>
        /// Gets whether or not the column has vertical continuity plates.
        /// </summary>
        public bool HasContinuityPlates => mHasContinuityPlates;

        /// <summary>
        /// Gets whether or not there is a beam at the top of the column.
        /// </summary>
        public bool BeamAtTop => !(DistToTopOfBeam == null);

        /// <summary>
        /// Checks this instance for errors.
        /// </summary>
        public string IsValid(double endPlateExtension)
        {
            // When there is no beam at the top, the lifted comparison with null is false, so the
            // check passes.
            return DistToTopOfBeam < endPlateExtension
                ? "Distance to top of beam must be greater than the end plate extension."
                : null;
        }
    }


    /// <summary>
    /// Represents data regarding the column in the analysis model for the "Unstiffened Extended Single Plate" and "Extended Single Plate" connection types.
    /// </summary>
    public class ColumnDesignDataBuilder : UIObject, IReadWrite
    {
        double? mDistToTopOfBeam;
        readonly double mEndPlateExtension;
        private bool mHasContinuityPlates;

        /// <summary>
        /// Constructs a default instance of this class.
        /// </summary>
        public ColumnDesignDataBuilder()
        {
            mDistToTopOfBeam = null;          // l835 p123
            // The fixed extension of 6 is only used to seed the distance when BeamAtTop is
            // switched on. It is never read from or written to the stream.
            mEndPlateExtension = 6;           // l834 p123
            HasContinuityPlates = false;      // l834 p123
        }

        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        /// <param name="data">The original data.</param>
        /// <param name="endPlateExtension">The end plate extension in units of {length}.</param>
        public ColumnDesignDataBuilder(ColumnDesignData data, double endPlateExtension)
        {
            mDistToTopOfBeam = data.DistToTopOfBeam;
            mEndPlateExtension = endPlateExtension;
            HasContinuityPlates = data.HasContinuityPlates;
        }

        /// <summary>
        /// Whether or not there is a beam at the top of the column.
        /// </summary>
        [Description("Is the beam located at the top of the column.")]
        [DisplayName("Beam at top?")]
        [BooleanText("Yes", "No")]
        public bool BeamAtTop
        {
            get => mDistToTopOfBeam.HasValue;
            set
            {
                if (BeamAtTop != value)
                    mDistToTopOfBeam = value ? (double?)mEndPlateExtension : null;
            }
        }

        /// <summary>
        /// The distance from the top of the column to the top of the beam.
        /// </summary>
        [Description("The distance from the top of the column to the top of the beam flange.")]
        [Format(ETUnitFormat.NICE_UNIT)]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("  Distance to top of beam")]
        public double DistToTopOfBeam               // l829, p123
        {
            // When there is no beam at top, this reports the extension as a placeholder.
            // ToImmutable drops it because BeamAtTop is false.
            get => mDistToTopOfBeam ?? mEndPlateExtension;
            set
            {
                // A set always stores a value, so assigning a distance also turns BeamAtTop on as
                // a side effect.
                if (!DoubleUtility.Equals(mDistToTopOfBeam, value))
                    mDistToTopOfBeam = value;
            }
        }

        /// <summary>
        /// Whether or not the column has vertical continuity plates.
        /// </summary>
        [DisplayName("Has Stiffeners?")]
        [BooleanText("Yes", "No")]
        [Description("Does the column have stiffeners? Note, if stiffeners are present, they must be designed by other means.")]
        public bool HasContinuityPlates
        {
            get => mHasContinuityPlates;
            set => mHasContinuityPlates = value;
        }

        /// <summary>
        /// Converts this instance to a <see cref="ColumnDesignData"/> instance.
        /// </summary>
        public ColumnDesignData ToImmutable()
        {
            return new ColumnDesignData(BeamAtTop ? (double?)DistToTopOfBeam : null, HasContinuityPlates);
        }

        /// <summary>
        /// Gets the display name of the category.
        /// </summary>
        public override string Category(string propertyName)
        {
            return "Column";
        }

        /// <summary>
        /// Gets a static bool determining whether this property is visible.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            return propertyName == nameof(DistToTopOfBeam)
                ? BeamAtTop
                : base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Saves this instance to the given <see cref="T:System.IO.BinaryWriter" />.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(20200316);
            mDistToTopOfBeam.WriteNull(stream);
            stream.Write(HasContinuityPlates);
            stream.Write(20200316);
        }

        /// <summary>
        /// Reads this instance from the given <see cref="T:System.IO.BinaryReader" />.
        /// </summary>
        public void Read(BinaryReader stream)
        {
            var version = stream.CheckVersion(nameof(ColumnDesignDataBuilder), 20200316);
            // The end plate extension is not part of the stream, so after Read it keeps whatever
            // the constructor gave it.
            mDistToTopOfBeam = stream.ReadNullDouble();
            HasContinuityPlates = stream.ReadBoolean();
            stream.DoubleCheckVersion(version);
        }
    }
}
