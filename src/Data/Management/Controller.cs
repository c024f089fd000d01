using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Management
{
    /// <summary>
    /// Runs the application around one open project: start-up, new, open, save and close, the
    /// commands that edit the project with their undo and redo, and the messages to the user
    /// interface.
    /// </summary>
    /// <remarks>
    /// Every command keeps a snapshot of the project as it was, written the way the project file
    /// is. Undo and redo read such a snapshot back as a new project.
    /// </remarks>
    public abstract class Controller<TProject, TChange>
        where TProject : class, IProject<TChange>, IProject
        where TChange : IChange
    {
        #region Fields & Properties

        protected TProject mCurrentProject;
        protected IMessageBroadcaster<TChange> mUI;
        protected ProjectFile mProjectFile;
        protected IUserMetrics mUserMetrics;

        private string mFullFileName;
        private bool mIsDirty;
        private readonly Stack<Step> mUndo = new Stack<Step>();
        private readonly Stack<Step> mRedo = new Stack<Step>();

        /// <summary>
        /// A command as undo or redo keeps it: its name and the project on the other side of it.
        /// </summary>
        private sealed class Step
        {
            public Step(string name, byte[] snapshot)
            {
                Name = name;
                Snapshot = snapshot;
            }

            public string Name { get; }
            public byte[] Snapshot { get; }
        }

        /// <param name="extension">The project file's extension, with its dot.</param>
        protected Controller(string extension)
        {
            mProjectFile = new ProjectFile((stream, writeLayout) => Write(stream, writeLayout, 0), Read,
                extension, $"{ProductName} project file", ProductName, MajorVersion);
        }

        /// <summary>
        /// The running product and its major version (Product.Information); headless, where the
        /// program never set it, those of the assembly that holds the project classes.
        /// </summary>
        public static string ProductName => Product.Information?.Name ??
            typeof(TProject).Assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product;

        public static int MajorVersion => Product.Information?.MajorVersion ?? typeof(TProject).Assembly.GetName().Version.Major;

        public bool IsProjectOpen => mCurrentProject != null;

        /// <summary>
        /// The file's name, or null when the project has never been saved.
        /// </summary>
        public string CurrentFileName => mFullFileName == null ? null : Path.GetFileName(mFullFileName);

        public string FullFileName => mFullFileName;

        /// <summary>
        /// The names of the commands that can be undone, newest first.
        /// </summary>
        public IEnumerable<string> UndoItems => mUndo.Select(s => s.Name);

        /// <summary>
        /// The names of the commands that can be redone, next first.
        /// </summary>
        public IEnumerable<string> RedoItems => mRedo.Select(s => s.Name);

        private IMessenger Messenger => mUI as IMessenger;

        #endregion

        #region Hooks

        protected abstract TProject MakeProject();
        protected abstract TChange MakeProjectChange();
        protected abstract TChange MakeDataChange();
        protected abstract TChange MakeSaveChange();
        protected abstract bool InitializeData();
        protected abstract void LoadSettings();
        protected abstract void SaveSettings();

        /// <summary>
        /// Writes the current project as the file holds it.
        /// </summary>
        protected abstract void Write(BinaryWriter stream, bool writeLayout, int filter);

        protected abstract void Write(TProject project, BinaryWriter stream, bool writeLayout);

        /// <summary>
        /// Reads a project written by Write and makes it the current one.
        /// </summary>
        /// <returns>null, or why it failed.</returns>
        protected abstract string Read(BinaryReader stream);

        protected abstract string GetLastOpenPath();
        protected abstract void SetLastOpenPath(string path);

        /// <summary>
        /// Forgets what belonged to the closed project: its file and its undo and redo.
        /// </summary>
        protected virtual void ResetProjectData()
        {
            mFullFileName = null;
            mIsDirty = false;
            mUndo.Clear();
            mRedo.Clear();
        }

        /// <summary>
        /// Reopens what a crash saved, else opens the project named on the command line.
        /// </summary>
        protected virtual LaunchAction ProcessCommandLine(string[] args) =>
            CheckCrashProtection() ?? CheckProjectOpen(args) ?? LaunchAction.Normal;

        #endregion

        #region Startup

        public void SetUI(IMessageBroadcaster<TChange> ui)
        {
            mUI = ui;
        }

        /// <summary>
        /// Loads the data and the settings, then acts on the command line (args may be null).
        /// </summary>
        public LaunchAction Startup(string[] args)
        {
            if (!InitializeData())
            {
                return LaunchAction.Exit;
            }
            LoadSettings();
            return ProcessCommandLine(args);
        }

        /// <summary>
        /// Runs each loading step in turn and tells the user of every error.
        /// </summary>
        /// <returns>false when an error is fatal.</returns>
        protected bool InitializeData(params Func<IReadOnlyList<BaseDataError>>[] steps)
        {
            var errors = steps.SelectMany(step => step() ?? Array.Empty<BaseDataError>()).ToList();
            foreach (var error in errors)
            {
                Log.Error(error.ToString());
                BroadcastMessage(error.ToString());
            }
            return !errors.Any(e => e.IsFatal);
        }

        /// <summary>
        /// Printing goes through the report viewer's own dialog, which finds the printers itself,
        /// so there is nothing to load here.
        /// </summary>
        protected IReadOnlyList<BaseDataError> InitPrinters() => Array.Empty<BaseDataError>();

        /// <summary>
        /// Opens a project file given alone on the command line.
        /// </summary>
        protected LaunchAction? CheckProjectOpen(string[] args)
        {
            if (args?.Length != 1 || !mProjectFile.IsProjectPath(args[0]) || !File.Exists(args[0]))
            {
                return null;
            }
            OpenProject(args[0], false);
            return LaunchAction.Normal;
        }

        #endregion

        #region Crash

        private static string CrashFolder => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ProductName ?? "IXRARIX");

        /// <summary>
        /// The project files opened or saved last, for the start screen and the ribbon.
        /// </summary>
        public RecentFileList RecentFiles { get; } = new RecentFileList(Path.Combine(CrashFolder, "RecentFiles.txt"));

        private string RecoveryPath => Path.Combine(CrashFolder, "Recovered" + mProjectFile.Extension);

        /// <summary>
        /// Writes a crash report and keeps the open project where the next start finds it.
        /// </summary>
        public void ReportCrash(Exception e)
        {
            Log.Error($"{ProductName} crashed: {e}");
            try
            {
                Directory.CreateDirectory(CrashFolder);
                File.WriteAllText(Path.Combine(CrashFolder, "CrashReport.txt"),
                    $"{ProductName} {MajorVersion}{Environment.NewLine}{DateTime.Now:u}{Environment.NewLine}{e}");
                if (IsProjectOpen)
                {
                    mProjectFile.Write(RecoveryPath, false);
                }
            }
            catch (Exception reportError)
            {
                // The program is going down already; a report that cannot be written is only logged.
                Log.Error($"Crash report not written: {reportError.Message}");
            }
        }

        /// <summary>
        /// After a crash, offers the project it kept. The recovered project opens without a file
        /// name, so saving asks where.
        /// </summary>
        protected LaunchAction? CheckCrashProtection()
        {
            string path = RecoveryPath;
            if (!File.Exists(path))
            {
                return null;
            }

            LaunchAction? result = null;
            if (Messenger?.AskQuestion("{0} closed unexpectedly. Open the project it was working on?", ProductName) == true &&
                OpenProject(path, true))
            {
                mIsDirty = true;
                result = LaunchAction.Normal;
            }
            File.Delete(path);
            return result;
        }

        #endregion

        #region New, Open, Save & Close

        /// <summary>
        /// Closes the open project (asking to save) and starts a new one.
        /// </summary>
        /// <returns>false when the user kept the open project.</returns>
        public bool NewProject()
        {
            if (!CloseProject(ProjectFile.CloseOption.AskToSave))
            {
                return false;
            }
            mCurrentProject = MakeProject();
            BroadcastProjectChange();
            mCurrentProject.RestartAllWork();
            return true;
        }

        /// <summary>
        /// Closes the open project (asking to save) and opens the file.
        /// </summary>
        /// <param name="asUntitled">Open a copy without its file name (an example or a recovered
        /// project), so saving asks where and the file itself stays as it is.</param>
        /// <param name="allowLoadNews">Kept for the callers; there is no news to load.</param>
        /// <param name="silent">Failure is returned and logged, not shown.</param>
        public bool OpenProject(string path, bool asUntitled, bool allowLoadNews = true, bool silent = false)
        {
            if (!CloseProject(ProjectFile.CloseOption.AskToSave))
            {
                return false;
            }

            string error = mProjectFile.Read(path);
            if (error != null)
            {
                mCurrentProject = null;
                Log.Warning(error);
                if (!silent)
                {
                    Messenger?.BroadcastFailure(error);
                }
                BroadcastProjectChange();
                return false;
            }

            if (!asUntitled)
            {
                mFullFileName = path;
                SetLastOpenPath(Path.GetDirectoryName(Path.GetFullPath(path)));
                SaveSettings();
                RecentFiles.Add(path);
            }
            BroadcastProjectChange();
            mCurrentProject.RestartAllWork();
            return true;
        }

        /// <summary>
        /// Saves to the project's file, or asks where when it has none or it is of another format
        /// (an older one that was opened and converted).
        /// </summary>
        public bool SaveProject() =>
            mFullFileName == null || !mProjectFile.IsProjectPath(mFullFileName) ? SaveProjectAs() : SaveProjectAs(mFullFileName);

        /// <summary>
        /// Saves to the given path, or to one the user picks when it is null.
        /// </summary>
        public bool SaveProjectAs(string path = null)
        {
            if (!IsProjectOpen)
            {
                return false;
            }
            path = path ?? mProjectFile.AskSavePath(GetLastOpenPath());
            if (path == null)
            {
                return false;
            }

            string error = mProjectFile.Write(path, true);
            if (error != null)
            {
                Log.Warning(error);
                Messenger?.BroadcastFailure(error);
                return false;
            }

            mFullFileName = path;
            mIsDirty = false;
            SetLastOpenPath(Path.GetDirectoryName(Path.GetFullPath(path)));
            SaveSettings();
            RecentFiles.Add(path);
            mUI.BroadcastChangeMessage(MakeSaveChange());
            return true;
        }

        /// <summary>
        /// Closes the open project. With AskToSave and unsaved changes the user chooses to save,
        /// to drop the changes or to keep the project open. With none open, what belonged to the
        /// last one is forgotten all the same, so the next project starts afresh.
        /// </summary>
        /// <returns>false when the project stays open.</returns>
        public bool CloseProject(ProjectFile.CloseOption option)
        {
            if (!IsProjectOpen)
            {
                ResetProjectData();
                return true;
            }

            if (option == ProjectFile.CloseOption.AskToSave && mIsDirty)
            {
                int? choice = Messenger?.AskMultipleChoice(
                    $"Save the changes to {CurrentFileName ?? "the project"}?", new[] { "Save", "Don't Save", "Cancel" });
                if (choice == null || choice == 2 || (choice == 0 && !SaveProject()))
                {
                    return false;
                }
            }

            mCurrentProject.StopAllWork();
            mCurrentProject = null;
            ResetProjectData();
            BroadcastProjectChange();
            return true;
        }

        #endregion

        #region Commands, Undo & Redo

        /// <param name="startsProject">The command is the project's start, made right after
        /// NewProject: it leaves nothing to undo back to.</param>
        protected bool Command<T>(string name, Func<T, TChange> f, T a, bool startsProject = false) =>
            Run(name, () => f(a), !startsProject);

        protected bool Command<T1, T2>(string name, Func<T1, T2, TChange> f, T1 a, T2 b) =>
            Run(name, () => f(a, b));

        /// <param name="level">What the command touches. Undo restores the whole project whatever
        /// the level.</param>
        protected bool Command<T1, T2, T3>(UndoRedoLevel level, string name, Func<T1, T2, T3, TChange> f, T1 a, T2 b, T3 c) =>
            Run(name, () => f(a, b, c));

        /// <summary>
        /// Runs an edit of the open project. On success it can be undone and the change goes to
        /// the user interface; on failure the user is told and the project is put back as it was.
        /// </summary>
        private bool Run(string name, Func<TChange> edit, bool undoable = true)
        {
            Debugging.AssertCondition(IsProjectOpen, $"no project open for {name}");
            if (!IsProjectOpen)
            {
                return false;
            }

            byte[] before = Snapshot();
            TChange change = edit();
            if (change.HasError)
            {
                Messenger?.BroadcastFailure(change.ErrorMsg);
                Restore(before);
                return false;
            }

            if (undoable)
            {
                mUndo.Push(new Step(name, before));
            }
            mRedo.Clear();
            mIsDirty = true;
            mUI.BroadcastChangeMessage(change);
            return true;
        }

        /// <summary>
        /// Undoes the newest count commands.
        /// </summary>
        public void Undo(int count) => Move(mUndo, mRedo, count);

        /// <summary>
        /// Redoes the next count undone commands.
        /// </summary>
        public void Redo(int count) => Move(mRedo, mUndo, count);

        /// <summary>
        /// Each step taken moves to the other stack with the project on this side of it, and the
        /// project on the far side of the last one becomes current.
        /// </summary>
        private void Move(Stack<Step> from, Stack<Step> to, int count)
        {
            if (!IsProjectOpen || count < 1 || count > from.Count)
            {
                return;
            }

            byte[] state = Snapshot();
            for (int i = 0; i < count; ++i)
            {
                Step step = from.Pop();
                to.Push(new Step(step.Name, state));
                state = step.Snapshot;
            }
            mIsDirty = true;
            Restore(state);
        }

        private byte[] Snapshot()
        {
            using (var memory = new MemoryStream())
            {
                using (var writer = new BinaryWriter(memory))
                {
                    Write(mCurrentProject, writer, false);
                }
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Reads the snapshot back as the current project and runs its work.
        /// </summary>
        private void Restore(byte[] snapshot)
        {
            TProject previous = mCurrentProject;
            previous.StopAllWork();
            string error;
            using (var reader = new BinaryReader(new MemoryStream(snapshot)))
            {
                error = Read(reader);
            }
            if (error != null)
            {
                Log.Error(error);
                mCurrentProject = previous;
            }
            BroadcastProjectChange();
            mCurrentProject.JumpAll(previous);
        }

        public void UnselectAll()
        {
            if (IsProjectOpen)
            {
                mUI.BroadcastChangeMessage(mCurrentProject.UnselectAllData());
            }
        }

        #endregion

        #region Messages

        protected void BroadcastChangeMessage(TChange change) => mUI.BroadcastChangeMessage(change);

        protected void BroadcastProjectChange() => mUI.BroadcastChangeMessage(MakeProjectChange());

        protected void BroadcastMessage(string message) => Messenger?.BroadcastMessage("{0}", message);

        protected void BroadcastBusy(bool busy)
        {
            if (busy)
            {
                mUI.BroadcastBusy(false);
            }
            else
            {
                mUI.BroadcastReady();
            }
        }

        #endregion
    }
}
