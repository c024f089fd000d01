/*
 * Keeps a single process-wide list of user-defined loads, read from user data, and lets callers
 * query it by source or name. Adding or deleting a load rewrites the whole list to an XML file.
 * LoadDatabase must run once before DB is used. The remaining classes are read-only display
 * objects for seismic results: design category values, the vertical distribution of forces per
 * level (also exported as a data table), and the building period. Their attributes drive how
 * UIObject shows each property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;

using IXRARIX.Core;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;

using System.Xml.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Licensing;

namespace IXRARIX.Data.Load.ASCE7 {
	public class UserLoadDatabase : BaseDatabase {
		/// <summary>
		/// Holds only loads from user data, since SetData ignores everything else. It keeps
		/// insertion order, and SaveChanges writes the loads back in that order.
		/// </summary>
		private readonly List<UserLoad> mLoads;

		/// <summary>
		/// The file that SaveChanges writes to. It is set from the file SetData read, or to a
		/// default in ReadDatabase. While it is null, changes stay in memory only.
		/// </summary>
		private FileInfo mDataPath;

		/// <summary>
		/// The single instance, created by LoadDatabase; DB asserts that it exists before returning
		/// it.
		/// </summary>
		private static UserLoadDatabase mDB;
		public static UserLoadDatabase DB {
			get {
				Debugging.AssertObject(mDB, "Must load User Load database before using them.");
				return mDB;
			}
		}
		private UserLoadDatabase() : base("User Loads") {

			mLoads = new List<UserLoad>();
			mDataPath = null;
		}
		/// <summary>
		/// Asserts that nothing is loaded yet, then creates the instance and returns whatever
		/// errors the base reading reports. Calling it twice trips the assertion.
		/// </summary>
		public static IReadOnlyList<BaseDataError> LoadDatabase() {
			Debugging.AssertCondition(mDB == null, "User Loads have already been loaded.");
			mDB = new UserLoadDatabase();
			return mDB.ReadDatabase();
		}


		#region "Protected"
		/// <summary>
		/// Does nothing, so read errors never change how the database is closed.
		/// </summary>
		protected override void SetNeedToClose(IEnumerable<BaseDataError> errors) {

		}
		/// <summary>
		/// Non-user data is skipped. The legacy-format check runs once per file and applies to
		/// every element in it. Distinct removes duplicates only within this file, not against
		/// loads already in mLoads from earlier calls.
		/// </summary>
		protected override void SetData(bool user, XElement xdata, FileInfo fileInfo) {
			if(!user) {
				return;
			}
			mDataPath = fileInfo;
			var isLegacyFormat = UserLoad.IsLegacyFormat(xdata);
			mLoads.AddRange(xdata.Elements("UserLoad").Select(l => new UserLoad(l, isLegacyFormat)).Distinct());
		}
		/// <summary>
		/// Non-user reads return an empty list without reading anything. After the user read, a
		/// default file path is built in case no user file supplied one, so later saves still have
		/// a target.
		/// </summary>
		protected override List<BaseDataError> ReadDatabase(bool user) {
			if(!user) {
				return new List<BaseDataError>();
			}
			var errors = base.ReadDatabase(user: true);

			if(mDataPath == null) {
				mDataPath = new FileInfo(GetDirectory(true).FullName + "//UserLoads.xml");
			}
			return errors;
		}
		#endregion

		#region Properties
		public override int ItemCount => mLoads.Count;
		public IReadOnlyList<UserLoad> AllLoads => mLoads;
		/// <summary>
		/// Each access runs a fresh filter over mLoads, so results reflect any adds or deletes made
		/// since.
		/// </summary>
		public IReadOnlyList<UserLoad> DeadLoads => mLoads.Where(l => l.Source == LoadSource.Dead_Loads).Execute();
		public IReadOnlyList<UserLoad> LiveLoads => mLoads.Where(l => l.Source == LoadSource.Live_Loads).Execute();
		public IReadOnlyList<UserLoad> LoadsBySource(LoadSource ls) => mLoads.Where(l => l.Source == ls).Execute();
		public UserLoad FindLoadByName(UserLoad load) => FindLoadByName(load.Source, load.Name);
		/// <summary>
		/// Names match case-insensitively under the current culture and only within one source. The
		/// same name may therefore exist under two sources. Returns null when nothing matches.
		/// </summary>
		public UserLoad FindLoadByName(LoadSource loadSource, string loadName) => mLoads.FirstOrDefault(l => l.Source == loadSource && string.Equals(l.Name, loadName, StringComparison.CurrentCultureIgnoreCase));
		#endregion

		#region Add & Delete
		/// <summary>
		/// Returns null on success, otherwise a message for the user. Replacement runs first, so a
		/// same-named load the user agrees to replace is deleted and saved. Only then does CanAdd
		/// reject exact duplicates. Example: replacing "Roof" under dead loads saves once on delete
		/// and again on add.
		/// </summary>
		public string AddLoad(UserLoad load) {
			var replaceMessage = ReplaceExisting(load);
			if(replaceMessage != null) {
				return replaceMessage;
			}
			var addMessage = CanAdd(load);
			if(addMessage != null) {
				return addMessage;
			}
			mLoads.Add(load);
			SaveChanges();
			return null;
		}
		public bool DeleteLoad(UserLoad load) {
			// Removes every entry for which == with load is true, and saves only when at least one
			// was removed.
			if(mLoads.RemoveAll(l => l == load) > 0) {
				SaveChanges();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Returns null when there is no same-named load, or when the user agrees to replace it and
		/// it is deleted. Otherwise it returns the reason the add must stop.
		/// </summary>
		private string ReplaceExisting(UserLoad load) {
			var found = FindLoadByName(load);
			if(found == null) {
				return null;
			}
			// Checked before prompting: if some other load equals the new one, replacing the named
			// load would still leave a duplicate. So the add is refused without asking.
			if(mLoads.Any(l => !ReferenceEquals(l, found) && l == load)) {
				return "A load with the same definition already exists.";
			}
			// Blocks for a yes/no answer. Declining changes nothing and returns guidance instead.
			if(!MessageBoxLink.AskYesOrNo("A load with this name already exists. Would you like to replace it?", Product.Information.Name)) {
				return "Please change the name or delete the corresponding load before adding a load with the same name.";
			}
			// This delete also rewrites the file, before the new load is added.
			if(!DeleteLoad(found)) {
				return "Failed to delete the current load.";
			}
			return null;
		}
		private string CanAdd(UserLoad load) {
			// Runs after any replacement, so it catches a load equal to the new one under a
			// different name.
			if(!mLoads.Any(l => l == load)) {
				return null;
			}
			return "A load with the same definition already exists.";
		}
		#endregion



		/// <summary>
		/// Rebuilds the entire file from mLoads and overwrites it. It does nothing while no path is
		/// known.
		/// </summary>
		private void SaveChanges() {
			if(mDataPath == null) {
				return;
			}
			var userLoadsElement = new XElement("UserLoads");

			// A fixed version number written as the first child of the root.
			userLoadsElement.Add(new XElement("Version", 20_20_11_05));

			foreach(var ul in mLoads) {
				var loadElement = new XElement("UserLoad");
				var nameElement = new XElement("Name", ul.Name);
				// The source is stored by its helper name, and Magnitude is written under the
				// element name TotalLoad.
				var sourceElement = new XElement("Source", LoadUtilities.LoadHelperSourceName(ul.Source));
				var magnitudeElment = new XElement("TotalLoad", ul.Magnitude);
				loadElement.Add(nameElement);
				loadElement.Add(sourceElement);
				loadElement.Add(magnitudeElment);

				// The projection is lazy; it is enumerated when passed to Add just below.
				var clElements = ul.Components.Select(l => {
					var componentElement = new XElement("Load");
					componentElement.Add(new XElement("Name", l.Name));
					componentElement.Add(new XElement("Magnitude", l.Magnitude));
					return componentElement;
				});
				var contributingLoads = new XElement("ContributingLoads");
				contributingLoads.Add(clElements);

				loadElement.Add(contributingLoads);

				userLoadsElement.Add(loadElement);
			}

			var xdoc = new XDocument(userLoadsElement);
			xdoc.Save(mDataPath.FullName);

		}
	}

	/// <summary>
	/// Immutable seismic design values set once in the constructor. The Fv footnote is kept out of
	/// the property list and shown only inside Fv's display text.
	/// </summary>
	[DisplayName("Seismic Design Category")]
	public class DesignCategory : UIObject {
		private string mFvFootnote;

		public DesignCategory(double fa, double fv, string fvFootnote, double sms, double sm1, double sds, double sd1, string risk, SeismicDesignCategory sdc, SeismicDesignCategory sdcShort, SeismicDesignCategory sdcLong) {
			Fa = fa;
			Fv = fv;
			mFvFootnote = fvFootnote;
			SMS = sms;
			SM1 = sm1;
			SDS = sds;
			SD1 = sd1;
			RiskCategory = risk;
			SDC = sdc;
			SDC_Short = sdcShort;
			SDC_Long = sdcLong;
		}

		#region Maximum Considered Earthquake
		[Category("Maximum Considered Earthquake")]
		[Units(ETUnit.UNITLESS_UNIT)]
		[DisplayName("Fa")]
		[Description("The short-period site coefficient.")]
		public double Fa {
			get;
		}

		[Category("Maximum Considered Earthquake")]
		[Units(ETUnit.UNITLESS_UNIT)]
		[DisplayName("Fv")]
		[Description("The long-period site coefficient.")]
		public double Fv { get; }

		[Category("Maximum Considered Earthquake")]
		[Units(ETUnit.UNITLESS_UNIT)]
		[DisplayName("SMs, g")]
		[Description("The site modified maximum considered earthquake spectral response acceleration at short periods, 5% damped.")]
		public double SMS { get; }

		[Category("Maximum Considered Earthquake")]
		[Units(ETUnit.UNITLESS_UNIT)]
		[DisplayName("SM1, g")]
		[Description("The site modified maximum considered earthquake spectral response acceleration at a 1-second period, 5% damped.")]
		public double SM1 { get; }
		#endregion

		#region Design Spectral Response
		[Category("Design Spectral Response")]
		[Units(ETUnit.UNITLESS_UNIT)]
		[DisplayName("SDs, g")]
		[Description("The design spectral response acceleration at short periods, 5% damped.")]
		public double SDS { get; }
		[Category("Design Spectral Response")]
		[Units(ETUnit.UNITLESS_UNIT)]
		[DisplayName("SD1, g")]
		[Description("The design spectral response acceleration at a 1-second period, 5% damped.")]
		public double SD1 { get; }
		#endregion

		#region Seismic Design Category
		[Category("Seismic Design Category")]
		[DisplayName("Risk Category")]
		[Description("The Risk Category assigned to the structure.")]
		public string RiskCategory { get; }
		[Category("Seismic Design Category")]
		[DisplayName("SDC")]
		[Description("The seismic design category of the structure.")]
		public string SDCDisplay => SDC.GetNiceName();
		[Category("Seismic Design Category")]
		[DisplayName("SDC - Short Period")]
		[Description("The seismic design category of the structure, based on SDs.")]
		public string SDCShortDisplay => SDC_Short.GetNiceName();
		[Category("Seismic Design Category")]
		[DisplayName("SDC - 1-second Period")]
		[Description("The seismic design category of the structure, based on SD1.")]
		public string SDCLongDisplay => SDC_Long.GetNiceName();


		[Browsable(false)]
		public SeismicDesignCategory SDC { get; }
		[Browsable(false)]
		public SeismicDesignCategory SDC_Short { get; }
		[Browsable(false)]
		public SeismicDesignCategory SDC_Long { get; }
		#endregion

		public override string DisplayValue(string propertyName, bool showUnit) {
			var baseDisplay = base.DisplayValue(propertyName, showUnit);
			// Appends the footnote in parentheses, e.g. Fv shown as "1.5" with footnote "a"
			// becomes "1.5 (a)". Other properties use the base text unchanged.
			if(propertyName == nameof(Fv) && !string.IsNullOrWhiteSpace(mFvFootnote)) {
				return baseDisplay + $" ({mFvFootnote})";
			}
			return baseDisplay;
		}

	}
	[DisplayName("Distribution of Forces")]
	public class DistributionOfForces : UIObject {


		/// <summary>
		/// One row of the force distribution. Level is zero-based, while Name counts from one, so
		/// level 0 shows as "Level 1".
		/// </summary>
		public class ForceAtLevel : UIObject {
			public ForceAtLevel(int level, double w, double h, double whk, double cv, double f) {
				Name = $"Level {level + 1}";
				Level = level;
				W = w;
				H = h;
				WHk = whk;
				Cv = cv;
				F = f;
			}
			[Description("The level within the structure.")]
			public string Name { get; }
			[Browsable(false)]
			public int Level { get; }
			[DisplayName("wx")]
			[Description("The portion of the total effective seismic weight at each level.")]
			[Units(ETUnit.FORCE_UNIT)]
			public double W { get; }
			[DisplayName("hx")]
			[Description("The height from the base to the indicated level.")]
			[Units(ETUnit.LENGTH_LARGE_UNIT)]
			public double H { get; }
			[DisplayName("wx*hx^k")]
			[Description("The numerator of the Cvx factor at the indicated level.")]
			[Units(ETUnit.UNITLESS_UNIT)]
			public double WHk { get; }
			[DisplayName("Cvx")]
			[Description("The vertical distribution factor, Cvx, at the indicated level.")]
			[Units(ETUnit.UNITLESS_UNIT)]
			public double Cv { get; }
			[DisplayName("Fx")]
			[Description("The laterial seismic force at the indicated level.")]
			[Units(ETUnit.FORCE_UNIT)]
			[Format(ETUnitFormat.NICE_UNIT, numSigDigits: -1)]
			public double F { get; }
		}
		/// <summary>
		/// Forces are ordered by Level descending so the top level comes first. The ordering is
		/// deferred, so each enumeration sorts the passed list again.
		/// </summary>
		public DistributionOfForces(double t, double k, double baseShear, double sum_whk, IReadOnlyList<ForceAtLevel> forces) {
			T = t;
			Kexponent = k;
			V = baseShear;
			SumWHk = sum_whk;
			mForces = forces.OrderByDescending(f => f.Level);
		}

		[Units(ETUnit.TIME_UNIT)]
		[DisplayName("Period, T")]
		[Description("The approximate fundamental period of the structure.")]
		public double T { get; }

		[Units(ETUnit.UNITLESS_UNIT)]
		[DisplayName("k")]
		[Description("The distribution exponent based on the structure's period.")]
		public double Kexponent { get; }

		[Units(ETUnit.FORCE_UNIT)]
		[DisplayName("Seismic Base Shear, V")]
		[Description("The total design seismic shear force at the base of the structure.")]
		public double V { get; }
		[Units(ETUnit.UNITLESS_UNIT)]
		[DisplayName("Sum( wi*hi^k )")]
		[Description("The denominator of the Cvx factor.")]
		public double SumWHk { get; }

		private readonly IOrderedEnumerable<ForceAtLevel> mForces;
		[Browsable(false)]
		public IOrderedEnumerable<ForceAtLevel> Forces => mForces;

		/// <summary>
		/// Puts every property under one heading, whatever its name.
		/// </summary>
		public override string Category(string propertyName) => "Distribution of Forces";

		/// <summary>
		/// Rows follow the order of Forces, top level first.
		/// </summary>
		public DataTable GetForcesTable() {
			return Utilities.GetDataTable("Vertical Distribution of Forces", TableColumns, Forces.Select(SingleRow));
		}

		/// <summary>
		/// Column order must match the cell order in SingleRow, since cells are paired with columns
		/// by index.
		/// </summary>
		private static IReadOnlyList<Data.Report.ITableColumn> TableColumns => new Data.Report.TableColumn[] {
				new Data.Report.TableColumn("Name", null, showInReport: true, isOutputColumn: false),
				new Data.Report.TableColumn("wx", ETUnit.FORCE_UNIT, showInReport: true, isOutputColumn: false),
				new Data.Report.TableColumn("hx", ETUnit.LENGTH_LARGE_UNIT, showInReport: true, isOutputColumn: false),
				new Data.Report.TableColumn("wx*hx^k", ETUnit.UNITLESS_UNIT, showInReport: true, isOutputColumn: false),
				new Data.Report.TableColumn("Cv", ETUnit.UNITLESS_UNIT, showInReport: true, isOutputColumn: false),
				new Data.Report.TableColumn("Force", ETUnit.FORCE_UNIT, showInReport: true, isOutputColumn: false),

			};
		private static Data.Report.TableCell[] SingleRow(ForceAtLevel f) {
			// c advances once per cell, so the i-th cell uses the i-th column. A new column needs
			// a new cell at the same position.
			int c = 0;
			return new Data.Report.TableCell[] {
					new Data.Report.TableCell(TableColumns[c++], f.Name, ""),
					new Data.Report.TableCell(TableColumns[c++], f.W, ""),
					new Data.Report.TableCell(TableColumns[c++], f.H, ""),
					new Data.Report.TableCell(TableColumns[c++], f.WHk, ""),
					new Data.Report.TableCell(TableColumns[c++], f.Cv, ""),
					new Data.Report.TableCell(TableColumns[c++], f.F, ""),
				};
		}

	}

	/// <summary>
	/// Stores the calculation mode's name as text rather than the enum, together with the computed
	/// period Ta.
	/// </summary>
	[DisplayName("Building Period")]
	public class Period : UIObject {
		public Period(PeriodCalculation mode, double ta) {
			Mode = mode.Name();
			Ta = ta;
		}

		[Category("Building Period")]
		[DisplayName("Calculation Mode")]
		[Description("The method used to calculate the approximate fundamental period of the structure.")]
		public string Mode { get; }
		[Category("Building Period")]
		[Units(ETUnit.TIME_UNIT)]
		[DisplayName("Period, Ta")]
		[Description("The approximate fundamental period of the structure.")]
		public double Ta { get; }

	}



}
