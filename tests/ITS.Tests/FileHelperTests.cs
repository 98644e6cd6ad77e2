/*
 * Tests FileHelper storage in a fresh temp terminal folder set up by TerminalFolder. The tests
 * cover .its condition files saved and read back, the copy into the tester folder, the folder
 * tree, copy and delete, presets kept per indicator type, block groups and application settings,
 * plus FileCopyHelper and FileEventHelper. The "cwd" collection makes xUnit run these tests one at
 * a time with the other classes in that collection. This matters because the current directory is
 * shared by the whole process.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using CRUD.Core;
using CRUD.Helpers.FileUpdateChecker;
using CTSModel.Models.App;
using CTSModel.Models.Blocks;
using CTSModel.Models.Condition;
using CTSModel.Models.Indicators;
using Xunit;

namespace ITS.Tests
{
    /// <summary>
    /// Storage of the program, in a fresh temp folder laid out as a terminal's data folder
    /// (&lt;tmp&gt;\MQL4\Files is the current directory).
    /// </summary>
    [Collection("cwd")]
    public class FileHelperTests : TerminalFolder
    {
        /// <summary>
        /// The Files folder path from FileHelper. It ends with a separator, since
        /// "Save\\indicators" is appended to it directly.
        /// </summary>
        readonly string _files;
        /// <summary>
        /// Has no trailing separator, so the tests add "\\" before each name.
        /// </summary>
        readonly string _indicators;

        public FileHelperTests()
        {
            _files = FileHelper.GetMtFilesDirectoryITS(false);
            _indicators = _files + "Save\\indicators";
        }

        /// <summary>
        /// Wraps an indicator in a BlockLimit whose start block has the fixed name "block1" and the
        /// indicator's ScreenName. The power is the score that the block adds.
        /// </summary>
        static BlockLimit Limit(Indicator indicator, int power)
        {
            return new BlockLimit()
            {
                StartBlock = new Block() { Name = "block1", ScreenName = indicator.ScreenName, Indicator = indicator },
                StartPower = power
            };
        }

        /// <summary>
        /// Saves a one-RSI condition file as &lt;folder&gt;\&lt;name&gt;.its and stops the test at
        /// once if the save fails.
        /// </summary>
        void SaveIndicator(string folder, string name)
        {
            var collection = new SaveCollection();
            collection.ConditionLimitBuy.BlockLimitStart.Add(Limit(new Rsi(), 1));
            Assert.True(FileHelper.SaveITSIndicatorFile(name, collection, folder));
        }

        [Fact]
        public void SavedIndicator_OpensWithItsListsPowersAndTypedIndicators()
        {
            // The tester copy goes to <root>\tester\files\Save\indicators, next to the MQL4 folder
            // rather than under it.
            Directory.CreateDirectory(Path.Combine(_root, "tester", "files"));
            var collection = new SaveCollection();
            var buy = collection.ConditionLimitBuy;
            buy.BlockLimitStart.Add(Limit(new Rsi() { SettingsParam = "60;14;0", ScreenName = "rsi 14" }, 2));
            buy.BlockLimitStart.Add(Limit(new UserIndicator() { Name = "block7", ScreenName = "mine", Code = "return(true);" }, 1));
            buy.BlockLimitEnd.Add(Limit(new Adx(), 3));
            buy.StartTotalPower = 3;
            buy.EndTotalPower = 2;
            buy.StartPowerEnabled = true;
            // The view model saves an empty side as null.
            collection.ConditionLimitSell = null;

            // The folder built from the current directory here and _indicators must name the same
            // place, because the file is read back through _indicators.
            Assert.True(FileHelper.SaveITSIndicatorFile("rsi", collection, Environment.CurrentDirectory + "\\Save\\indicators\\"));
            // Saving also sets the collection's Name to the file name.
            Assert.Equal("rsi", collection.Name);
            Assert.True(FileHelper.SaveITSIndicatorTesterFiles());
            Assert.True(File.Exists(Path.Combine(_root, "tester", "files", "Save", "indicators", "rsi.its")));

            string path = _indicators + "\\rsi.its";
            var loaded = FileHelper.GetApplicationSettingsITS(path);

            // Patn keeps the path the settings were read from.
            Assert.Equal(path, loaded.Patn);
            Assert.Equal("rsi", loaded.Name);
            var start = loaded.ConditionLimitBuy.BlockLimitStart;
            // The blocks come back as their own classes with their settings, not as bare
            // UserIndicator objects.
            var rsi = Assert.IsType<Rsi>(start[0].StartBlock.Indicator);
            Assert.Equal("60;14;0", rsi.SettingsParam);
            Assert.Equal("rsi 14", rsi.ScreenName);
            Assert.Equal(2, start[0].StartPower);
            Assert.Equal("return(true);", Assert.IsType<UserIndicator>(start[1].StartBlock.Indicator).Code);
            Assert.IsType<Adx>(loaded.ConditionLimitBuy.BlockLimitEnd.Single().StartBlock.Indicator);
            Assert.Equal(3, loaded.ConditionLimitBuy.StartTotalPower);
            Assert.Equal(2, loaded.ConditionLimitBuy.EndTotalPower);
            Assert.True(loaded.ConditionLimitBuy.StartPowerEnabled);
            // EndPowerEnabled was never set, so it reads back as false.
            Assert.False(loaded.ConditionLimitBuy.EndPowerEnabled);
            // The sell side saved as null comes back as an object with empty lists, so callers
            // need no null check.
            Assert.Empty(loaded.ConditionLimitSell.BlockLimitStart);
            Assert.Empty(loaded.ConditionLimitSell.BlockLimitEnd);

            // The nested listing finds just this one file, with the path it was found under.
            Assert.Equal(path, FileHelper.GetNestedSettingsListITS().Single().Patn);
            // A missing file yields null rather than an exception.
            Assert.Null(FileHelper.GetApplicationSettingsITS(_indicators + "\\none.its"));
        }

        /// <summary>
        /// Layout: indicators\a.its, indicators\A\b.its and the empty folders A\B and E.
        /// </summary>
        [Fact]
        public void FolderTree_ShowsFoldersAndFilesOfTheSavedLayout()
        {
            SaveIndicator(_indicators, "a");
            SaveIndicator(_indicators + "\\A", "b");
            Directory.CreateDirectory(_indicators + "\\A\\B");
            Directory.CreateDirectory(_indicators + "\\E");

            // The empty string asks for the root of Save\indicators, whose node has a null Path.
            var root = FileHelper.GetITSSavedIndicatoFolders("");

            Assert.Null(root.Path);
            var a = Assert.Single(root.Files);
            Assert.Equal("a", a.Name);
            Assert.Equal(_indicators + "\\a.its", a.Path);
            var folderA = root.Folders.Single(t => t.Name == "A");
            Assert.Equal(_indicators + "\\A", folderA.Path);
            var b = Assert.Single(folderA.Files);
            Assert.Equal(_indicators + "\\A\\b.its", b.Path);
            // The path is given relative to the Files folder.
            Assert.Equal("Save\\indicators\\A\\b.its", FileHelper.GetITSIndicatorDirectory(b.Path));
            var folderB = Assert.Single(folderA.Folders);
            Assert.Equal(_indicators + "\\A\\B", folderB.Path);
            // A folder without .its files has a null Files list, not an empty one, so callers must
            // check for null.
            Assert.Null(folderB.Files);
            Assert.Null(root.Folders.Single(t => t.Name == "E").Files);
            // The flat list sees only a.its at the top level, while the nested list also finds
            // A\b.its.
            Assert.Single(FileHelper.GetSettingsListITS());
            Assert.Equal(2, FileHelper.GetNestedSettingsListITS().Count);
        }

        [Fact]
        public void CopyAndDelete_ChangeOnlyWhatTheySay()
        {
            SaveIndicator(_indicators, "a");
            string a = _indicators + "\\a.its";
            string text = File.ReadAllText(a);

            // Copying onto an existing file succeeds again and overwrites it, as the second call
            // shows.
            Assert.True(FileHelper.CopyITSFileToFolder(a, _indicators + "\\A", "a"));
            Assert.Equal(text, File.ReadAllText(_indicators + "\\A\\a.its"));
            Assert.True(FileHelper.CopyITSFileToFolder(a, _indicators + "\\A", "a"));
            // Pasting a file into its own folder is a copy onto itself.
            Assert.False(FileHelper.CopyITSFileToFolder(a, null, "a"));
            // The failed self-copy left the source content unchanged.
            Assert.Equal(text, File.ReadAllText(a));

            Assert.True(FileHelper.DeleteSettingsITS(a));
            Assert.False(File.Exists(a));
            // The folder still holds the copied a.its, so the delete removes a non-empty folder.
            Assert.True(FileHelper.DeleteSettingsFolderITS(_indicators + "\\A"));
            Assert.False(Directory.Exists(_indicators + "\\A"));
            // A null folder gives false rather than an exception.
            Assert.False(FileHelper.DeleteSettingsFolderITS(null));
        }

        [Fact]
        public void CopyFiles_CopiesEachFileUnderItsNameIntoTheFolder()
        {
            SaveIndicator(_indicators, "a");
            SaveIndicator(_indicators, "b");
            string target = Path.Combine(_root, "copy");
            Directory.CreateDirectory(target);

            FileCopyHelper.CopyFiles(new[] { _indicators + "\\a.its", _indicators + "\\b.its" }, target);

            // The names are sorted before comparing because Directory.GetFiles gives no fixed
            // order.
            Assert.Equal(new[] { "a.its", "b.its" }, Directory.GetFiles(target).Select(Path.GetFileName).OrderBy(t => t));
        }

        [Fact]
        public void FileEvents_ReportRemoveWithTheFilePath()
        {
            string folder = Path.Combine(_root, "watch");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "config.cfn");
            File.WriteAllText(file, "1");
            var removed = new ManualResetEventSlim();
            string removedPath = null;
            var events = new FileEventHelper();
            // The watcher raises events on another thread. The handler stores the path and signals
            // the event so the test thread can wait for it. It is attached before the watch starts
            // and before the delete, so the removal is not missed.
            events.Remove += (s, e) => { removedPath = e.FullPath; removed.Set(); };
            events.CheckFileChange("config", "cfn", folder);

            File.Delete(file);

            // The 10-second wait bounds how long the test may hang if no event comes.
            Assert.True(removed.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(file, removedPath);
        }

        [Fact]
        public void Presets_AreKeptPerTypeAndByName()
        {
            // There are no presets before anything is saved.
            Assert.Empty(FileHelper.LoadIndicatorSettingsITS(new Rsi()));
            FileHelper.SaveIndicatorSettingITS(new Rsi() { SettingsParam = "1" }, "fast");
            FileHelper.SaveIndicatorSettingITS(new Rsi() { SettingsParam = "2" }, "slow");
            FileHelper.SaveIndicatorSettingITS(new Adx() { SettingsParam = "3" }, "fast");
            // Saving "fast" again for Rsi replaces the earlier preset; the Adx "fast" is kept
            // apart because presets are stored per indicator type.
            FileHelper.SaveIndicatorSettingITS(new Rsi() { SettingsParam = "4" }, "fast");

            var presets = FileHelper.LoadIndicatorSettingsITS(new Rsi());
            Assert.Equal(new[] { "fast", "slow" }, presets.Select(t => t.UserName).OrderBy(t => t));
            Assert.Equal("4", presets.Single(t => t.UserName == "fast").SettingsParam);

            Assert.True(FileHelper.DeleteIndicatorSettingsITS("fast", new Rsi()));
            // A second delete finds nothing and returns false.
            Assert.False(FileHelper.DeleteIndicatorSettingsITS("fast", new Rsi()));
            Assert.Equal("slow", FileHelper.LoadIndicatorSettingsITS(new Rsi()).Single().UserName);
            Assert.Equal("3", FileHelper.LoadIndicatorSettingsITS(new Adx()).Single().SettingsParam);

            // User blocks have their own preset store, saved from a Block and read back without an
            // indicator type.
            FileHelper.SaveUserIndicatorSettingITS(new Block() { Name = "two rsi", ScreenName = "x" }, "two rsi");
            Assert.Equal("x", FileHelper.LoadUserIndicatorSettingsITS().Single().ScreenName);
            Assert.True(FileHelper.DeleteUserIndicatorSettingsITS("two rsi"));
            Assert.Empty(FileHelper.LoadUserIndicatorSettingsITS());
        }

        [Fact]
        public void GroupsAndSettings_AreReadBack()
        {
            var groups = new ObservableCollection<BlockGroup>()
            {
                new BlockGroup() { Name = "trend", Blocks = new ObservableCollection<string>() { "ma", "adx" } }
            };
            FileHelper.SaveITSGroupBlock(groups);

            // The groups are written to Save\blocks\group.json under the Files folder and read
            // back with their block names in order.
            var group = Assert.Single(FileHelper.GetBlockGroupSettings(_files + "Save\\blocks\\group.json"));
            Assert.Equal("trend", group.Name);
            Assert.Equal(new[] { "ma", "adx" }, group.Blocks);

            // With nothing saved yet, the defaults have the popup setting off.
            Assert.False(FileHelper.GetAppSettingsITS().UserIndicatorPopupUsage);
            Assert.True(FileHelper.SaveAppSettingsITS(new ApplicationSettings() { UserIndicatorPopupUsage = true }));
            Assert.True(FileHelper.GetAppSettingsITS().UserIndicatorPopupUsage);
        }
    }
}
