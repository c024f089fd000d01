/*
 * Acts as a singleton messenger for validation runs in place of an interactive UI. Only change
 * messages reach listeners, through MessageEvent. Failure, status, busy and ready broadcasts are
 * dropped. Modifier keys always read as released, and UI state read and write do nothing. Any call
 * that would need a user answer or a visibility check throws IXRARIXException naming the method.
 */
using System;
using IXRARIX.Data.Management;
using IXRARIX.Core.Utility;
using System.IO;
using IXRARIX.Data.Preferences;
using IXRARIX.Data;

namespace IXRARIX.VAConnect.Validation {
	public class ValidationUI : IMessageBroadcaster<Change>, IMessenger {
		public static ValidationUI Instance { get { return instance; } }
		/// <summary>
		/// The static readonly initializer creates the single instance once, and the private
		/// constructor blocks any other.
		/// </summary>
		private static readonly ValidationUI instance = new ValidationUI();
		private ValidationUI() { /*singleton c'tor*/ }

		#region Messaging
		public event EventHandler<Change> MessageEvent;
		public void BroadcastChangeMessage(Change change) {
			// With no subscribers, the null-conditional call skips the broadcast instead of
			// throwing.
			MessageEvent?.Invoke(this, change);
		}
		public void BroadcastFailure(string message) {
		}
		public void BroadcastMessage(string format, params object[] args) {
		}
		public void BroadcastBusy(bool expectLong) {
		}
		public void BroadcastReady() {
		}
		#endregion

		#region Attributes
		/// <summary>
		/// Code that branches on modifier keys always takes the no-key path.
		/// </summary>
		public bool IsControlKeyDown { get { return false; } }
		public bool IsShiftKeyDown { get { return false; } }
		#endregion

		#region Interface Member Functions
		public void ReadUI(BinaryReader stream) { }
		public void WriteUI(BinaryWriter stream) { }

		public void ShowPreferencesUI(UserPreferences prefs, UserPreferences settings) {
			//should never get called during validation - throw
			throw new IXRARIXException(Msg("ShowPreferencesUI"));
		}
		public bool AskQuestion(string format, params object[] args) {
			//should never get called during validation - throw
			throw new IXRARIXException(Msg("AskQuestion"));
		}
		public int? AskMultipleChoice(string question, string[] options) {
			//should never get called during validation - throw
			throw new IXRARIXException(Msg("AskMultipleChoice"));
		}
		public bool IsObjectVisible(BaseData dataItem) {
			//should never get called during validation - throw
			throw new IXRARIXException(Msg("IsObjectVisible"));
		}
		/// <summary>
		/// For example, Msg("AskQuestion") yields "Shouldn't call AskQuestion during validation."
		/// </summary>
		private string Msg(string funcName) {
			return "Shouldn't call " + funcName + " during validation.";
		}
		public bool IsVisibleForDelete(BaseData dataItem) {
			//should never get called during validation -  throw
			throw new IXRARIXException(Msg("IsVisibleForDelete"));
		}
		#endregion
	}
}
