/*
 * Supplies the property inspectors for the withdrawal connection's main member, side member,
 * fastener and settings, and limits material picks to wood-based types. The member and fastener
 * inspectors edit a builder copy of the current model part and write changes back by passing the
 * rebuilt part to the matching With call.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.UI.Dialogs;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.Data.Materials;

namespace IXRARIX.VAConnect.Wood.FastenerWithdrawal
{
	public static class Inspectors
	{
		/// <summary>
		/// Each entry is a factory, so each inspector is built from the project model at the moment
		/// it is requested.
		/// </summary>
		private static readonly Func<Inspector>[] mInspectors = new Func<Inspector>[]
		{
			() => CxnInspector<WithdrawalMemberBuilder>.TryConstruct(Model.MainMember.ToBuilder(), c => Model.WithMain(c.ToImmutable()), SetMaterial),
			() => CxnInspector<WithdrawalMemberBuilder>.TryConstruct(Model.SideMember.ToBuilder(), c => Model.WithSide(c.ToImmutable()), SetMaterial),
			() => CxnInspector<WithdrawalFastenerBuilder>.TryConstruct(Model.Fastener.ToBuilder(), c => Model.WithFastener(c.ToImmutable())),
			() => SettingsInspector.TryConstruct()
		};

		private static IEnumerable<Type> mMaterialTypes = new[] { typeof(IXRARIX.Data.Materials.Wood), typeof(Glulam), typeof(CLT), typeof(LVL) };

		public static Inspector Current() { return InspectorUtilities.Current(mInspectors); }
		/// <summary>
		/// The model is looked up again on every access, so inspectors always start from the
		/// current project.
		/// </summary>
		private static Model Model { get { return VAC.Controller.GetProject().Model; } }

		public static void SetMaterial(WithdrawalMemberBuilder builder, string property)
		{
			if (property == "MaterialDatabaseDialog")
			{
				// The filter accepts a material whose runtime type is one of the four listed types
				// or derives from one.
				var material = MaterialDialog.Show(builder.Material, m => mMaterialTypes.Any(t => Inherits(t, m.GetType())));

				// A null result leaves the current material unchanged.
				if (material != null)
				{
					builder.Material = material;
				}
			}
		}

		/// <summary>
		/// Returns true if the <paramref name="potentialDescendant"/> is a descendant of (i.e. inherits from) the <paramref name="potentialBase"/>
		/// </summary>
		internal static bool Inherits(Type potentialBase, Type potentialDescendant)
		{
			// A null descendant yields false, because each null-conditional comparison gives null,
			// and null compared to true is false.
			return potentialDescendant?.Equals(potentialBase) == true || potentialDescendant?.IsSubclassOf(potentialBase) == true;
		}
	}
}
