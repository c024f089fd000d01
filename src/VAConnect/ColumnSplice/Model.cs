/*
 * Immutable snapshot of a column splice made of an upper column, a lower column and a flange
 * plate. Changes are made either through the With methods, which return a new Model that reuses
 * the untouched parts, or by a round trip through ModelBuilder, as UnselectAll does.
 */
using System;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;
using static IXRARIX.Core.Utility.ExceptionUtilities;
using static System.Math;

namespace IXRARIX.VAConnect.ColumnSplice
{
    public class Model : IModel
    {
        private readonly Beam mUpperColumn;
        private readonly Beam mLowerColumn;
        private readonly FlangePlate mFlangePlate;

        public Model(Beam upperColumn, Beam lowerColumn, FlangePlate flangePlate)
        {
            Debugging.AssertObject(upperColumn, "upperColumn sent to Model");
            Debugging.AssertObject(lowerColumn, "lowerColumn sent to Model");
            Debugging.AssertObject(flangePlate, "flangePlate sent to Model");

            mUpperColumn = upperColumn;
            mLowerColumn = lowerColumn;
            mFlangePlate = flangePlate;
        }

        public static Model Preferred()
        {
            return new ModelBuilder().ToImmutable();
        }

        public ModelBuilder ToBuilder()
        {
            return new ModelBuilder(this);
        }

        #region Properties
        public Beam UpperColumn => mUpperColumn;
        public Beam LowerColumn => mLowerColumn;
        public FlangePlate FlangePlate => mFlangePlate;

        /// <summary>
        /// isUpper picks which column slot the new column fills; the other column and the plate
        /// carry over.
        /// </summary>
        public Model With(Beam column, bool isUpper)
        {
            return isUpper ? new Model(column, LowerColumn, FlangePlate)
                : new Model(UpperColumn, column, FlangePlate);
        }
        #endregion
        
        public Model With(FlangePlate flangePlate)
        {
            return new Model(UpperColumn, LowerColumn, flangePlate);
        }

        #region Selection Methods
        public bool HaveSelection => UpperColumn.Selected || LowerColumn.Selected || FlangePlate.Selected;

        /// <summary>
        /// Clears the selection on a builder copy and returns a fresh Model; this instance stays
        /// unchanged.
        /// </summary>
        public IModel UnselectAll()
        {
            var builder = ToBuilder();
            builder.UnselectAll();
            return builder.ToImmutable();
        }
        #endregion

        #region Status
        /// <summary>
        /// The null-coalescing chain checks the upper column, then the lower column, then the
        /// plate, and returns the first non-null message. It returns null only when all three
        /// return null.
        /// </summary>
        public string IsValid()
        {
            return UpperColumn.IsValid() ?? LowerColumn.IsValid() ?? FlangePlate.IsValid();
        }
        #endregion
    }
}
