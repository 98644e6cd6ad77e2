/*
 * Watches one file for creation, deletion, renaming and edits, and re-raises each through a
 * matching event with a FileChangeEventArgs. CheckFileChange must be called first: it builds a
 * FileSystemWatcher for name.format in the given or current folder and sends every watcher event
 * to OnChanged. OnChanged reads the file, drops repeated or empty edit notifications by comparing
 * the text with the last text it saw, then dispatches by change type. The watcher and file name
 * are static and shared by every instance, while the last-seen text belongs to each instance.
 */
using System;
using System.IO;
using CRUD.Core;

namespace CRUD.Helpers.FileUpdateChecker
{
    public class FileEventHelper
    {
        public event CreateFile Create;
        public event RemoveFile Remove;
        public event RenameFile Rename;
        public event UpdateFile Update;

        /// <summary>
        /// Static, so every thread locks the same object; it guards only the first creation in
        /// Instance.
        /// </summary>
        private static object _lock = new object();
        private string _filecontent = "";

        private static string FileFormat { get; set; }
        private static string FileName { get; set; }

        private static FileEventHelper _instance;
        private static FileSystemWatcher _watcher;


        public static FileEventHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one waited.
                        if (_instance == null)
                        {
                            _instance = new FileEventHelper();
                        }
                    }
                }
                return _instance;
            }
        }

        public FileEventHelper()
        {
        }


        /// <summary>
        /// Runs when either name or format is non-empty. Each call replaces the shared watcher.
        /// </summary>
        public void CheckFileChange(string name, string format, string path = "")
        {
            if (string.IsNullOrEmpty(name) == false ||
                string.IsNullOrEmpty(format) == false)
            {
                FileName = name;
                FileFormat = format;
                // Disposing the old watcher stops its events, so only the latest name and folder
                // are watched.
                _watcher?.Dispose();
                // With name "config" and format "cfn" the filter is "config.cfn"; an empty path
                // falls back to the current directory.
                _watcher = new FileSystemWatcher(
                    string.IsNullOrEmpty(path) ? Environment.CurrentDirectory + "\\" : path,
                    name + "." + FileFormat)
                {
                    NotifyFilter = NotifyFilters.LastAccess | NotifyFilters.LastWrite |
                                   NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.CreationTime
                };
                _watcher.Changed += OnChanged;
                _watcher.Renamed += OnChanged;
                _watcher.Created += OnChanged;
                _watcher.Deleted += OnChanged;
                _watcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// FileSystemWatcher raises this on a thread-pool thread, so subscribers run off the UI
        /// thread.
        /// </summary>
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            var filecont = FileHelper.ReadStringFile(e.FullPath);
            // Editors often raise several Changed events per save; identical or empty content is
            // skipped so subscribers get one event per real change.
            if (e.ChangeType == WatcherChangeTypes.Changed && filecont == _filecontent) return;
            if (e.ChangeType == WatcherChangeTypes.Changed && string.IsNullOrEmpty(filecont)) return;
            if (e.Name == FileName)
            {
                System.Console.WriteLine(@"File: " + e.FullPath + @" " + e.ChangeType);
            }
            switch (e.ChangeType)
            {
                case WatcherChangeTypes.Created:
                    Create?.Invoke(source, new FileChangeEventArgs(e.ChangeType, Path.GetDirectoryName(e.FullPath), e.Name));
                    break;
                case WatcherChangeTypes.Deleted:
                    Remove?.Invoke(source, new FileChangeEventArgs(e.ChangeType, Path.GetDirectoryName(e.FullPath), e.Name));
                    break;
                case WatcherChangeTypes.Changed:
                    Update?.Invoke(source, new FileChangeEventArgs(e.ChangeType, Path.GetDirectoryName(e.FullPath), e.Name)
                    {
                        Content = filecont
                    });
                    break;
                case WatcherChangeTypes.Renamed:
                    // e is a rename here, but only the new name is passed on; the old name is
                    // dropped.
                    Rename?.Invoke(source, new FileChangeEventArgs(e.ChangeType, Path.GetDirectoryName(e.FullPath), e.Name));
                    break;
                default:
                    break;
            }
            // Also updated after create, delete and rename events, so the next edit is compared
            // with whatever was read last.
            _filecontent = filecont;
        }
    }
}
