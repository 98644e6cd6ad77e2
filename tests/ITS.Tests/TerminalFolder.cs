using System;
using System.IO;

namespace ITS.Tests
{
    /// <summary>
    /// A fresh temp folder laid out as a terminal's data folder; &lt;tmp&gt;\MQL4\Files is the
    /// current directory while a test runs, as the program expects.
    /// </summary>
    public abstract class TerminalFolder : IDisposable
    {
        readonly string _oldDirectory;
        protected readonly string _root;

        protected TerminalFolder()
        {
            _oldDirectory = Environment.CurrentDirectory;
            _root = Path.Combine(Path.GetTempPath(), "its-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(_root, "MQL4", "Files"));
            Environment.CurrentDirectory = Path.Combine(_root, "MQL4", "Files");
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _oldDirectory;
            Directory.Delete(_root, true);
        }
    }
}
