using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using CRUD.Helpers;
using CRUD.Util;
using CTSModel.Models.App;
using CTSModel.Models.Blocks;
using CTSModel.Models.Condition;
using CTSModel.Models.FolderAndFile;
using CTSModel.Models.Indicators;
using CTSModel.Models.Logger;

namespace CRUD.Core
{
    /// <summary>
    /// The program's files. The program works in the terminal's MQL4\Files folder (the current
    /// directory): indicators in Save\indicators, blocks in Save\blocks, presets and settings in
    /// Settings; the library goes to MQL4\Libraries. Everything is JSON through ObjectConverter.
    /// Folders are created when first written.
    /// </summary>
    public static class FileHelper
    {
        static DefaultLogger _logger = new DefaultLogger();

        const string IndicatorFormat = ".its";
        const string BlockFormat = ".bcf";
        const string IndicatorFilter = "Индикатор ITS (*.its)|*.its";
        const string BlockFilter = "Блок ITS (*.bcf)|*.bcf";

        #region Directories

        /// <summary>
        /// The terminal's MQL4\Files folder, which is the current directory, with a closing
        /// backslash. isTester gives the Strategy Tester's files folder (tester\files of the
        /// terminal's data folder) instead.
        /// </summary>
        public static string GetMtFilesDirectoryITS(bool isTester)
        {
            string files = Environment.CurrentDirectory + "\\";
            if (!isTester)
                return files;
            return GetParent(GetParent(Environment.CurrentDirectory)) + "\\tester\\files\\";
        }

        /// <summary>
        /// Same folders as GetMtFilesDirectoryITS.
        /// </summary>
        public static string GetMtFilesDirectory(bool isTester)
        {
            return GetMtFilesDirectoryITS(isTester);
        }

        /// <summary>
        /// The terminal's MQL4\Libraries folder (beside MQL4\Files), with a closing backslash. It
        /// may not exist; callers check before writing.
        /// </summary>
        public static string GetMtLibraresDirectoryITS()
        {
            return GetParent(Environment.CurrentDirectory) + "\\Libraries\\";
        }

        /// <summary>
        /// Same folder as GetMtLibraresDirectoryITS.
        /// </summary>
        public static string GetMtLibraresDirectory()
        {
            return GetMtLibraresDirectoryITS();
        }

        public static void CreateITSIndicatorsDirectory()
        {
            Directory.CreateDirectory(GetIndicatorsDirectory());
        }

        /// <summary>
        /// The path relative to the MQL4\Files folder (Save\indicators\A\rsi.its), as the
        /// terminal side opens it. A path outside that folder is returned as it is.
        /// </summary>
        public static string GetITSIndicatorDirectory(string path)
        {
            string files = GetMtFilesDirectoryITS(false);
            if (path != null && path.StartsWith(files, StringComparison.OrdinalIgnoreCase))
                return path.Substring(files.Length);
            return path;
        }

        #endregion

        #region Safe I/O

