/*
 * Opens a project file for a validation run, first force-closing any project already open without
 * asking. The file extension picks the loader: ".xml" makes a new project whose connection type
 * comes from peeking at the file, ".vcbp" and ".vcst" go through the legacy loader, and any other
 * file goes through the standard open. Each path returns null on success or an error message
 * otherwise. AddCommands registers the analyze and limit-state actions with the validator.
 */
using IXRARIX.UI.Validation;
using IXRARIX.Data.Management;

namespace IXRARIX.VAConnect.Validation {
	public static class ValidationActions {
		#region Open
		public static string Open(string filePath) {
			// If the close fails, the method returns before any open is attempted.
			if (!ClosePrevious()) return "Failed to close previous project.";
			if (filePath.EndsWith(".xml")) return OpenXML(filePath);
			if (filePath.EndsWith(".vcbp") || filePath.EndsWith(".vcst")) return OpenLegacy(filePath);
			// The flags passed here are not explained by the shown code.
			if (!VAC.Controller.OpenProject(filePath, false, false, true)) return "Failed to open project.";
			return null;
		}

		#region Open Helpers
		private static bool ClosePrevious() {
			return VAC.Controller.CloseProject(ProjectFile.CloseOption.SilentForceClose);
		}
		private static string OpenXML(string filePath) {
			var conn = VAC.PeakType(filePath); //connection doesn't necessarily match extension (dmg or dmx, vcbp or vcst)
			// The import only runs after the new project is created, so a failed creation stops
			// the load.
			if (!VAC.Controller.NewProject(conn) || !VAC.Controller.ImportFromXML(filePath)) {
				return "Failed to open project.";
			}
			return null;
		}
		private static string OpenLegacy(string filePath) {
			// Any other extension reaching here is ".vcst", so it maps to ShearTab.
			var conn = filePath.EndsWith(".vcbp") ? Connection.BasePlate : Connection.ShearTab;
			if (!VAC.Controller.OpenLegacy(conn, filePath)) return "Failed to open project.";
			return null;
		}
		#endregion
		#endregion

		#region Add Commands to the Validator
		public static void AddCommands() {
			Validator.Process.AddAction(new AnalyzeAction());
			Validator.Process.AddAction(new LimitStateAction());
		}
		#endregion
	}
}
