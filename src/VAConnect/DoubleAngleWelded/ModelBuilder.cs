/*
 * Holds mutable builders for the beam, the support and the welded double angle, and turns them
 * into an immutable Model or back. The default constructor seeds both fillet welds from
 * DAWPreferences. The model constructor copies the existing parts into builders. Write and Read
 * serialize the three builders in a fixed order, each of which may be null, between matching
 * version markers.
 */
using System.IO;

#nullable enable
namespace IXRARIX.VAConnect.DoubleAngleWelded
{
	public class ModelBuilder
	{
		public CopedBeamBuilder Beam { get; set; }

		public SupportBuilder Support { get; set; }

		public DoubleAngleWeldedBuilder DoubleAngle { get; set; }

		public ModelBuilder()
		{
			Beam = new CopedBeamBuilder();
			Support = new SupportBuilder();
			// Beam-side and support-side welds take their Fexx and size from separate preference
			// entries, so each weld's default can be set on its own.
			DoubleAngle = new DoubleAngleWeldedBuilder
			{
				BeamFilletWeld = new WeldBuilder
				{
					Fexx = DAWPreferences.BeamWeldFexx.DoubleValue,
					Size = DAWPreferences.BeamWeldSize.DoubleValue,
				},
				SupportFilletWeld = new WeldBuilder
				{
					Fexx = DAWPreferences.SupportWeldFexx.DoubleValue,
					Size = DAWPreferences.SupportWeldSize.DoubleValue,
				},
			};
		}

		public ModelBuilder(Model model)
		{
			Beam = new CopedBeamBuilder(model.Beam);
			Support = model.Support.ToBuilder();
			DoubleAngle = model.DoubleAngleWelded.ToBuilder();
		}

		/// <summary>
		/// Null-conditional calls let a null builder, as Read can produce, reach the Model
		/// constructor as a null part.
		/// </summary>
		public Model ToImmutable() => new Model(Beam?.ToImmutable(), Support?.ToImmutable(), DoubleAngle?.ToImmutable());

		public void UnselectAll()
		{
			BuilderUtilities.UnselectAll(Beam, Support, DoubleAngle);
		}

		public void Write(BinaryWriter stream)
		{
			// The version number is written before and after the payload; Read checks the leading
			// one against the expected version and DoubleCheckVersion checks that the trailing one
			// matches.
			stream.Write(20240308);
			IXRARIX.Core.Interfaces.ReadFile.WriteNull(Beam, stream);
			IXRARIX.Core.Interfaces.ReadFile.WriteNull(Support, stream);
			IXRARIX.Core.Interfaces.ReadFile.WriteNull(DoubleAngle, stream);
			stream.Write(20240308);
		}

		public void Read(BinaryReader stream)
		{
			// Builders are read in the order Write wrote them (Beam, Support, DoubleAngle);
			// changing either order misaligns the stream.
			int version = IXRARIX.Core.Interfaces.ReadFile.CheckVersion(stream, "ModelBuilder", 20240308);

			Beam = IXRARIX.Core.Interfaces.ReadFile.ReadNull<CopedBeamBuilder>(stream);

			Support = IXRARIX.Core.Interfaces.ReadFile.ReadNull<SupportBuilder>(stream);

			DoubleAngle = IXRARIX.Core.Interfaces.ReadFile.ReadNull<DoubleAngleWeldedBuilder>(stream);

			IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);
		}
	}
}
