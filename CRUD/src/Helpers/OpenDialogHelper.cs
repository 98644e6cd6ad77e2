/*
 * Lets the user pick one existing file through a Windows open dialog and returns its whole text.
 * Errors are written to a shared logger instead of being thrown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CTSModel.Models.Logger;

namespace CRUD.Helpers
{
    public class OpenDialogHelper
    {
        static DefaultLogger _logger = new DefaultLogger();

        public OpenDialogHelper()
        {
        }

        /// <summary>
        /// Returns the file's text. Cancel and any failure both give an empty string,
        /// so callers cannot tell them from an empty file.
        /// </summary>
        public static string GetFileContentFromOpenDialog(string extension, string filter)
        {
            string filecontent;
            try
            {
                // CheckFileExists makes the dialog itself refuse names of files that do not exist,
                // and Multiselect off allows at most one file.
                OpenFileDialog fileDialog = new OpenFileDialog()
                {
                    Multiselect = false,
                    DefaultExt = extension,
                    Filter = filter,
                    ShowReadOnly = false,
                    CheckFileExists = true
                };
                // ShowDialog needs an STA thread; on any other thread it throws, and the catch
                // below returns an empty string.
                DialogResult res = fileDialog.ShowDialog();
                // Only Cancel skips reading; any other result, such as OK, reads the chosen file.
                if (res == DialogResult.Cancel)
                {
                    filecontent = "";
                }
                else
                {
                    filecontent = File.ReadAllText(fileDialog.FileName);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                filecontent = "";
                return filecontent;
            }
            return filecontent;
        }
    }
}
