/*
 * Gives remote clients a view of the host's drives, folders and task libraries, and loads task
 * classes for the service. GetFiles walks the .dll and .exe files directly inside a folder, loads
 * each into the current AppDomain and reports types deriving directly from TaskBase. LoadTask then
 * creates one such class by name from a file. In GetDirectories, GetFiles and LoadTask, failures
 * become null or partial results rather than exceptions; GetFiles and LoadTask also log them
 * through LogManagement.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

namespace Autorun
{
    /// <summary>
    /// Implements some utility functions to read/manage drives and folders.
    /// This class cannot be inherited.
    /// </summary>
    [Serializable]
    public sealed class IOAccessManagement : MarshalByRefObject
    {
        #region "Singleton"
        private static IOAccessManagement _instance = new IOAccessManagement();
        public static IOAccessManagement Instance
        {
            get { return _instance; }
        }
        #endregion
        #region "Public methods"
        public string[] GetDrives()
        {
            // Only the names cross to a remote manager, because Mono cannot serialize a DriveInfo.
            DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            // Each name is a drive root, such as "C:\" on Windows or "/" on Unix.
            return Array.ConvertAll(drives, drive => drive.Name);
        }
        public string[] GetDirectories(string path)
        {
            // Lists only the immediate subfolders, as full paths. Any exception, such as a missing
            // folder or denied access, gives null rather than an empty array, so callers must test
            // for null.
            try
            {
                return Directory.GetDirectories(path);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Maps each task type's full name to the name of the module it came from; a name found
        /// again in a later file overwrites the earlier entry. Only files at the top level of path
        /// are scanned, with the extension compared regardless of case. Whatever was collected
        /// before an outer failure is still returned.
        /// </summary>
        public SortedList<string, string> GetFiles(string path)
        {
            SortedList<string, string> libraries = new SortedList<string, string>();
            Module[] modules;

            try
            {
                string[] files = Directory.GetFiles(path);
                foreach (string filename in files)
                {
                    if (Path.GetExtension(filename).ToLower() == ".dll" || Path.GetExtension(filename).ToLower() == ".exe")
                    {
                        if (Path.GetFileName(filename).ToLower() != "autorun.framework.dll") // this dll does not contains tasks implementation
                        {
                            Assembly assembly;
                            Type[] types;
                            try
                            {
                                // LoadFrom loads into the current AppDomain, where the assembly
                                // stays for the life of the domain, so each scan keeps the
                                // libraries it opened loaded. A file that is not a .NET assembly
                                // throws, and is logged and skipped.
                                assembly = Assembly.LoadFrom(filename);
                                modules = assembly.GetModules();
                            }
                            catch (Exception ex)
                            {
                                LogManagement.Instance.AddEntry(SeverityLevels.Error, string.Format("Error in IOAccessManagement::GetFiles({0})", path), ex);
                                modules = null;
                            }
                            if (modules != null)
                            {
                                foreach (Module module in modules)
                                {
                                    // A library whose types cannot all load is logged, and the scan goes on
                                    // with the types that did load (none where Mono says only which file
                                    // is missing).
                                    try
                                    {
                                        types = module.GetTypes();
                                    }
                                    catch (Exception ex)
                                    {
                                        LogManagement.Instance.AddEntry(SeverityLevels.Error, string.Format("Error in IOAccessManagement::GetFiles({0})", path), ex);
                                        // ReflectionTypeLoadException still carries the types that
                                        // loaded, with null entries for those that failed; any
                                        // other exception leaves nothing for this module.
                                        types = (ex is ReflectionTypeLoadException) ? ((ReflectionTypeLoadException)ex).Types : new Type[0];
                                    }
                                    foreach (Type type in types)
                                    {
                                        // Only direct subclasses match, because the base type's
                                        // full name is compared as text. A class deriving from
                                        // another TaskBase subclass is not listed, while a
                                        // TaskBase loaded from a different copy of the framework
                                        // still matches by name.
                                        if (type != null && type.BaseType != null && type.BaseType.ToString() == typeof(TaskBase).ToString())
                                            libraries[type.ToString()] = module.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManagement.Instance.AddEntry(SeverityLevels.Error, string.Format("Error in IOAccessManagement::GetFiles({0})", path), ex);
            }
            return libraries;
        }
        #endregion

        #region "Methods for internal use"
        /// <summary>
        /// Loads the specified task.
        /// </summary>
        internal TaskBase LoadTask(string fileName, string assemblyName, string className)
        {
            TaskBase task;
            // assemblyName appears only in the error log. The class is looked up by className,
            // which CreateInstance matches as a case-sensitive full name including its namespace.
            if (!File.Exists(fileName))
            {
                LogManagement.Instance.AddEntry(SeverityLevels.Error, string.Format("The specified library cannot be found:\n[{0}]", fileName), null);
                task = null;
            }
            else
            {
                try
                {
                    Assembly library = Assembly.LoadFrom(fileName);
                    object instance = library.CreateInstance(className);
                    // CreateInstance returns null when no type has that name, and the cast then
                    // leaves task null; the throw below sends that case into the same
                    // log-and-return-null path. A found type that is not a TaskBase throws
                    // InvalidCastException here and ends the same way.
                    task = (TaskBase)instance;
                    if (task == null)
                        throw (new Exception(string.Format("The specified class couldn't be found:\n[{0}]", className)));
                }
                catch (Exception ex)
                {
                    LogManagement.Instance.AddEntry(SeverityLevels.Error, string.Format("Error while trying to load task (filename: \"{0}\", assembly name: \"{1}\", class name: \"{2}\")", fileName, assemblyName, className), ex);
                    task = null;
                }
            }
            return task;
        }
        #endregion
    }
}
