// Stand-in for Windows Installer's session (DTF's Session) as msiexec hands it to a
// custom action: properties, log, database, components, and DoAction, which runs the
// [CustomAction] method of that name as the deferred action it schedules.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

namespace Microsoft.Deployment.WindowsInstaller
{
    public enum ActionResult { Success, UserExit, Failure, Suspend, NotExecuted, SkipRemainingActions }

    public enum InstallState { NotUsed = -7, BadConfig = -6, Incomplete = -5, SourceAbsent = -4, MoreData = -3, InvalidArgument = -2, Unknown = -1, Broken = 0, Advertised = 1, Removed = 1, Absent = 2, Local = 3, Source = 4, Default = 5 }

    public enum InstallMessage { FatalExit = 0, Error = 0x01000000, Warning = 0x02000000, User = 0x03000000, Info = 0x04000000 }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
        public CustomActionAttribute() { }
        public CustomActionAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public class Session
    {
        readonly Dictionary<string, string> mProperties;
        readonly TextWriter mLog;
        readonly Queue<KeyValuePair<string, CustomActionData>> mScript;
        bool mRunning;

        /// <summary>Opens the package for an install, as msiexec does, logging to the given writer.</summary>
        public Session(string packagePath, TextWriter log)
        {
            mLog = log;
            mScript = new Queue<KeyValuePair<string, CustomActionData>>();
            Database = new Database(packagePath);
            mProperties = new Dictionary<string, string>(StringComparer.Ordinal);
            using (var view = Database.OpenView(Database.Tables["Property"].SqlSelectString))
            {
                view.Execute();
                foreach (var record in view)
                    mProperties[(string)record["Property"]] = (string)record["Value"];
            }
            mProperties["OriginalDatabase"] = Path.GetFullPath(packagePath);
            mProperties["DATABASE"] = Path.GetFullPath(packagePath);
            Components = new ComponentInfoCollection(Database);
        }

        /// <summary>The session a custom action is given: an immediate one shares the properties,
        /// a deferred one sees a copy holding its CustomActionData.</summary>
        Session(Session immediate, CustomActionData data, bool deferred)
        {
            mLog = immediate.mLog;
            mScript = immediate.mScript;
            mRunning = true;
            Database = immediate.Database;
            Components = immediate.Components;
            mProperties = deferred ? new Dictionary<string, string>(immediate.mProperties) : immediate.mProperties;
            if (deferred)
                mProperties["CustomActionData"] = data == null ? string.Empty : data.ToString();
        }

        public Database Database { get; private set; }

        public ComponentInfoCollection Components { get; private set; }

        public string this[string property]
        {
            get { string value; return mProperties.TryGetValue(property, out value) ? value : string.Empty; }
            set { mProperties[property] = value ?? string.Empty; }
        }

        public CustomActionData CustomActionData
        {
            get { return new CustomActionData(this["CustomActionData"]); }
        }

        public void Log(string msg)
        {
            mLog.WriteLine(msg);
        }

        public void Log(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        /// <summary>
        /// Only sets the property named after the directory. Windows Installer also checks the path
        /// and updates the target paths of the directory's subdirectories.
        /// </summary>
        public void SetTargetPath(string directory, string path)
        {
            this[directory] = path;
        }

        /// <summary>
        /// Only writes the message type and the record's fields, joined by spaces, to the log.
        /// Nothing is shown and no MessageResult is returned, unlike DTF's Message.
        /// </summary>
        public void Message(InstallMessage messageType, Record record)
        {
            Log("{0}: {1}", messageType, string.Join(" ", record.Fields.Select(f => Convert.ToString(f))));
        }

        public void DoAction(string action)
        {
            DoAction(action, null);
        }

        /// <summary>
        /// Runs a custom action. Called from within a custom action, it schedules the action
        /// as a deferred one, given that data, which runs once the calling action has ended.
        /// </summary>
        public void DoAction(string action, CustomActionData actionData)
        {
            // Every call made while an action runs is queued as deferred, whatever the action's
            // type. Windows Installer runs an immediate action at once.
            if (mRunning)
            {
                Log("Scheduled deferred action: {0}", action);
                mScript.Enqueue(new KeyValuePair<string, CustomActionData>(action, actionData));
                return;
            }
            Run(action, actionData, false);
            while (mScript.Count > 0)
            {
                var deferred = mScript.Dequeue();
                Run(deferred.Key, deferred.Value, true);
            }
        }

        void Run(string action, CustomActionData actionData, bool deferred)
        {
            // Finds the first public static method with this name that carries [CustomAction] in
            // any loaded assembly. The attribute's Name is ignored, unlike the entry-point mapping
            // used by the real installer.
            var method = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == action && m.IsDefined(typeof(CustomActionAttribute), false));
            if (method == null)
                throw new InstallerException("Custom action not found: " + action);
            Log("Action start: {0}", action);
            var result = (ActionResult)method.Invoke(null, new object[] { new Session(this, actionData, deferred) });
            Log("Action ended: {0}. Return value {1}.", action, result);
            if (result != ActionResult.Success)
                mScript.Clear();
        }
    }

    public class ComponentInfo
    {
        /// <summary>
        /// Every component starts as absent, whatever is installed on the machine.
        /// </summary>
        internal ComponentInfo(string name) { Name = name; CurrentState = InstallState.Absent; RequestState = InstallState.Unknown; }

        public string Name { get; private set; }
        public InstallState CurrentState { get; internal set; }
        public InstallState RequestState { get; set; }
    }

    public class ComponentInfoCollection : IEnumerable<ComponentInfo>
    {
        readonly List<ComponentInfo> mComponents = new List<ComponentInfo>();

        internal ComponentInfoCollection(Database database)
        {
            using (var view = database.OpenView(database.Tables["Component"].SqlSelectString))
            {
                view.Execute();
                foreach (var record in view)
                    mComponents.Add(new ComponentInfo((string)record["Component"]));
            }
        }

        public ComponentInfo this[string component]
        {
            get
            {
                var info = mComponents.FirstOrDefault(c => c.Name == component);
                if (info == null)
                    throw new ArgumentOutOfRangeException("component", "Unknown component: " + component);
                return info;
            }
        }

        public IEnumerator<ComponentInfo> GetEnumerator() { return mComponents.GetEnumerator(); }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
