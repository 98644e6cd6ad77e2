/*
 * Copies files and folders through the Visual Basic file-system API, which shows the Windows
 * progress and error dialogs to the user. Any exception is shown in a message box and never
 * reaches the caller. CopyFiles loops over CopyFile, so one failed file does not stop the rest.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;

namespace CRUD.Core
{
    public class FileCopyHelper
    {
        public static void CopyFile(string source, string dest)
        {
            try
            {
                // AllDialogs lets the user cancel, and a cancel arrives as an exception that the
                // catch below shows.
                FileSystem.CopyFile(source, dest, UIOption.AllDialogs);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        public static void CopyDirectory(string source, string dest)
        {
            try
            {
                FileSystem.CopyDirectory(source, dest, UIOption.AllDialogs);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Copies each file under its own name into the dest folder.
        /// </summary>
        public static void CopyFiles(string[] sourceFilesPath, string dest)
        {
            if (sourceFilesPath == null) return;
            foreach (string file in sourceFilesPath)
            {
                // For example "C:\in\a.txt" with dest "D:\out" is copied to "D:\out\a.txt".
                CopyFile(file, Path.Combine(dest, Path.GetFileName(file)));
            }
        }
    }
}
