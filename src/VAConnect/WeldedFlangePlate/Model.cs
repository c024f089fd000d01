/*
 * Immutable welded flange plate connection made of a beam, a support, a tab weld, a shear tab and
 * top and bottom plates. The With methods return a copy with one part replaced, and edits go
 * through ModelBuilder and back. Validation reuses the shear tab model and then checks each plate
 * and the beam offset.
 */
using IXRARIX.Core;
using IXRARIX.Core.Units;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data.Preferences;
using IXRARIX.VAConnect.ShearTab;

namespace IXRARIX.VAConnect.WeldedFlangePlate {
	public class Model : IModel {
		private readonly Beam mBeam;
		public Beam Beam { get { return mBeam; } }

		private readonly Support mSupport;
		public Support Support { get { return mSupport; } }
		private readonly FilletWeld mTabWeld;
		public FilletWeld TabWeld { get { return mTabWeld; } }
		private readonly ShearTab.ShearTab mTab;
		public ShearTab.ShearTab Tab { get { return mTab; } }

		private readonly FlangePlate mTop;
		public FlangePlate TopPlate { get { return mTop; } }
		private readonly FlangePlate mBottom;
		public FlangePlate BottomPlate { get { return mBottom; } }

		/// <summary>
		/// Each With returns a new Model and leaves this one unchanged.
		/// </summary>
		public Model With(Beam beam) { return new Model(beam, Support, TabWeld, Tab, TopPlate, BottomPlate); }
		public Model With(Support support) { return new Model(Beam, support, TabWeld, Tab, TopPlate, BottomPlate); }
		public Model With(FilletWeld tabWeld) { return new Model(Beam, Support, tabWeld, Tab, TopPlate, BottomPlate); }
		public Model With(ShearTab.ShearTab tab) { return new Model(Beam, Support, TabWeld, tab, TopPlate, BottomPlate); }

		public Model WithTop(FlangePlate topPlate) { return new Model(Beam, Support, TabWeld, Tab, topPlate, BottomPlate); }
		public Model WithBottom(FlangePlate bottomPlate) { return new Model(Beam, Support, TabWeld, Tab, TopPlate, bottomPlate); }

		/// <summary>
		/// Each argument is passed to Debugging.AssertObject before it is stored.
		/// </summary>
		public Model(Beam beam, Support support, FilletWeld tabWeld, ShearTab.ShearTab tab, FlangePlate top, FlangePlate bottom) : base() {
			Debugging.AssertObject(beam, "beam sent to Model");
			Debugging.AssertObject(support, "support sent to Model");
			Debugging.AssertObject(tabWeld, "tabWeld, sent to Model");
			Debugging.AssertObject(tab, "tab sent to Model");
			Debugging.AssertObject(top, "top sent to Model");
			Debugging.AssertObject(bottom, "bottom sent to Model");

			mBeam = beam;
			mSupport = support;
			mTabWeld = tabWeld;
			mTab = tab;
			mTop = top;
			mBottom = bottom;
		}

		/// <summary>
		/// The defaults come from ModelBuilder's parameterless constructor, partly seeded from
		/// preferences.
		/// </summary>
		public static Model Preferred() {
			return new ModelBuilder().ToImmutable();
		}

		public ModelBuilder ToBuilder() {
			return new ModelBuilder(this);
		}

		/// <summary>
		/// Is the model in a valid state? If the model is invalid it returns a reason, otherwise null.
		/// </summary>
		public string IsValid() {
			// The ?? chain returns the first non-null reason in this order and skips the later
			// checks, or null when every check passes.
			return ToShearTab().IsValid()
				?? TopPlate.IsValid()
				?? BottomPlate.IsValid()
				?? FlangePlateLengthIsLongerThanBeamOffset();
		}

		/// <summary>
		/// Does this model have any selected sub-elements?
		/// </summary>
		public bool HaveSelection {
			get { return Beam.Selected || Support.Selected || TabWeld.Selected || Tab.Selected || TopPlate.Selected || BottomPlate.Selected; }
		}
		/// <summary>
		/// Unselect everything.
		/// </summary>
		public IModel UnselectAll() {
			// Clears selection by a round trip through a builder, because this model cannot be
			// changed.
			var newShearTab = ToBuilder();
			newShearTab.UnselectAll();
			return newShearTab.ToImmutable();
		}

		/// <summary>
		/// Converts this model to the equivalent shear tab model.
		/// </summary>
		public ShearTab.Model ToShearTab() {
			// The plates are left out, so this model's validity covers only the beam, support, tab
			// weld and tab.
			return new ShearTab.Model(new CopedBeamBuilder(Beam).ToImmutable(), Support, TabWeld, Tab);
		}

		private string FlangePlateLengthIsLongerThanBeamOffset() {
			// The comparison is strict, so a plate exactly as long as the offset passes. With
			// offset 1 and lengths 10.5 and 14.5 it passes; an offset of 12 fails on the top
			// plate.
			if (Beam.Offset > TopPlate.Length || Beam.Offset > BottomPlate.Length) {
				return "Flange plates must be longer than the beam offset.";
			}
			return null;
		}
	}
}
