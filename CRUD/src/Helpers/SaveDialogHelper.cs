/*
 * Asks the user where to save text through a Windows save dialog, writes the text there, and
 * reports the chosen name back through an optional callback. Errors are logged, not thrown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CTSModel.Models.Logger;

namespace CRUD.Helpers
{
    public static class SaveDialogHelper
    {
        static DefaultLogger _logger = new DefaultLogger();

        /// <summary>
        /// On cancel or a write failure, nothing is written and the callback is not invoked.
        /// </summary>
        public static void SaveFileWithSaveDialog(string content, string name, string ext, string filter, Action<string> namecallback = null)
        {
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog()
                {
                    FileName = name,
                    DefaultExt = ext,
                    Filter = filter
                };
                DialogResult result = saveFileDialog.ShowDialog();
                if (result == DialogResult.Cancel) return;
                string filename = saveFileDialog.FileName;
                // Replaces any existing file; the dialog's default overwrite prompt lets the user
                // confirm first.
                File.WriteAllText(filename, content);
                // The callback gets the bare name, so "C:\data\Map1.amap" gives "Map1". An
                // exception thrown by the callback is also caught and logged.
                namecallback?.Invoke(Path.GetFileNameWithoutExtension(filename));
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
            }
        }
    }
}