        /// <summary>
        /// The text of the file, or an empty string when it is missing or cannot be read. Reads
        /// while other programs hold the file open; never throws (runs on a watcher thread).
        /// </summary>
        public static string ReadStringFile(string path)
        {
            try
            {
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read,
                    FileShare.ReadWrite | FileShare.Delete))
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return "";
            }
        }

        /// <summary>
        /// Writes the text over the file; the folder must exist. An .mq4 file gets a UTF-8 mark
        /// so that the editor of the terminal reads Cyrillic text right. Never throws.
        /// </summary>
        public static bool SaveSafety(string path, string content)
        {
            try
            {
                bool mark = path.EndsWith(".mq4", StringComparison.OrdinalIgnoreCase);
                System.IO.File.WriteAllText(path, content, new UTF8Encoding(mark));
                return true;
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Deletes the file if it is there; true when no file is left. Never throws.
        /// </summary>
        public static bool DeleteSafety(string path)
        {
            try
            {
                if (System.IO.File.Exists(path))
                    System.IO.File.Delete(path);
                return !System.IO.File.Exists(path);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return false;
            }
        }

        #endregion

        #region Blocks, user indicators, groups

        /// <summary>
        /// A block (.bcf) or block-constructor preset (.set); null when it cannot be read.
        /// </summary>
        public static Block GetBlockConstructorSettings(string path)
        {
            return ReadFile<Block>(path);
        }

        /// <summary>
        /// The stored user block with this ScreenName (Save\blocks\&lt;screenName&gt;.bcf), or null.
        /// </summary>
        public static Block GetItsUserIndicator(string screenName)
        {
            string path = GetMtFilesDirectoryITS(false) + "Save\\blocks\\" + screenName + BlockFormat;
            if (!System.IO.File.Exists(path))
                return null;
            return GetBlockConstructorSettings(path);
        }

        /// <summary>
        /// Every user indicator of Save\blocks\user (.ind); files that cannot be read are skipped.
        /// </summary>
        public static List<UserIndicator> GetUserIndicatosITS()
        {
            var indicators = new List<UserIndicator>();
            string path = GetMtFilesDirectoryITS(false) + "Save\\blocks\\user";
            if (Directory.Exists(path))
            {
                foreach (string file in Directory.GetFiles(path, "*.ind"))
                {
                    var indicator = ReadFile<UserIndicator>(file);
                    if (indicator != null)
                        indicators.Add(indicator);
                }
            }
            return indicators;
        }

        /// <summary>
        /// The block groups (Save\blocks\group.json); null when they cannot be read.
        /// </summary>
        public static List<BlockGroup> GetBlockGroupSettings(string path)
        {
            return ReadFile<List<BlockGroup>>(path);
        }

        /// <summary>
        /// Writes all block groups to Save\blocks\group.json.
        /// </summary>
        public static bool SaveITSGroupBlock(IEnumerable<BlockGroup> groups)
        {
            string path = GetMtFilesDirectoryITS(false) + "Save\\blocks";
            return WriteFile(path, "group.json", groups);
        }

        #endregion

        #region Saved ITS indicators

        /// <summary>
        /// The tree of Save\indicators for an empty path (its root has a null Path), otherwise
        /// the tree of the given folder. Never null.
        /// </summary>
        public static Folder GetITSSavedIndicatoFolders(string path)
        {
            if (!string.IsNullOrEmpty(path))
                return GetFolder(path);

            var root = GetFolder(GetIndicatorsDirectory());
            root.Path = null;
            return root;
        }

        /// <summary>
        /// The tree of Save\templates (its root has a null Path).
        /// </summary>
        public static Folder GetITSTemplatesFolders()
        {
            var root = GetFolder(GetMtFilesDirectoryITS(false) + "Save\\templates");
            root.Path = null;
            return root;
        }

        /// <summary>
        /// The indicators saved directly in Save\indicators.
        /// </summary>
        public static List<SaveCollection> GetSettingsListITS()
        {
            return GetSettingsList(GetIndicatorsDirectory(), false, new List<SaveCollection>());
        }

        /// <summary>
        /// Every indicator saved under rootPath (Save\indicators when null), sub-folders
        /// included; each has Patn set to its file.
        /// </summary>
        public static List<SaveCollection> GetNestedSettingsListITS(string rootPath = null)
        {
            return GetSettingsList(rootPath ?? GetIndicatorsDirectory(), true, new List<SaveCollection>());
        }

        /// <summary>
        /// One saved indicator (.its) with Patn set to the file and the indicators of its limits
        /// typed again; null when it cannot be read.
        /// </summary>
        public static SaveCollection GetApplicationSettingsITS(string path)
        {
            var collection = ReadFile<SaveCollection>(path);
            if (collection != null)
            {
                collection.Patn = path;
                SetIndicators(collection);
            }
            return collection;
        }

        /// <summary>
        /// Writes &lt;folderPath&gt;\&lt;name&gt;.its (the folder is created if needed) and gives the
        /// collection that name.
        /// </summary>
        public static bool SaveITSIndicatorFile(string name, SaveCollection collection, string folderPath)
        {
            collection.Name = name;
            return WriteFile(folderPath.TrimEnd('\\'), name + IndicatorFormat, collection);
        }

        /// <summary>
        /// Copies the saved indicators and blocks into the Strategy Tester's files folder, which
        /// only sees that folder. True when there is no tester folder.
        /// </summary>
        public static bool SaveITSIndicatorTesterFiles()
        {
            string tester = GetMtFilesDirectoryITS(true);
            if (!Directory.Exists(tester))
                return true;

            string files = GetMtFilesDirectoryITS(false);
            try
            {
                foreach (string folder in new[] { "Save\\indicators", "Save\\blocks" })
                {
                    if (Directory.Exists(files + folder))
                        Microsoft.VisualBasic.FileIO.FileSystem.CopyDirectory(files + folder, tester + folder, true);
                }
                return true;
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Copies the file to &lt;destFolderPath&gt;\&lt;name&gt;.its (Save\indicators when
        /// destFolderPath is empty), over a file of that name. False when the file would be copied
        /// onto itself or the copy fails.
        /// </summary>
        public static bool CopyITSFileToFolder(string sourceFilePath, string destFolderPath, string name)
        {
            string folder = string.IsNullOrEmpty(destFolderPath) ? GetIndicatorsDirectory() : destFolderPath;
            string dest = folder + "\\" + name + IndicatorFormat;
            try
            {
                if (SamePath(sourceFilePath, dest))
                    return false;
                Directory.CreateDirectory(folder);
                System.IO.File.Copy(sourceFilePath, dest, true);
                return true;
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Deletes a saved indicator; true when the file is gone.
        /// </summary>
        public static bool DeleteSettingsITS(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            return DeleteSafety(path);
        }

        /// <summary>
        /// Deletes a folder of saved indicators with all it holds; true when it is gone. False
        /// for a null path (the root).
        /// </summary>
        public static bool DeleteSettingsFolderITS(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;
            try
            {
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
                return !Directory.Exists(path);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return false;
            }
        }

        #endregion

        #region Import and export

        /// <summary>
        /// An indicator chosen in an open dialog; null on cancel or unreadable content.
        /// </summary>
        public static SaveCollection LoadITS()
        {
            var collection = FromText<SaveCollection>(OpenDialogHelper.GetFileContentFromOpenDialog(IndicatorFormat, IndicatorFilter));
            if (collection != null)
                SetIndicators(collection);
            return collection;
        }

        /// <summary>
        /// Saves the indicator where the user chooses; nameCallback gets the chosen name.
        /// </summary>
        public static void SaveITS(SaveCollection collection, string name, Action<string> nameCallback = null)
        {
            SaveDialogHelper.SaveFileWithSaveDialog(ObjectConverter.TypeToString(collection), name,
                IndicatorFormat, IndicatorFilter, nameCallback);
        }

        /// <summary>
        /// A block chosen in an open dialog; null on cancel or unreadable content.
        /// </summary>
        public static Block LoadBlockITS()
        {
            return FromText<Block>(OpenDialogHelper.GetFileContentFromOpenDialog(BlockFormat, BlockFilter));
        }

        public static void SaveBlockITS(Block block, string name)
        {
            SaveDialogHelper.SaveFileWithSaveDialog(ObjectConverter.TypeToString(block), name,
                BlockFormat, BlockFilter);
        }

        /// <summary>
        /// A code block chosen in an open dialog; null on cancel or unreadable content.
        /// </summary>
        public static Block LoadCodeIndicatorITS()
        {
            return LoadBlockITS();
        }

        public static void SaveUserIndicatorITS(Block block, string name)
        {
            SaveBlockITS(block, name);
        }

        #endregion

        #region Presets

        /// <summary>
        /// Every preset of the kind's type (Settings\&lt;type&gt;\*.set); empty when there is none.
        /// </summary>
        public static List<T> LoadIndicatorSettingsITS<T>(T kind) where T : Indicator
        {
            return ReadFiles<T>(GetSettingsDirectory(typeof(T).Name));
        }

        /// <summary>
        /// Stores the indicator as the preset name of its type (UserName takes the name); the
        /// same name overwrites.
        /// </summary>
        public static bool SaveIndicatorSettingITS<T>(T indicator, string name) where T : Indicator
        {
            indicator.UserName = name;
            return WriteFile(GetSettingsDirectory(typeof(T).Name), name + FileConst.IndicatorSettingsFormat, indicator);
        }

        /// <summary>
        /// True only when a preset of the kind's type with this name was deleted.
        /// </summary>
        public static bool DeleteIndicatorSettingsITS<T>(string userName, T kind) where T : Indicator
        {
            return DeleteFile(GetSettingsDirectory(typeof(T).Name), userName);
        }

        /// <summary>
        /// Every block-constructor preset (Settings\BlocksConstructor\*.set).
        /// </summary>
        public static List<Block> LoadUserIndicatorSettingsITS()
        {
            return ReadFiles<Block>(GetSettingsDirectory("BlocksConstructor"));
        }

        public static bool SaveUserIndicatorSettingITS(Block block, string name)
        {
            return WriteFile(GetSettingsDirectory("BlocksConstructor"), name + FileConst.IndicatorSettingsFormat, block);
        }

        /// <summary>
        /// True only when the preset was deleted.
        /// </summary>
        public static bool DeleteUserIndicatorSettingsITS(string name)
        {
            return DeleteFile(GetSettingsDirectory("BlocksConstructor"), name);
        }

        #endregion

        #region Application settings

        /// <summary>
        /// The saved application settings (Settings\settings.ini), or the defaults. Never null.
        /// </summary>
        public static ApplicationSettings GetAppSettingsITS()
        {
            string path = GetMtFilesDirectoryITS(false) + "Settings\\settings" + FileConst.ApplicationSettingsFormat;
            return ReadFile<ApplicationSettings>(path) ?? new ApplicationSettings();
        }

        public static bool SaveAppSettingsITS(ApplicationSettings settings)
        {
            return WriteFile(GetMtFilesDirectoryITS(false) + "Settings",
                "settings" + FileConst.ApplicationSettingsFormat, settings);
        }

        #endregion

        #region Private

        static string GetParent(string path)
        {
            var parent = Directory.GetParent(path);
            return parent == null ? path.TrimEnd('\\') : parent.FullName;
        }

        static string GetIndicatorsDirectory()
        {
            return GetMtFilesDirectoryITS(false) + "Save\\indicators";
        }

        static string GetSettingsDirectory(string name)
        {
            return GetMtFilesDirectoryITS(false) + "Settings\\" + name;
        }

        /// <summary>
        /// The last part of a path written with either separator.
        /// </summary>
        static string GetName(string path)
        {
            return path.Substring(path.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        }

        static bool SamePath(string first, string second)
        {
            return string.Equals(Path.GetFullPath(first).Replace('/', '\\'),
                Path.GetFullPath(second).Replace('/', '\\'), StringComparison.OrdinalIgnoreCase);
        }

        static T FromText<T>(string text) where T : class
        {
            if (string.IsNullOrEmpty(text))
                return null;
            try
            {
                return ObjectConverter.StringToType<T>(text);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return null;
            }
        }

        static T ReadFile<T>(string path) where T : class
        {
            if (!System.IO.File.Exists(path))
                return null;
            return FromText<T>(ReadStringFile(path));
        }

        /// <summary>
        /// Every readable .set file of the folder; an empty list when there is none.
        /// </summary>
        static List<T> ReadFiles<T>(string folder) where T : class
        {
            var list = new List<T>();
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*" + FileConst.IndicatorSettingsFormat))
                {
                    var item = ReadFile<T>(file);
                    if (item != null)
                        list.Add(item);
                }
            }
            return list;
        }

        static bool WriteFile<T>(string folder, string fileName, T value)
        {
            try
            {
                Directory.CreateDirectory(folder);
                return SaveSafety(folder + "\\" + fileName, ObjectConverter.TypeToString(value));
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                return false;
            }
        }

        static bool DeleteFile(string folder, string name)
        {
            string path = folder + "\\" + name + FileConst.IndicatorSettingsFormat;
            return System.IO.File.Exists(path) && DeleteSafety(path);
        }

        /// <summary>
        /// Adds the readable .its files of the folder (and of its sub-folders when nested).
        /// </summary>
        static List<SaveCollection> GetSettingsList(string folder, bool nested, List<SaveCollection> list)
        {
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*" + IndicatorFormat))
                {
                    var collection = GetApplicationSettingsITS(folder + "\\" + GetName(file));
                    if (collection != null)
                        list.Add(collection);
                }
                if (nested)
                {
                    foreach (string directory in Directory.GetDirectories(folder))
                        GetSettingsList(folder + "\\" + GetName(directory), true, list);
                }
            }
            return list;
        }

        /// <summary>
        /// JSON gives every indicator back as a UserIndicator; each limit's indicator is built
        /// again as the class its Name stands for.
        /// </summary>
        static void SetIndicators(SaveCollection collection)
        {
            foreach (var condition in new[] { collection.ConditionLimitBuy, collection.ConditionLimitSell })
            {
                if (condition == null)
                    continue;
                foreach (var limits in new[] { condition.BlockLimitStart, condition.BlockLimitEnd })
                {
                    if (limits == null)
                        continue;
                    foreach (var limit in limits)
                    {
                        if (limit.StartBlock != null && limit.StartBlock.Indicator != null)
                            limit.StartBlock.Indicator = BlockHelper.GetIndicator(limit.StartBlock.Indicator);
                    }
                }
            }
        }

        /// <summary>
        /// The folder with its sub-folders and .its files. Folder and file paths are full, folder
        /// paths without a closing backslash, file names without extension; Folders and Files stay
        /// null when there are none.
        /// </summary>
        static Folder GetFolder(string path)
        {
            var folder = new Folder() { Name = GetName(path), Path = path };
            if (!Directory.Exists(path))
                return folder;

            foreach (string directory in Directory.GetDirectories(path))
            {
                if (folder.Folders == null)
                    folder.Folders = new ObservableCollection<Folder>();
                folder.Folders.Add(GetFolder(path + "\\" + GetName(directory)));
            }
            foreach (string file in Directory.GetFiles(path, "*" + IndicatorFormat))
            {
                if (folder.Files == null)
                    folder.Files = new ObservableCollection<CTSModel.Models.FolderAndFile.File>();
                string name = GetName(file);
                folder.Files.Add(new CTSModel.Models.FolderAndFile.File()
                {
                    Name = Path.GetFileNameWithoutExtension(name),
                    Path = path + "\\" + name
                });
            }
            return folder;
        }

        #endregion
    }
}
