/*
 * Carries a file-system change to subscribers, plus the file's text, which FileEventHelper fills
 * in only for edits.
 */
using System.IO;

namespace CRUD.Helpers.FileUpdateChecker
{
    public class FileChangeEventArgs : FileSystemEventArgs
    {
        public string Content { get; set; }

        public FileChangeEventArgs(WatcherChangeTypes changeType, string directory, string name)
            : base(changeType, directory, name)
        {
        }
    }
}
