using System;
using System.Collections.Generic;
using IXRARIX.Core.Utility;

namespace IXRARIX.FEA {

	/// <summary>
	/// Error encountered during FE analysis 
	/// </summary>
	public class FEAStopException : System.Exception {
		/// <summary>
		/// The detail list starts empty and is filled through AddErrorDetail; the related data item
		/// is optional and can be set later.
		/// </summary>
		public FEAStopException(string message, ETTaskError taskError, FEAData? data = null) : base(message) {
			mTaskError = taskError;
			mErrorReport = new List<string>();
			mFEAItem = data;
		}

		public void AddErrorDetail(string msg) {
			mErrorReport.Add(msg);
		}

		/// <summary>
		/// The format string follows string.Format rules, so braces in the text must match the
		/// supplied arguments.
		/// </summary>
		public void AddErrorDetail(string format, params object[] args){
			AddErrorDetail(string.Format(format, args));
		}
/// <summary>
/// Replaces any item given at construction.
/// </summary>
public void AddFEAItem(FEAData item)
		{
			mFEAItem = item;
		}
/// <summary>
/// Exposes the live list, so details added afterwards appear to existing enumerators' callers on a
/// fresh enumeration.
/// </summary>
public IEnumerable<string> ErrorDetails {
			get { return mErrorReport; }
		}
		public FEAData? ErrorItem{
			get { return mFEAItem; }
		}
		public ETTaskError TaskError{
			get { return mTaskError; }
		}

		#region private implementation

		/// <summary>
		/// FE task error 
		/// </summary>
		private ETTaskError mTaskError;
		/// <summary>
		/// A list of error information. 
		/// </summary>
		private List<string> mErrorReport;
		private FEAData? mFEAItem;

		#endregion

		/// <summary>
		/// Unlisted error codes fall back to a generic text instead of throwing, so reporting never
		/// fails on a new code.
		/// </summary>
		public string TaskErrorName{
			get { 
				switch (mTaskError){
					case ETTaskError.ERROR: 
						return "General task error"; 
					case ETTaskError.BAD_MODEL: 
						return "Error in the model"; 
					case ETTaskError.CONVERGENCE_FAILED: 
						return "Did not converge"; 
					case ETTaskError.EIGENVALUES_FAILED: 
						return "Unable to find eigenvalues"; 
					case ETTaskError.MODALSUPERPOSITION_FAILED: 
						return "Modal superposition failed"; 
					case ETTaskError.NONPOSITIVE_DEFINITE_STIFFNESS: 
						return "Stiffness matrix is not positive definite"; 
					case ETTaskError.NOT_ENOUGH_MEMORY_FOR_DECOMPOSITION: 
						return "Not enough memory for decomposition"; 
					case ETTaskError.INTERVAL_HALVING_WAS_REQUIRED: 
						return "Interval halving was required"; 
					case ETTaskError.EQUATION_SETUP_FAILED: 
						return "Equation setup failed"; 
					case ETTaskError.RIGIDDIAPHRAGM_FAILED: 
						return "Rigid diaphragm failed"; 
					case ETTaskError.SUPERPOSITION_FAILURE: 
						return "Superposition results failed"; 
					case ETTaskError.Cancel: 
						return "Cancelled"; 
					default: 
						return "Unknown task error"; 
				}
			}
		}
	}

	/// <summary>
	/// Both checks go through Debugging asserts with fixed messages, so failures carry no
	/// caller-specific text.
	/// </summary>
	public static class Check{
		public static void NullCheck(object o){
			Debugging.AssertObject(o, "engine null check failed");
		}
		public static void ConditionCheck(bool condition){
			Debugging.AssertCondition(condition, "engine condition check failed");
		}
	}


	public class matrixData {
		/// <summary>
		/// This indicates if it's a regular stiffness matrix or building up modal stiffness
		/// </summary>
		public StiffnessStorageType mStiffnessStorageType;
		/// <summary>
		/// number of active degrees of freedom
		/// </summary>
		public int mDofs;
		/// <summary>
		/// bandwidth of the matrix. only one of sparse or bandw is active
		/// </summary>
		public int mBandWidth;
		/// <summary>
		/// If NOT_NULL_POINTER, then sparse holds the location of the column entries for each row of the matrix.
		/// </summary>
		public int[] mSparseStarts;
		/// <summary>
		/// which columns are stored in sparse
		/// </summary>
		public int[] mSparseColumns;

		public int mMasterDofCount;
		public matrixData(){
		}

		/// <summary>
		/// Returns an eigen-solver workspace estimate in bytes, counting 8 bytes per double and
		/// sizeof(int) per integer; bandw and sparse do not affect the result. Example: n=100,
		/// nv=10 gives (100+30*38+1000)*8 + 130*4 + 2400 = 21840.
		/// </summary>
		public static int eigenSolverBytes(int n, int nv, int bandw, int sparse) {
			int numRows = nv + 20;
			int cols = nv + 28;
			// Large n and nv can overflow int here since the arithmetic is unchecked.
			int memoryNeeded = ((n + numRows * cols + n * nv) * 8 + (numRows + n) * sizeof(int) + 3 * n * 8);
			return memoryNeeded;
		}
	}
}
