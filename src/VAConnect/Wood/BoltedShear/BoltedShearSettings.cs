/*
 * Holds the project settings for bolted shear design as an immutable object paired with a nested
 * mutable builder. The builder wraps a lateral C-parameters builder, and ToImmutable freezes the
 * base project fields and those parameters into a new settings object, while ToBuilder goes the
 * other way. Binary persistence writes a version marker, then the base fields, then the
 * parameters, then the same marker again, and reading must follow that exact order.
 */
using System.Collections.Generic;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.VAConnect.Design.Wood;

namespace IXRARIX.VAConnect.Wood.BoltedShear {

  public sealed class BoltedShearSettings : ProjectSettings {
    public class BSBuilder : Builder {
      private readonly LateralCParametersBuilder mParameters;

      public BSBuilder(string title, string billing, CParameters parameters) : base(title, billing) {
        mParameters = parameters.ToLateralBuilder();
      }

      public override ProjectSettings ToImmutable() {
        return new BoltedShearSettings(ProjectTitle, BillingInformation, Parameters.ToImmutable());
      }

      public LateralCParametersBuilder Parameters => mParameters;

      public override List<string> CustomCategoryOrder() {
        return new List<string> { "Design Criteria", "Moisture & Temperature", "C-Factors", PROJINFO };
      }

      public override void Write(BinaryWriter stream) {
        stream.Write(20200226);
        base.Write(stream);
        Parameters.Write(stream);
        stream.Write(20200226);
      }

      public override void Read(BinaryReader stream) {
        // The marker is read before the fields and checked again after them, mirroring the two
        // writes in Write.
        int version = ReadFile.CheckVersion(stream, nameof(BoltedShearSettings), 20200226);
        base.Read(stream);
        Parameters.Read(stream);
        ReadFile.DoubleCheckVersion(stream, version);
      }
    }

    private static readonly BoltedShearSettings mDefault;
    public static BoltedShearSettings Default => mDefault;

    private readonly CParameters mParameters;

    private BoltedShearSettings(string title, string billing, CParameters parameters)
      : base(title, billing) {
      mParameters = parameters;
    }

    public override Builder ToBuilder() {
      return new BSBuilder(ProjectTitle, BillingInformation, Parameters);
    }

    public CParameters Parameters => mParameters;

    public override string IsValid() {
      // A null result means valid, so the parameter check runs only when the base check passes and
      // the first message found is returned.
      return base.IsValid() ??
             Parameters.IsValid();
    }

    public override bool Equals(object obj) {
      return Equals(obj as BoltedShearSettings);
    }

    public bool Equals(BoltedShearSettings other) {
      return base.Equals(other) &&
             Parameters == other.Parameters;
    }

    public override int GetHashCode() {
      return 0;
    }

    public static bool operator ==(BoltedShearSettings a, BoltedShearSettings b) {
      // Covers the same instance and the case where both are null; if exactly one side is null,
      // the next test returns false before Equals is called.
      if (ReferenceEquals(a, b)) {
        return true;
      }

      return !ReferenceEquals(a, null) &&
             !ReferenceEquals(b, null) &&
             a.Equals(b);
    }

    public static bool operator !=(BoltedShearSettings a, BoltedShearSettings b) {
      return !(a == b);
    }

    static BoltedShearSettings() {
      // Default has no title or billing text and uses the default C parameters.
      mDefault = new BoltedShearSettings(null, null, CParameters.Default);
    }
  }
}
