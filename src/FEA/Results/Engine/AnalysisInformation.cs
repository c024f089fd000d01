/*
 * Holds summary figures from a finite-element analysis run: degree-of-freedom and stiffness-term
 * counts, node, member, plate and spring counts, the extreme stiffness diagonal values, the number
 * of locked DOFs and a list of lowest frequencies. The object stays writable until Freeze is
 * called. After that, every property setter calls CheckFreeze first and throws, while the getters
 * keep working. So a producer fills in the values, freezes the object, and then hands it to
 * readers who cannot change it.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using IXRARIX.Core.Utility;


namespace IXRARIX.FEA.Results.Engine
{
    public class AnalysisInformation
    {
        /// <summary>
        /// Once set to true, no member in this class sets it back to false, so freezing is one-way.
        /// </summary>
        private bool mIsFrozen;

        private int mTotalDegreesOfFreedom;
        private int mNumberOfTermsInStiffnessMatrix;
        private int mNumberOfNodesInFEMModel;
        private int mNumberOfMembersInFEModel;
        private int mNumberOfUniqueMembersInFEModel;
        private int mNumberOfPlatesInFEModel;
        private int mNumberOfUniquePlatesInFEModel;
        private int mNumberOfSpringsInFEModel;
        /// <summary>
        /// This field and the minimum below start at 0, and no code here checks that the minimum is
        /// not greater than the maximum.
        /// </summary>
        private double mMaximumStiffnessDiagonal;
        private double mMinimumStiffnessDiagonal;
        private int mDOFSThatWereLocked;
        /// <summary>
        /// An ImmutableList is stored so that the list handed out by the getter cannot be altered
        /// through that reference.
        /// </summary>
        private ImmutableList<double> mLowestFrequencies;

        /// <summary>
        /// Every count and diagonal starts at 0 and the frequency list starts empty rather than
        /// null, so an unpopulated instance reads as zeros and an empty list.
        /// </summary>
        public AnalysisInformation()
        {
            mIsFrozen = false;

            mTotalDegreesOfFreedom = 0;
            mNumberOfTermsInStiffnessMatrix = 0;
            mNumberOfNodesInFEMModel = 0;
            mNumberOfMembersInFEModel = 0;
            mNumberOfUniqueMembersInFEModel = 0;
            mNumberOfPlatesInFEModel = 0;
            mNumberOfUniquePlatesInFEModel = 0;
            mNumberOfSpringsInFEModel = 0;
            mMaximumStiffnessDiagonal = 0;
            mMinimumStiffnessDiagonal = 0;
            mDOFSThatWereLocked = 0;
            mLowestFrequencies = ImmutableList<double>.Empty;
        }

        /// <summary>
        /// Calling this again after freezing has no further effect.
        /// </summary>
        public void Freeze()
        {
            mIsFrozen = true;
        }

        public bool IsFrozen => mIsFrozen;

        /// <summary>
        /// Each setter calls this before assigning, so a rejected write leaves the stored value
        /// unchanged.
        /// </summary>
        private void CheckFreeze()
        {
            if (this.IsFrozen)
            {
                throw new IXRARIXException("Frozen analysis information cannot be modified.");
            }
        }

        /// <summary>
        /// The setters check only the frozen state; they accept negative values and any other range
        /// without validation.
        /// </summary>
        public int TotalDegreesOfFreedom
        {
            get { return mTotalDegreesOfFreedom; }
            set
            {
                CheckFreeze();
                mTotalDegreesOfFreedom = value;
            }
        }

        public int NumberOfTermsInStiffnessMatrix
        {
            get { return mNumberOfTermsInStiffnessMatrix; }
            set
            {
                CheckFreeze();
                mNumberOfTermsInStiffnessMatrix = value;
            }
        }

        public int NumberOfNodesInFEMModel
        {
            get { return mNumberOfNodesInFEMModel; }
            set
            {
                CheckFreeze();
                mNumberOfNodesInFEMModel = value;
            }
        }

        public int NumberOfMembersInFEModel
        {
            get { return mNumberOfMembersInFEModel; }
            set
            {
                CheckFreeze();
                mNumberOfMembersInFEModel = value;
            }
        }

        public int NumberOfUniqueMembersInFEModel
        {
            get { return mNumberOfUniqueMembersInFEModel; }
            set
            {
                CheckFreeze();
                mNumberOfUniqueMembersInFEModel = value;
            }
        }

        public int NumberOfPlatesInFEModel
        {
            get { return mNumberOfPlatesInFEModel; }
            set
            {
                CheckFreeze();
                mNumberOfPlatesInFEModel = value;
            }
        }

        public int NumberOfUniquePlatesInFEModel
        {
            get { return mNumberOfUniquePlatesInFEModel; }
            set
            {
                CheckFreeze();
                mNumberOfUniquePlatesInFEModel = value;
            }
        }

        public int NumberOfSpringsInFEModel
        {
            get { return mNumberOfSpringsInFEModel; }
            set
            {
                CheckFreeze();
                mNumberOfSpringsInFEModel = value;
            }
        }

        public double MaximumStiffnessDiagonal
        {
            get { return mMaximumStiffnessDiagonal; }
            set
            {
                CheckFreeze();
                mMaximumStiffnessDiagonal = value;
            }
        }

        public double MinimumStiffnessDiagonal
        {
            get { return mMinimumStiffnessDiagonal; }
            set
            {
                CheckFreeze();
                mMinimumStiffnessDiagonal = value;
            }
        }

        public int DOFSThatWereLocked
        {
            get { return mDOFSThatWereLocked; }
            set
            {
                CheckFreeze();
                mDOFSThatWereLocked = value;
            }
        }

        public IReadOnlyList<double> LowestFrequencies
        {
            get { return mLowestFrequencies; }
            // The frozen check runs before the incoming value is converted, so nothing is
            // converted or stored on a frozen instance.
            set
            {
                CheckFreeze();
                // The value is converted with ToImmutableOrEmpty before it is stored, so the field
                // always holds the ImmutableList that the getter exposes.
                mLowestFrequencies = value.ToImmutableOrEmpty();
            }
        }
    }
}
