/*
 * Computes the plastic section modulus of the tee left after a single cope and passes it, with Fu
 * and the eccentricity, to the flexural rupture base check. The bolted constructor deducts the
 * bolt holes in the web, while the welded one uses the gross tee. Both helpers treat the section
 * as a flange area bf·tf plus a web area (d − tf)·tw. Each finds the plastic neutral axis offset y
 * and takes moments of both parts about it.
 */
using System;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.VAConnect
{
	/// <summary>
	/// AISC 360-10 Specification Section F.13
	/// </summary>
	public class SingleCopedFlexuralRuptureLS : FlexuralRuptureBaseLS
	{
		public SingleCopedFlexuralRuptureLS(string element, CopedBeam beam, BoltGroup boltGroup, double shearTabLengthY, double eccentricity,
			double demandY, string loadset, string loadcombo, int loadkey)
			: base(element, eccentricity, demandY, PlasticSectionModulus(beam, boltGroup, shearTabLengthY), beam.Fu, loadset, loadcombo, loadkey)
		{
		}

		/// <summary>
		/// Welded connection: the coped section has no bolt holes.
		/// </summary>
		public SingleCopedFlexuralRuptureLS(string element, CopedBeam beam, double eccentricity, double demandY, string loadset, string loadcombo, int loadkey)
			: base(element, eccentricity, demandY, PlasticSectionModulusNoHoles(beam), beam.Fu, loadset, loadcombo, loadkey)
		{
		}

		/// <summary>
		/// Plastic section modulus of a single coped beam, net of the bolt holes
		/// in the web. Takes in the coped beam object, the bolt group and the
		/// shear tab length.
		/// </summary>
		private static double PlasticSectionModulus(CopedBeam beam, BoltGroup boltGroup, double shearTabLengthY)
		{
			double ahole = Spec.CalcStandardHoleDiameter(boltGroup.Typical.Size, true);
			double bf = beam.FlangeWidth;
			double tf = beam.FlangeThickness;
			double tw = beam.WebThickness;
			// Depth left once both cope depths are removed.
			double d = beam.Depth - beam.Dct - beam.Dcb;
			double SectionModulusFlange = bf * tf;
			double SectionModulusWeb = (d - tf) * tw;
			double SectionModulusWebWithHoles = SectionModulusWeb - ahole * boltGroup.CountY * tw;
			double SectionModulusTotal = SectionModulusFlange + SectionModulusWebWithHoles;
			// Distance along the web from the flange side to the nearest bolt, taken from the
			// lowest bolt for a top cope and the highest otherwise, measured against the tab and
			// beam half-depths.
			double yboltendtoflg = beam.IsTopCoped ? Math.Abs(0.5 * shearTabLengthY - 0.5 * beam.Depth - boltGroup.Bolts.Min(b => b.Location.Y))
				: Math.Abs(0.5 * shearTabLengthY + 0.5 * beam.Depth - boltGroup.Bolts.Max(b => b.Location.Y));
			int NumLines = 0;
			double topHalfSectionModulus = SectionModulusFlange;
			// Adds web strips between hole lines, starting at the flange, until the flange side
			// holds half the net area. NumLines stays 0 only when the flange alone already does,
			// which places the neutral axis in the flange.
			while (0.5 * SectionModulusTotal >= topHalfSectionModulus)
			{
				topHalfSectionModulus = SectionModulusFlange + (yboltendtoflg - tf + NumLines * boltGroup.SpacingY - (NumLines + 0.5) * ahole) * tw;
				NumLines++;
			}

			double y;
			if (NumLines == 0)
			{
				y = (SectionModulusFlange - SectionModulusWebWithHoles) / (2 * bf);
			}
			else
			{
				// Neutral axis in the web, shifted by the holes counted on the flange side.
				y = (SectionModulusWeb - boltGroup.CountY * ahole * tw + 2 * (NumLines - 1) * ahole * tw - SectionModulusFlange) / (2 * tw);
			}
			double loss1 = 0;
			for (int i = 0; i < boltGroup.CountY; i++)
			{
				// Each hole's area times its distance from the neutral axis; the sum is deducted
				// from Z at the end.
				loss1 += Math.Abs(yboltendtoflg + i * boltGroup.SpacingY - tf + y * (NumLines == 0 ? 1 : -1)) * tw * ahole;
			}
			double Z = 0;
			if (NumLines == 0)
				Z = (SectionModulusFlange - y * bf) * (tf - y) / 2 + bf * Math.Pow(y, 2) / 2 + SectionModulusWeb * (((d - tf) / 2) + y);
			else
				Z = SectionModulusFlange * (tf / 2 + y) + tw * Math.Pow(y, 2) + SectionModulusWeb * ((d - tf) / 2 - y);

			return Z - loss1;
		} // PlasticSectionModulus()

		private static double PlasticSectionModulusNoHoles(CopedBeam beam)
		{
			double bf = beam.FlangeWidth;
			double tf = beam.FlangeThickness;
			double tw = beam.WebThickness;
			double d = beam.Depth - beam.Dct - beam.Dcb;
			double SectionModulusFlange = bf * tf;
			double SectionModulusWeb = (d - tf) * tw;
			double SectionModulusTotal = SectionModulusFlange + SectionModulusWeb;
			// Example: bf 6, tf 0.5, d 12 and tw 0.3 give a flange of 3 and a web of 3.45. Half
			// the total, 3.225, is not below 3, so the web branch gives y = 0.45/0.6 = 0.75.
			bool oneneutral = 0.5 * SectionModulusTotal < SectionModulusFlange;
			double y;
			if (oneneutral)
			{
				y = (SectionModulusFlange - SectionModulusWeb) / (2 * bf);
				return (SectionModulusFlange - y * bf) * (tf - y) / 2 + bf * Math.Pow(y, 2) / 2 + SectionModulusWeb * ((d - tf) / 2 + y);
			}
			else
			{
				y = (SectionModulusWeb - SectionModulusFlange) / (2 * tw);
				return SectionModulusFlange * (tf / 2 + y) + tw * Math.Pow(y, 2) + SectionModulusWeb * ((d - tf) / 2 - y);
			}
		} // PlasticSectionModulusNoHoles()

	} // SingleCopedFlexuralRuptureLS
} // IXRARIX.VAConnect
