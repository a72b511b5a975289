// Stand-in of the Synergy server's script engine: dispatches Executor calls to the stand-in classes, answers settings, records log messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace SynergyServer
{
    public static class Engine
    {
        static readonly Dictionary<string, string> _settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Every message the scripts logged, in order, as "Level: message".</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Every call that reached the engine, as "Class::Method(Type, ...)".</summary>
        public static readonly List<string> Calls = new List<string>();

        /// <summary>The method a host passes to SynergyServerScripting.Executor.SetScriptEngine.</summary>
        public static MethodInfo RunMethod
        {
            get { return typeof(Engine).GetMethod("Run"); }
        }

        /// <summary>
        /// Reads "Name=Value" lines (blank lines and lines starting with # are skipped); names match
        /// without regard to case, as the server's settings table does.
        /// </summary>
        public static void LoadSettings(string path)
        {
            foreach (string line in File.ReadAllLines(path))
            {
                string l = line.Trim();
                int eq = l.IndexOf('=');
                if (l.Length == 0 || l.StartsWith("#") || eq < 1)
                    continue;
                _settings[l.Substring(0, eq).Trim()] = l.Substring(eq + 1).Trim();
            }
        }

        /// <summary>
        /// The SQLite file behind Databases.Create: the "Database" setting, else one temporary file
        /// for the whole process.
        /// </summary>
        public static string DatabasePath
        {
            get
            {
                string path = GetSetting("Database");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "synergy-standin-" + System.Diagnostics.Process.GetCurrentProcess().Id + ".db");
                    SetSetting("Database", path);
                }
                return path;
            }
        }

        public static void SetSetting(string name, string value)
        {
            _settings[name] = value;
        }

        public static string GetSetting(string name)
        {
            string value;
            return _settings.TryGetValue(name, out value) ? value : null;
        }

        public static void Record(string level, string message)
        {
            lock (Log) Log.Add(level + ": " + message);
        }

        /// <summary>
        /// The engine method: finds the public static method of that name and exact parameter types
        /// on the stand-in class named class_name, and returns what it returns.
        /// </summary>
        public static object Run(string class_name, string method_name, Type[] types, object[] args)
        {
            lock (Calls) Calls.Add(class_name + "::" + method_name + "(" + string.Join(", ", Array.ConvertAll(types, t => t.Name)) + ")");

            Type cls = typeof(Engine).Assembly.GetType(class_name);
            if (cls == null)
                throw new NotSupportedException(class_name + " is not part of this server stand-in");
            MethodInfo method = cls.GetMethod(method_name, BindingFlags.Public | BindingFlags.Static, null, types, null);
            if (method == null)
                throw new NotSupportedException(class_name + "::" + method_name + " with these parameter types is not part of this server stand-in");
            try
            {
                return method.Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
