/*
 * Holds immutable project settings for fastener withdrawal design: the base title and billing data
 * plus the C-factor parameters. FWBuilder is the editable form. ToBuilder and ToImmutable convert
 * between the two forms, and the builder handles binary reading and writing. Validation reports a
 * base settings error first and checks the parameters only when the base settings pass. Equality
 * compares the base settings and the parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Wood;
using IXRARIX.Design.Model;
using IXRARIX.VAConnect.Design.Wood;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
   public sealed class FastenerWithdrawalSettings : ProjectSettings
   {
      /// <summary>
      /// Defaults have no title or billing text and use the withdrawal default parameters.
      /// </summary>
      static readonly FastenerWithdrawalSettings mDefaults = new FastenerWithdrawalSettings(null, null, CParameters.WithdrawalDefault);
      public static FastenerWithdrawalSettings Default => mDefaults;

      readonly CParameters mParameters;

      FastenerWithdrawalSettings(string title, string billing, CParameters parameters) : base(title, billing)
      {
         mParameters = parameters;
      }

      public override Builder ToBuilder()
      {
         return new FWBuilder(ProjectTitle, BillingInformation, Parameters);
      }

      public CParameters Parameters => mParameters;

      public override string IsValid()
      {
         // The null-coalescing operator returns the base error if there is one; the parameters are
         // checked only when the base settings return null.
         return base.IsValid() ?? Parameters.IsValid();
      }

      #region Comparison

      public override bool Equals(object obj)
      {
         return Equals(obj as FastenerWithdrawalSettings);
      }
      public bool Equals(FastenerWithdrawalSettings other)
      {
         return base.Equals(other)
            && Parameters == other.Parameters;
      }
      public override int GetHashCode()
      {
         return 0;
      }

      public static bool operator ==(FastenerWithdrawalSettings a, FastenerWithdrawalSettings b)
      {
         // Reference equality covers the same instance and two nulls before any member access.
         if (ReferenceEquals(a, b))
            return true;

         // The object casts compare with null without calling this operator again, which would
         // recurse.
         if ((object)a == null || (object)b == null)
            return false;

         return a.Equals(b);
      }
      public static bool operator !=(FastenerWithdrawalSettings a, FastenerWithdrawalSettings b)
      {
         return !(a == b);
      }

      #endregion   // Comparison

      public class FWBuilder : Builder
      {
         readonly WithdrawalCParametersBuilder mParameters;

         public FWBuilder(string title, string billing, CParameters parameters) : base(title, billing)
         {
            // The builder edits its own parameter builder, and ToImmutable turns that builder back
            // into parameters.
            mParameters = parameters.ToWithdrawalBuilder();
         }

         public override ProjectSettings ToImmutable()
         {
            return new FastenerWithdrawalSettings(ProjectTitle, BillingInformation, Parameters.ToImmutable());
         }

         public WithdrawalCParametersBuilder Parameters => mParameters;

         /// <summary>
         /// Sets the display order of the property categories, with project info last.
         /// </summary>
         public override List<string> CustomCategoryOrder()
         {
            return new List<string>(){
               "Design Criteria",
               "Moisture & Temperature",
               "C-Factors",
               PROJINFO
            };
         }

         const int versionFile = 20200630;
         /// <summary>
         /// The version is written both before and after the data. Read must consume the base data
         /// and then the parameters in this order for the trailing check to line up.
         /// </summary>
         public override void Write(BinaryWriter stream)
         {
            stream.Write(versionFile);
            base.Write(stream);
            Parameters.Write(stream);
            stream.Write(versionFile);
         }

         public override void Read(BinaryReader stream)
         {
            // The version read here is kept so the trailing value can be checked against it after
            // the parameters are read.
            int v = ReadFile.CheckVersion(stream, "FastenerWithdrawalSettings", versionFile);
            base.Read(stream);
            Parameters.Read(stream);
            ReadFile.DoubleCheckVersion(stream, v);
         }
      }
   }
}
