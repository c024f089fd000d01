/*
 * Holds five immutable counts of result locations, one per member load category, and
 * ResultLocations picks one by ETMemberType. New instances come from the constructor, from the
 * With methods that each replace one count, or from reading the versioned binary record that Write
 * produces. Counts are kept as int but stored on disk as Int16. IsValid checks that each count
 * lies between 3 and 201, and equality compares all five.
 */
using System;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.FEA {
	public sealed class AnalysisPerformance {

		/// <summary>
		/// Every category uses 201, the largest value IsValid accepts.
		/// </summary>
		public static readonly AnalysisPerformance Default = new AnalysisPerformance(201, 201, 201, 201, 201);

		#region ctors

		public AnalysisPerformance(int noLoads,int fullSpanLoads, int partialSpanLoads, int concentratedLoads, int timeHistory) {

			this.mNoLoads = noLoads;
			this.mFullSpanLoads = fullSpanLoads;
			this.mPartialSpanLoads = partialSpanLoads;
			this.mConcentratedLoads = concentratedLoads;
			this.mTimeHistory = timeHistory;
		}

		public AnalysisPerformance( BinaryReader stream) {

			// CheckVersion reads the leading version stamp. Records stamped 20140923 or earlier
			// have a base-data block before the counts, and it must be read first or the Int16
			// reads would start at the wrong position.
			int version = ReadFile.CheckVersion(stream, "AnalysisPerformance", 20150521);
			if (version <= 20140923) {
				this.ReadBaseData(stream);
			}
			mNoLoads = stream.ReadInt16();
			mFullSpanLoads = stream.ReadInt16();
			mPartialSpanLoads = stream.ReadInt16();
			mConcentratedLoads = stream.ReadInt16();
			mTimeHistory = stream.ReadInt16();

			// Checks the trailing stamp that Write puts after the counts, so the record starts and
			// ends with the same version.
			ReadFile.DoubleCheckVersion(stream, version);
		}

		#endregion

		#region properties

		public int NoLoads { get => mNoLoads; }

		public int FullSpanLoads { get => mFullSpanLoads; }

		public int PartialSpanLoads { get => mPartialSpanLoads; }

		public int ConcentratedLoads { get => mConcentratedLoads; }

		public int TimeHistoryAnalysis { get => mTimeHistory; }

		#endregion

		/// <summary>
		/// Each With method returns a new instance with one count replaced and the others copied,
		/// leaving the receiver unchanged.
		/// </summary>
		public AnalysisPerformance WithNoLoads( int noLoads) => new AnalysisPerformance(noLoads, this.FullSpanLoads, this.PartialSpanLoads, this.ConcentratedLoads, this.TimeHistoryAnalysis);

		public AnalysisPerformance WithFullSpanLoads(int fullSpanLoads) => new AnalysisPerformance(this.NoLoads, fullSpanLoads, this.PartialSpanLoads, this.ConcentratedLoads, this.TimeHistoryAnalysis);

		public AnalysisPerformance WithPartialSpanLoads(int partialSpanLoads) => new AnalysisPerformance(this.NoLoads, this.FullSpanLoads, partialSpanLoads, this.ConcentratedLoads, this.TimeHistoryAnalysis);

		public AnalysisPerformance WithConcentratedLoads(int concentratedLoads) => new AnalysisPerformance(this.NoLoads, this.FullSpanLoads, this.PartialSpanLoads, concentratedLoads, this.TimeHistoryAnalysis);

		public AnalysisPerformance WithTimeHistory(int timeHistory) => new AnalysisPerformance(this.NoLoads, this.FullSpanLoads, this.PartialSpanLoads, this.ConcentratedLoads, timeHistory);

		/// <summary>
		/// Maps a member's load type to the count for that category. Any other enum value throws.
		/// </summary>
		public int ResultLocations(ETMemberType type){
			switch (type) { 
				case ETMemberType.NOLOAD_MEMBERTYPE:
					return NoLoads;
				case ETMemberType.UNIFORM_MEMBERTYPE:
					return FullSpanLoads;
				case ETMemberType.PARTIAL_MEMBERTYPE:
					return PartialSpanLoads;
				case ETMemberType.POINT_MEMBERTYPE:
					return ConcentratedLoads;
				case ETMemberType.TIMESTEP_MEMBERTYPE:
					return TimeHistoryAnalysis;
				default:
					throw new IXRARIXException("add a new ETMemberType?");
			}
		}



		/// <summary>
		/// Returns the same message for the first count outside 3..201, or null when all five are
		/// in range. For example, NoLoads = 2 fails the first check and the remaining counts are
		/// not examined.
		/// </summary>
		public string? IsValid() {
			if (NoLoads < 3 || NoLoads > 201) { return "Please enter a value between 3 and 201."; }
			if (FullSpanLoads < 3 || FullSpanLoads > 201) { return "Please enter a value between 3 and 201."; }
			if (PartialSpanLoads < 3 || PartialSpanLoads > 201) { return "Please enter a value between 3 and 201."; }
			if (ConcentratedLoads < 3 || ConcentratedLoads > 201) { return "Please enter a value between 3 and 201."; }
			if (TimeHistoryAnalysis < 3 || TimeHistoryAnalysis > 201) { return "Please enter a value between 3 and 201."; }
			return null;
		}
		public void Write( BinaryWriter stream) {
			// The stamp is written before and after the five Int16 counts, which is the layout the
			// reading constructor expects. Int16 holds the whole 3..201 range.
			stream.Write((int)20150521);
			stream.Write((Int16)(this.NoLoads));
			stream.Write((Int16)(this.FullSpanLoads));
			stream.Write((Int16)(this.PartialSpanLoads));
			stream.Write((Int16)(this.ConcentratedLoads));
			stream.Write((Int16)(this.TimeHistoryAnalysis));

			stream.Write((int)20150521);
		}

		/// <summary>
		/// Reads and discards the old base-data fields: an int, a string and a bool, plus a second
		/// bool only when this block's own version is newer than 20140923.
		/// </summary>
		private void ReadBaseData( BinaryReader stream) {
			int version = ReadFile.CheckVersion(stream, "Data", 20150429);
			stream.ReadInt32();
			stream.ReadString();
			stream.ReadBoolean();
			if (version > 20140923) {
				stream.ReadBoolean();
			}
		}

		#region Publics

		public bool Equals(AnalysisPerformance? other) {
			return other != null && NoLoads == other.NoLoads
				&& FullSpanLoads == other.FullSpanLoads
				&& PartialSpanLoads == other.PartialSpanLoads
				&& ConcentratedLoads == other.ConcentratedLoads
				&& TimeHistoryAnalysis == other.TimeHistoryAnalysis;
		}
		public override bool Equals(object? obj) => Equals(obj as AnalysisPerformance);
		/// <summary>
		/// The hash uses only NoLoads. That stays consistent with Equals, because equal instances
		/// must have equal NoLoads.
		/// </summary>
		public override int GetHashCode() => this.NoLoads;

		/// <summary>
		/// ReferenceEquals is used so these checks don't call this operator again. It also makes
		/// two nulls compare equal and one null compare unequal.
		/// </summary>
		public static bool operator ==(AnalysisPerformance? a, AnalysisPerformance? b) {
			if (ReferenceEquals(a, b)) {
				return true;
			}
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) {
				return false;
			}
			return a.Equals(b);
		}

		public static bool operator !=(AnalysisPerformance? a, AnalysisPerformance? b) => !(a == b);


		#endregion


		#region privates

		private readonly int mNoLoads;
		private readonly int mFullSpanLoads;
		private readonly int mPartialSpanLoads;
		private readonly int mConcentratedLoads;
		private readonly int mTimeHistory;

		#endregion
	}
}
