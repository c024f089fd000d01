namespace IXRARIX.Core.Engineering
{
    /// <summary>
    /// An isotropic elastic material for meshing and finite-element analysis.
    /// </summary>
    public class Material : IMeshMaterial
    {
        public Material(string name, double e, double nu, double alpha)
        {
            Name = name;
            E = e;
            Nu = nu;
            Alpha = alpha;
        }

        public string Name { get; }

        /// <summary>Modulus of elasticity.</summary>
        public double E { get; }

        /// <summary>Poisson's ratio.</summary>
        public double Nu { get; }

        /// <summary>Coefficient of thermal expansion.</summary>
        public double Alpha { get; }

        /// <summary>Shear modulus, E / 2(1 + nu).</summary>
        public double G => E / (2 * (1 + Nu));
    }
}
