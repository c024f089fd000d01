/*
 * Builds plate and frame member stiffness matrices, plate pressure nodal forces and plate corner
 * stresses, all in global axes with six degrees of freedom a node (three translations, then three
 * rotations). Each element is first formed in its own local axes. PlateAxes and LocalCorners give
 * the plate a 2D frame with corner 0 at the origin. The bending part is integrated from BendingB
 * at three points and the membrane part comes from the constant MembraneB. ToGlobal then rotates
 * every 3-block. CornerStresses runs the same chain backwards, rotating solved global
 * displacements into local axes and multiplying them by the same B and elasticity matrices.
 */
using System;
using IXRARIX.FEA.Load;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA
{
    /// <summary>
    /// Element matrices in global axes: the triangular plate (discrete Kirchhoff bending, constant
    /// strain membrane, a small drilling stiffness) and the frame member with end releases.
    /// </summary>
    internal static class Elements
    {
        /// <summary>
        /// Mid-side points in (xi, eta), each weighted area/3 by PlateStiffness. The DKT curvature
        /// matrix is linear in xi and eta, so B' D B is quadratic and this three-point rule
        /// integrates it exactly.
        /// </summary>
        private static readonly double[][] sGaussPoints = { new[] { 0.5, 0.0 }, new[] { 0.5, 0.5 }, new[] { 0.0, 0.5 } };

        #region plate

        /// <summary>Rows: the plate's local x (corner 0 to 1), y and z (the normal, by corner order).</summary>
        private static double[,] PlateAxes(Plate plate)
        {
            // ez is the cross product of side 0-1 with side 0-2, so the corners run
            // counterclockwise about ez. ey = ez x ex is already unit length because ez and ex are
            // unit and perpendicular. Collinear corners give a zero normal.
            double[] p0 = { plate.Node(0).X, plate.Node(0).Y, plate.Node(0).Z };
            double[] ex = Unit(Sub(new[] { plate.Node(1).X, plate.Node(1).Y, plate.Node(1).Z }, p0));
            double[] ez = Unit(Cross(ex, Sub(new[] { plate.Node(2).X, plate.Node(2).Y, plate.Node(2).Z }, p0)));
            double[] ey = Cross(ez, ex);

            return new[,] { { ex[0], ex[1], ex[2] }, { ey[0], ey[1], ey[2] }, { ez[0], ez[1], ez[2] } };
        }

        /// <summary>The local x, y of the corners.</summary>
        private static (double[] x, double[] y) LocalCorners(Plate plate, double[,] axes)
        {
            double[] x = new double[3], y = new double[3];

            // Corner 0 lands at (0, 0) and corner 1 on the +x axis with y = 0, and corner 2 always
            // has y > 0. Example: global corners (0,0,0), (3,0,0), (0,0,4) give ex = (1,0,0), ez =
            // (0,-1,0) and ey = (0,0,1), so the local corners are (0,0), (3,0) and (0,4).
            for (int c = 0; c < 3; c++)
            {
                double dx = plate.Node(c).X - plate.Node(0).X, dy = plate.Node(c).Y - plate.Node(0).Y, dz = plate.Node(c).Z - plate.Node(0).Z;
                x[c] = axes[0, 0] * dx + axes[0, 1] * dy + axes[0, 2] * dz;
                y[c] = axes[1, 0] * dx + axes[1, 1] * dy + axes[1, 2] * dz;
            }

            return (x, y);
        }

        public static double Area(Plate plate)
        {
            (double[] x, double[] y) = LocalCorners(plate, PlateAxes(plate));
            // Half the 2D cross product of the two sides from corner 0. It is positive by the axis
            // choice: the example corners (0,0), (3,0), (0,4) give 6.
            return ((x[1] - x[0]) * (y[2] - y[0]) - (x[2] - x[0]) * (y[1] - y[0])) / 2;
        }

        private static double[,] Elasticity(Plate plate, double factor)
        {
            double nu = plate.Material.Nu;
            // Plane-stress matrix scaled by factor. A factor of t gives membrane rigidity, t^3/12
            // gives bending rigidity and 1 turns strains straight into stresses. The third row
            // takes engineering shear strain, so its d(1 - nu)/2 is the shear modulus times
            // factor.
            double d = factor * plate.Material.E / (1 - nu * nu);
            return new[,] { { d, d * nu, 0 }, { d * nu, d, 0 }, { 0, 0, d * (1 - nu) / 2 } };
        }

        /// <summary>The 9 values of Hx and Hy (Batoz) for the given values of the six quadratic shape functions.</summary>
        private static (double[] hx, double[] hy) H(double[] x, double[] y, double[] n)
        {
            // Sides 4, 5, 6 run from corner 1 to 2, 2 to 0 and 0 to 1.
            int[,] sides = { { 1, 2 }, { 2, 0 }, { 0, 1 } };
            // Per side k, a to e are Batoz's side coefficients, built from xij and yij (first
            // corner of the side minus second) divided by the squared side length.
            double[] a = new double[3], b = new double[3], c = new double[3], d = new double[3], e = new double[3];

            for (int k = 0; k < 3; k++)
            {
                double xij = x[sides[k, 0]] - x[sides[k, 1]], yij = y[sides[k, 0]] - y[sides[k, 1]];
                double l2 = xij * xij + yij * yij;
                a[k] = -xij / l2;
                b[k] = 0.75 * xij * yij / l2;
                c[k] = (0.25 * xij * xij - 0.5 * yij * yij) / l2;
                d[k] = -yij / l2;
                e[k] = (0.25 * yij * yij - 0.5 * xij * xij) / l2;
            }

            // The side leaving each corner and the side arriving at it.
            int[] leaving = { 2, 0, 1 }, arriving = { 1, 2, 0 };
            double[] hx = new double[9], hy = new double[9];

            for (int i = 0; i < 3; i++)
            {
                // Corner i's three entries (w, then the two rotations) mix its own corner function
                // with the mid-side functions of the two sides that meet there. For corner 0 these
                // are side 2 (0 to 1, n[5]) and side 1 (2 to 0, n[4]).
                int s1 = leaving[i], s2 = arriving[i];
                double n1 = n[3 + s1], n2 = n[3 + s2];
                hx[3 * i] = 1.5 * (a[s1] * n1 - a[s2] * n2);
                hx[3 * i + 1] = b[s1] * n1 + b[s2] * n2;
                hx[3 * i + 2] = n[i] - c[s1] * n1 - c[s2] * n2;
                hy[3 * i] = 1.5 * (d[s1] * n1 - d[s2] * n2);
                hy[3 * i + 1] = -n[i] + e[s1] * n1 + e[s2] * n2;
                // The third Hy entry is the negative of the second Hx entry, a relation of the DKT
                // functions that saves computing it.
                hy[3 * i + 2] = -hx[3 * i + 1];
            }

            return (hx, hy);
        }

        /// <summary>The curvature matrix (3 x 9) of the bending element at (xi, eta).</summary>
        private static double[,] BendingB(double[] x, double[] y, double xi, double eta)
        {
            // l is the area coordinate of corner 0. Corner functions are L(2L - 1) and mid-side
            // functions are 4 La Lb for sides 1-2, 2-0 and 0-1, in the order H expects. At xi =
            // eta = 0, dXi is {-3, -1, 0, 0, 0, 4}.
            double l = 1 - xi - eta;
            double[] dXi = { 1 - 4 * l, 4 * xi - 1, 0, 4 * eta, -4 * eta, 4 * l - 4 * xi };
            double[] dEta = { 1 - 4 * l, 0, 4 * eta - 1, 4 * xi, 4 * l - 4 * eta, -4 * xi };

            (double[] hxXi, double[] hyXi) = H(x, y, dXi);
            (double[] hxEta, double[] hyEta) = H(x, y, dEta);

            double x31 = x[2] - x[0], x12 = x[0] - x[1], y31 = y[2] - y[0], y12 = y[0] - y[1];
            // Twice the area. With corner 0 at the origin and y[1] = 0 it reduces to x[1] * y[2].
            // Rows of b are kappa x, kappa y and 2 kappa xy, from the xi and eta derivatives
            // through the inverse Jacobian.
            double twoA = x31 * y12 - x12 * y31;
            double[,] b = new double[3, 9];

            for (int j = 0; j < 9; j++)
            {
                b[0, j] = (y31 * hxXi[j] + y12 * hxEta[j]) / twoA;
                b[1, j] = (-x31 * hyXi[j] - x12 * hyEta[j]) / twoA;
                b[2, j] = (-x31 * hxXi[j] - x12 * hxEta[j] + y31 * hyXi[j] + y12 * hyEta[j]) / twoA;
            }

            return b;
        }

        /// <summary>The strain matrix (3 x 6) of the membrane (u, v at each corner).</summary>
        private static double[,] MembraneB(double[] x, double[] y)
        {
            // Constant strain, so the same matrix holds over the whole element. Columns are u0,
            // v0, u1, v1, u2, v2 and rows are eps x, eps y and gamma xy.
            double twoA = (x[1] - x[0]) * (y[2] - y[0]) - (x[2] - x[0]) * (y[1] - y[0]);
            double y23 = y[1] - y[2], y31 = y[2] - y[0], y12 = y[0] - y[1];
            double x32 = x[2] - x[1], x13 = x[0] - x[2], x21 = x[1] - x[0];

            return new[,]
            {
                { y23 / twoA, 0, y31 / twoA, 0, y12 / twoA, 0 },
                { 0, x32 / twoA, 0, x13 / twoA, 0, x21 / twoA },
                { x32 / twoA, y23 / twoA, x13 / twoA, y31 / twoA, x21 / twoA, y12 / twoA }
            };
        }

        /// <summary>B' D B times a weight, added into k at the given rows and columns.</summary>
        private static void AddBtDB(double[,] k, double[,] b, double[,] d, double weight, int[] dofs)
        {
            int n = dofs.Length;
            // D B is formed once (3 x n), then B' (D B) is added into k at dofs[i], dofs[j]. b
            // must have exactly as many columns as dofs has entries.
            double[,] db = new double[3, n];

            for (int i = 0; i < 3; i++)
                for (int j = 0; j < n; j++)
                    for (int m = 0; m < 3; m++)
                        db[i, j] += d[i, m] * b[m, j];

            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                {
                    double sum = 0;
                    for (int m = 0; m < 3; m++)
                        sum += b[m, i] * db[m, j];
                    k[dofs[i], dofs[j]] += weight * sum;
                }
        }

        public static double[,] PlateStiffness(Plate plate)
        {
            double[,] axes = PlateAxes(plate);
            (double[] x, double[] y) = LocalCorners(plate, axes);
            double area = Area(plate);
            double t = plate.Thickness;
            double[,] k = new double[18, 18];

            // Local dofs of corner c are 6c + 0..5: u, v, w, rx, ry, rz. Bending takes w, rx, ry,
            // the membrane takes u, v, and rz only gets the drilling term below.
            int[] bending = { 2, 3, 4, 8, 9, 10, 14, 15, 16 };
            foreach (double[] gp in sGaussPoints)
            {
                AddBtDB(k, BendingB(x, y, gp[0], gp[1]), Elasticity(plate, t * t * t / 12), area / 3, bending);
            }

            AddBtDB(k, MembraneB(x, y), Elasticity(plate, t), area, new[] { 0, 1, 6, 7, 12, 13 });

            // A small drilling stiffness keeps the in-plane rotation from being free.
            for (int c = 0; c < 3; c++)
            {
                // Example: E = 29000, t = 1 and area = 6 add 0.174 to each corner's rz diagonal.
                k[6 * c + 5, 6 * c + 5] += 1e-6 * plate.Material.E * t * area;
            }

            // The matrix is built in local axes, so it is rotated into global axes before it is
            // returned.
            return ToGlobal(k, axes);
        }

        /// <summary>The nodal forces (global) of a linear pressure along the plate's normal.</summary>
        public static double[][] PressureForces(PlateLoad load)
        {
            double[,] axes = PlateAxes(load.Plate);
            double area = Area(load.Plate);
            double[][] forces = new double[3][];

            for (int c = 0; c < 3; c++)
            {
                // Consistent load of a linear pressure: the corner's own value counts twice. A
                // uniform p gives each corner area * p / 3, since area/12 * 4p.
                double p = area / 12 * (2 * load.Pressures[c] + load.Pressures[(c + 1) % 3] + load.Pressures[(c + 2) % 3]);
                // The force points along ez, the plate normal, so positive pressure pushes toward
                // +ez. No nodal moments are produced.
                forces[c] = new[] { p * axes[2, 0], p * axes[2, 1], p * axes[2, 2] };
            }

            return forces;
        }

        /// <summary>
        /// The maximum principal stress on the top and bottom faces at each corner, from the
        /// membrane force and the corner moments, sigma = N/t +- 6M/t^2.
        /// </summary>
        public static (double top, double bottom)[] CornerStresses(Plate plate, double[][] displacements)
        {
            double[,] axes = PlateAxes(plate);
            (double[] x, double[] y) = LocalCorners(plate, axes);
            double t = plate.Thickness;
            double[] local = new double[18];

            // Rotates each corner's translation (r = 0) and rotation (r = 1) 3-block into local
            // axes, filling the same 18-entry order the stiffness uses.
            for (int c = 0; c < 3; c++)
                for (int r = 0; r < 2; r++)
                    for (int i = 0; i < 3; i++)
                        for (int j = 0; j < 3; j++)
                            local[6 * c + 3 * r + i] += axes[i, j] * displacements[c][3 * r + j];

            // Membrane strain is constant, so one membrane stress serves all three corners.
            // Elasticity with factor 1 yields stress directly, which equals N/t.
            double[] membrane = Multiply(Elasticity(plate, 1), Multiply(MembraneB(x, y), new[] { local[0], local[1], local[6], local[7], local[12], local[13] }));
            double[] w = { local[2], local[3], local[4], local[8], local[9], local[10], local[14], local[15], local[16] };
            // Corner positions in (xi, eta), matching corners 0, 1 and 2.
            double[][] corners = { new[] { 0.0, 0.0 }, new[] { 1.0, 0.0 }, new[] { 0.0, 1.0 } };
            var result = new (double, double)[3];

            for (int c = 0; c < 3; c++)
            {
                // Bending moments per unit width at this corner, from the bending rigidity and the
                // corner curvatures.
                double[] m = Multiply(Elasticity(plate, t * t * t / 12), Multiply(BendingB(x, y, corners[c][0], corners[c][1]), w));
                double[] top = new double[3], bottom = new double[3];

                for (int i = 0; i < 3; i++)
                {
                    // The top face takes +6M/t^2 and the bottom -6M/t^2 on the same membrane
                    // stress.
                    top[i] = membrane[i] + 6 * m[i] / (t * t);
                    bottom[i] = membrane[i] - 6 * m[i] / (t * t);
                }

                result[c] = (MaxPrincipal(top), MaxPrincipal(bottom));
            }

            return result;
        }

        private static double MaxPrincipal(double[] s)
        {
            // Mohr's circle with s = (sx, sy, txy). Example: (100, 0, 0) gives 100 and (0, 0, 50)
            // gives 50.
            return (s[0] + s[1]) / 2 + Math.Sqrt((s[0] - s[1]) * (s[0] - s[1]) / 4 + s[2] * s[2]);
        }

        #endregion

        #region member

        public static double[,] MemberStiffness(Member member)
        {
            double[] start = { member.Start.X, member.Start.Y, member.Start.Z };
            double[] axis = Sub(new[] { member.End.X, member.End.Y, member.End.Z }, start);
            double l = Math.Sqrt(Dot(axis, axis));
            double[] ex = Unit(axis);
            // The local y-z frame is set from global Z, or from global X once the member is within
            // about 8 degrees of vertical. Example: a member along +X gets ez = (0,-1,0) and ey =
            // (0,0,1), so ey points up.
            double[] reference = Math.Abs(ex[2]) > 0.99 ? new[] { 1.0, 0, 0 } : new[] { 0, 0, 1.0 };
            double[] ez = Unit(Cross(ex, reference));
            double[] ey = Cross(ez, ex);

            double ea = Member.LinkE * Member.LinkA / l, gj = Member.LinkG * Member.LinkJ / l;
            double ei = Member.LinkE * Member.LinkI;
            double[,] k = new double[12, 12];

            void Set(int i, int j, double v)
            {
                k[i, j] = v;
                k[j, i] = v;
            }

            Set(0, 0, ea); Set(6, 6, ea); Set(0, 6, -ea);
            Set(3, 3, gj); Set(9, 9, gj); Set(3, 9, -gj);

            // Bending in the local x-y plane (v, rz) and the x-z plane (w, ry).
            foreach ((int v, int r, double sign) in new[] { (1, 5, 1.0), (2, 4, -1.0) })
            {
                // Standard Euler-Bernoulli terms: 12EI/L^3 for shear, 4EI/L and 2EI/L for end
                // rotations, and 6EI/L^2 couplings. The sign flips for the x-z plane so ry and w
                // pair with the right-hand rule.
                Set(v, v, 12 * ei / (l * l * l)); Set(v + 6, v + 6, 12 * ei / (l * l * l)); Set(v, v + 6, -12 * ei / (l * l * l));
                Set(r, r, 4 * ei / l); Set(r + 6, r + 6, 4 * ei / l); Set(r, r + 6, 2 * ei / l);
                Set(v, r, sign * 6 * ei / (l * l)); Set(v, r + 6, sign * 6 * ei / (l * l));
                Set(v + 6, r, -sign * 6 * ei / (l * l)); Set(v + 6, r + 6, -sign * 6 * ei / (l * l));
            }

            // A released action is condensed out, so the member carries none of it.
            for (int r = 0; r < 12; r++)
            {
                // Bit r of Releases marks local dof r, with end 2 at bits 6 to 11. A dof whose
                // diagonal is already zero is skipped.
                if (((int)member.Releases & (1 << r)) == 0 || k[r, r] <= 0)
                {
                    continue;
                }

                // Static condensation of dof r, applied in increasing r so each release works on
                // the already condensed matrix. Example: releasing Rz1 turns k[11,11] from 4EI/L
                // into 3EI/L and k[1,1] from 12EI/L^3 into 3EI/L^3.
                double pivot = k[r, r];
                for (int i = 0; i < 12; i++)
                    for (int j = 0; j < 12; j++)
                        if (i != r && j != r)
                            k[i, j] -= k[i, r] * k[r, j] / pivot;

                // After condensation the released row and column are zeroed. Assemble drops zero
                // entries, so that node dof must be held by another element, spring or support.
                for (int i = 0; i < 12; i++)
                {
                    k[i, r] = 0;
                    k[r, i] = 0;
                }
            }

            return ToGlobal(k, new[,] { { ex[0], ex[1], ex[2] }, { ey[0], ey[1], ey[2] }, { ez[0], ez[1], ez[2] } });
        }

        #endregion

        #region vectors

        /// <summary>T' k T, with T the axes repeated on each 3-block.</summary>
        private static double[,] ToGlobal(double[,] k, double[,] axes)
        {
            // k must be square with a size that is a multiple of 3. T is the axes matrix on every
            // 3-block, so local = T global and k is turned into global axes as T' k T.
            int n = k.GetLength(0);
            double[,] kt = new double[n, n];
            double[,] result = new double[n, n];

            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                {
                    int block = j / 3 * 3;
                    double sum = 0;
                    for (int m = 0; m < 3; m++)
                        sum += k[i, block + m] * axes[m, j % 3];
                    kt[i, j] = sum;
                }

            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                {
                    int block = i / 3 * 3;
                    double sum = 0;
                    for (int m = 0; m < 3; m++)
                        sum += axes[m, i % 3] * kt[block + m, j];
                    result[i, j] = sum;
                }

            return result;
        }

        /// <summary>
        /// Matrix times vector over v.Length columns; a must have at least that many columns.
        /// </summary>
        private static double[] Multiply(double[,] a, double[] v)
        {
            double[] result = new double[a.GetLength(0)];
            for (int i = 0; i < result.Length; i++)
                for (int j = 0; j < v.Length; j++)
                    result[i] += a[i, j] * v[j];
            return result;
        }

        private static double[] Sub(double[] a, double[] b) => new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };

        private static double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];

        private static double[] Cross(double[] a, double[] b) => new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };

        private static double[] Unit(double[] a)
        {
            // A zero-length vector divides by zero here and gives NaN components.
            double l = Math.Sqrt(Dot(a, a));
            return new[] { a[0] / l, a[1] / l, a[2] / l };
        }

        #endregion
    }
}
