namespace IXRARIX.FEA
{
	/// <summary>
	/// Why a finite-element task stopped; FEAStopException names each.
	/// </summary>
	public enum ETTaskError
	{
		ERROR,
		BAD_MODEL,
		CONVERGENCE_FAILED,
		EIGENVALUES_FAILED,
		MODALSUPERPOSITION_FAILED,
		NONPOSITIVE_DEFINITE_STIFFNESS,
		NOT_ENOUGH_MEMORY_FOR_DECOMPOSITION,
		INTERVAL_HALVING_WAS_REQUIRED,
		EQUATION_SETUP_FAILED,
		RIGIDDIAPHRAGM_FAILED,
		SUPERPOSITION_FAILURE,
		Cancel
	}

	/// <summary>
	/// An item of the finite-element model (a node, member, plate or spring) that an error can
	/// point at.
	/// </summary>
	public abstract class FEAData
	{
	}

	/// <summary>
	/// What a matrix holds: the structure's stiffness, or the modal stiffness being built up.
	/// </summary>
	public enum StiffnessStorageType
	{
		Stiffness,
		ModalStiffness
	}

	/// <summary>
	/// The kind of load on a member, which sets how many result points the member gets.
	/// </summary>
	public enum ETMemberType
	{
		NOLOAD_MEMBERTYPE,
		UNIFORM_MEMBERTYPE,
		PARTIAL_MEMBERTYPE,
		POINT_MEMBERTYPE,
		TIMESTEP_MEMBERTYPE
	}
}
