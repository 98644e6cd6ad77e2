/*
 * Backs the main window of an indicator editor. Four condition lists (start and end, for buy and
 * for sell) hold the blocks of the indicator being edited, and a tree of folders and .its files
 * mirrors the saved indicators on disk. Loading a file reads a SaveCollection through FileHelper,
 * and SetITS copies its lists and power settings into the four LimitCollection objects. Save reads
 * them back, writes the .its and tester files, then builds the MQ4 output through BcHelper. Copy,
 * cut and paste share CupCopyFile or CupCopyFolder, the FileIsCut and FolderIsCut flags, and
 * CanInsert, and all of these are cleared after each paste.
 */
using ITS.Views;
using CRUD.Core;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BConstructor.Commands;
using BConstructor.Helpers;
using BConstructor.Helpers.BlockConstr;
using BConstructor.Models;
using BConstructor.Views.Main;
using BConstructor.UserControls.Constructor.Code;
using BConstructor.Resources.Localization;
using BConstructor.UserControls.Block;
using BConstructor.UserControls.Folders;
using BConstructor.Version;
using CTSModel.Models.App;
using CTSModel.Models.Blocks;
using CTSModel.Models.Condition;
using CTSModel.Models.FolderAndFile;
using CTSModel.Models.Indicators;
using GalaSoft.MvvmLight;
using File = CTSModel.Models.FolderAndFile.File;

namespace ITS.ViewModels.Base
{
    /// <summary>
    /// Every ICommand below is assigned once in the constructor as a DelegateCommand. Most of their
    /// lambdas type-test the parameter t, so a parameter of the wrong type makes the command do
    /// nothing.
    /// </summary>
    public class ITSMainViewModel : ViewModelBase
    {
        private String _name;
        /// <summary>
        /// ReloadSaveCollection clears and refills this same instance rather than replacing it, and
        /// leaves its contents as they are when the read returns null.
        /// </summary>
        public ObservableCollection<SaveCollection> SaveCollection { get; set; }

        public ICommand AboutItsOpenCommand { get; set; }
        public ICommand HelpOpenCommand { get; set; }
        public ICommand ProjectsPageCommand { get; set; }
        public ICommand SupportCommand { get; set; }
        public ICommand RemoveAllBuyBlocksCommand { get; set; }
        public ICommand RemoveAllSellBlocksCommand { get; set; }
        public ICommand ExportMt4Command { get; set; }
        public ICommand CreateBlockCommand { get; set; }
        public ICommand InsertCodeBlockCommand { get; set; }
        public ICommand CreateBlockGroupCommand { get; set; }
        public ICommand RenameGroupCommand { get; set; }
        public ICommand AddGroupItemCommand { get; set; }
        public ICommand DeleteGroupCommand { get; set; }
        public ICommand CopyPathCommand { get; set; }
        public ICommand OpenIndicatorCommand { get; set; }
        public ICommand RemoveIndicatorCommand { get; set; }
        public ICommand EditIndicatorCommand { get; set; }
        public ICommand SetIndicatorNameCommand { get; set; }
        public ICommand RemoveCBlockCommand { get; set; }
        /// <summary>
        /// Turned on after Save As hands a collection to FileHelper.SaveITS; nothing in this class
        /// turns it off again.
        /// </summary>
        private bool _saveMenuEnabled;
        public bool SaveMenuEnabled
        {
            get { return _saveMenuEnabled; }
            set
            {
                _saveMenuEnabled = value;
                RaisePropertyChanged("SaveMenuEnabled");
            }
        }
        public ICommand SaveMenuCommand { get; set; }
        public ICommand SaveAsMenuCommand { get; set; }
        public ICommand LoadMenuCommand { get; set; }
        public ICommand ExitMenuCommand { get; set; }
        public ICommand NewFolderCommand { get; set; }
        public ICommand FeedbackCommand { get; set; }
        public ICommand OpenSettingsCommand { get; set; }
        public ICommand SetRussianLanguageCommand { get; set; }
        public ICommand SetEnglishLanguageCommand { get; set; }

        private Folder _newSaveCollection;
        /// <summary>
        /// Root of the saved-indicators tree, read by InitializeFoldersStructure. DeleteFile,
        /// DeleteFolder and the Mark methods search from here. Paste falls back to it when
        /// SelectedFolder is null, and new-folder falls back to it when SelectedFolder.Path is
        /// null.
        /// </summary>
        public Folder NewSaveCollection
        {
            get
            {
                return _newSaveCollection;
            }
            set
            {
                _newSaveCollection = value;
                RaisePropertyChanged("NewSaveCollection");
            }
        }

        private BlockGroup _selectedGroup;
        public BlockGroup SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                _selectedGroup = value; RaisePropertyChanged("SelectedGroup");
            }
        }

        private UserIndicator _selectedIndicator;

        public UserIndicator SelectedIndicator
        {
            get { return _selectedIndicator; }
            set
            {
                _selectedIndicator = value; RaisePropertyChanged("SelectedIndicator");
            }
        }

        private Folder _selectedFolder;
        private File _selectedFile;
        private bool _canInsert;
        private Folder _currentFolder;

        public ICommand SetRootFolderCommand { get; set; }
        public ICommand SelectedFolderCommand { get; set; }
        public ICommand SelectedFileCommand { get; set; }
        public ICommand CopyFileCommand { get; set; }
        public ICommand CutFileCommand { get; set; }
        public ICommand DeleteFileCommand { get; set; }
        public ICommand InsertCommand { get; set; }
        public ICommand CopyPathFileCommand { get; set; }
        /// <summary>
        /// Switched on and off by the two callbacks that Save passes to BcHelper.CreateMq4FileITS.
        /// </summary>
        public bool LoaderActive
        {
            get { return _loaderActive; }
            set
            {
                _loaderActive = value; RaisePropertyChanged("LoaderActive");
            }
        }
        public ICommand CopyFolderCommand { get; set; }
        public ICommand CutFolderCommand { get; set; }
        public ICommand DeleteFolderCommand { get; set; }
        public ICommand RenameFolderCommand { get; set; }
        public ICommand LoadTemplateCommand { get; set; }

        /// <summary>
        /// The setter also raises CanCut, because CanCut is computed from the same field. CanInsert
        /// turns true whenever CupCopyFile or CupCopyFolder is set to a non-null value, and false
        /// after each paste attempt in InsertCommand.
        /// </summary>
        public bool CanInsert
        {
            get { return _canInsert; }
            set
            {
                _canInsert = value;
                RaisePropertyChanged("CanInsert");
                RaisePropertyChanged("CanCut");
            }
        }
        public bool CanCut => !_canInsert;

        /// <summary>
        /// Start and end condition lists of the buy side; the sell pair below has the same role.
        /// SetITS fills all four, SetSavedCollection and Save read them, and each list's
        /// EditBlockAction rebuilds UserCollection.
        /// </summary>
        public LimitCollection StartBuyCollection { get; set; }
        public LimitCollection EndBuyCollection { get; set; }

        public LimitCollection StartSellCollection { get; set; }
        public LimitCollection EndSellCollection { get; set; }

        /// <summary>
        /// In-memory copy of the stored block groups. Every change is written with SaveGroupBlocks.
        /// Delete, rename and create then call SetGroupBlocks, which reloads this list from
        /// storage.
        /// </summary>
        public ObservableCollection<BlockGroup> BlockGroups { get; set; }

        /// <summary>
        /// Blocks offered to the user. SetUserIndicator rebuilds it from BcHelper.GetITSBlocks
        /// after a block is created, edited or removed.
        /// </summary>
        public ObservableCollection<CTSModel.Models.Indicators.Indicator> UserCollection { get; set; }

        private string _language;

        /// <summary>
        /// Text form of the current LocalizationHelper language. It is set in the constructor and
        /// again by the App.LanguageChanged handler.
        /// </summary>
        public string Language
        {
            get { return _language; }
            set
            {
                _language = value;
                RaisePropertyChanged("Language");
            }
        }

        /// <summary>
        /// Indicator name. Save uses it as the file name (Name + ".its") and refuses to run when it
        /// is empty. Loading a file sets it to the file's Name, and Save As sets it from the
        /// callback of FileHelper.SaveITS.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public Folder CurrentFolder
        {
            get { return _currentFolder; }
            set
            {
                _currentFolder = value;
                RaisePropertyChanged("CurrentFolder");
            }
        }

        public File SelectedFile
        {
            get { return _selectedFile; }
            set
            {
                _selectedFile = value;
                RaisePropertyChanged("SelectedFile");
            }
        }

        /// <summary>
        /// Setting a folder also clears SelectedFile. Code that needs both must therefore set the
        /// folder first, as Save does when it restores them.
        /// </summary>
        public Folder SelectedFolder
        {
            get { return _selectedFolder; }
            set
            {
                _selectedFolder = value;
                RaisePropertyChanged("SelectedFolder");
                SelectedFile = null;
            }
        }

        /// <summary>
        /// Pending file for paste. A non-null value turns CanInsert on. A null value leaves
        /// CanInsert as it is, which is why InsertCommand sets CanInsert to false itself.
        /// </summary>
        public File CupCopyFile
        {
            get { return _cupCopyFile; }
            set
            {
                _cupCopyFile = value;
                RaisePropertyChanged("CupCopyFile");
                if (value != null) CanInsert = true;
            }
        }

        /// <summary>
        /// Pending folder for paste; it follows the same CanInsert rule as CupCopyFile.
        /// InsertCommand checks CupCopyFile first, so when both are set only the file is pasted,
        /// and both are then cleared.
        /// </summary>
        public Folder CupCopyFolder
        {
            get { return _cupCopyFolder; }
            set
            {
                _cupCopyFolder = value;
                RaisePropertyChanged("CupCopyFolder");
                if (value != null) CanInsert = true;
            }
        }

        private Folder _templatesFolder;

        public Folder TemplatesFolder
        {
            get { return _templatesFolder; }
            set
            {
                _templatesFolder = value;
                RaisePropertyChanged("TemplatesFolder");
            }
        }

        /// <summary>
        /// SetSavedCollection builds this fresh on each Save As, so the constructor's initial value
        /// is replaced before any write.
        /// </summary>
        private SaveCollection SavedCollection = null;
        private SaveCollection TempCollection = null;

        /// <summary>
        /// The order of steps matters. The folder tree is read before SetRootFolder copies its root
        /// into SelectedFolder. UserCollection is created before SetUserIndicator fills it. The
        /// four LimitCollection objects exist before their EditBlockAction handlers are attached.
        /// </summary>
        public ITSMainViewModel()
        {
            App.LanguageChanged += (s, e) =>
            {
                Language = LocalizationHelper.GetLanguageType().ToString();
            };

            Language = LocalizationHelper.GetLanguageType().ToString();

            // Loads the settings of the given file. When FileHelper.GetApplicationSettingsITS
            // returns null, nothing changes. Otherwise the file becomes SelectedFile, its Name and
            // Path become Name and CurrentPath, and SetITS replaces the four lists.
            LoadTemplateCommand = new DelegateCommand(t =>
            {
                if (t is File file)
                {
                    var tempCollection = FileHelper.GetApplicationSettingsITS(file.Path);
                    if (tempCollection != null)
                    {
                        SelectedFile = file;

                        Name = file.Name;
                        CurrentPath = file.Path;
                        SetITS(tempCollection);
                        // SelectedFile is set above because MarkSelectedFile compares tree paths against
                        // it.
                        MarkSelectedFile(NewSaveCollection);
                    }
                }
            }, null);

            CurrentFolder = FileHelper.GetITSSavedIndicatoFolders("");
            SavedCollection = new SaveCollection();

            SaveCollection = new ObservableCollection<SaveCollection>();
            // Must run before SetRootFolder. If the tree read returns null, NewSaveCollection
            // stays null and SelectedFolder becomes null too.
            InitializeFoldersStructure();
            SetRootFolder();
            UserCollection = new ObservableCollection<CTSModel.Models.Indicators.Indicator>();

            // Process.Start hands each SDK location to the system's default handler.
            HelpOpenCommand = new DelegateCommand(t =>
                {
                    Process.Start(SDK.HelpPath);
                },
                null);
            SupportCommand = new DelegateCommand(t =>
                {
                    Process.Start(SDK.SupportPath);
                },
                null);
            ProjectsPageCommand = new DelegateCommand(t =>
            {
                Process.Start(SDK.ProjectsPage);
            },
                null);
            AboutItsOpenCommand = new DelegateCommand(t =>
            {
                var about = new ITSAbout();
                about.ShowDialog();
            },
                null);

            StartBuyCollection = new LimitCollection(false);
            EndBuyCollection = new LimitCollection(false);

            BlockGroups = new ObservableCollection<BlockGroup>();

            StartSellCollection = new LimitCollection(false);
            EndSellCollection = new LimitCollection(false);

            // Selects the folder and refreshes the IsSelected marks across the tree; the folder
            // setter has already cleared SelectedFile.
            SelectedFolderCommand = new DelegateCommand(t =>
            {
                if (t is Folder folder)
                {
                    SelectedFolder = folder;
                    MarkSelectedFolder(NewSaveCollection);
                }
            }
                , null);

            // Same steps as LoadTemplateCommand. The file is selected, named and loaded only when
            // its settings can be read; a null or non-File parameter does nothing.
            SelectedFileCommand = new DelegateCommand(t =>
            {
                if (t != null)
                {
                    if (t is File file)
                    {
                        var tempCollection = FileHelper.GetApplicationSettingsITS(file.Path);
                        if (tempCollection != null)
                        {
                            SelectedFile = file;

                            Name = file.Name;
                            CurrentPath = file.Path;
                            SetITS(tempCollection);
                            MarkSelectedFile(NewSaveCollection);
                        }
                    }
                }
            }
            , null);

            // An edit inside any of the four lists rebuilds UserCollection, so the block list
            // stays in step with storage.
            StartBuyCollection.EditBlockAction += (s, e) => SetUserIndicator();
            EndBuyCollection.EditBlockAction += (s, e) => SetUserIndicator();
            StartSellCollection.EditBlockAction += (s, e) => SetUserIndicator();
            EndSellCollection.EditBlockAction += (s, e) => SetUserIndicator();

            // Export runs the full Save, which writes the .its file and then generates the MQ4
            // output.
            ExportMt4Command = new DelegateCommand(t =>
                {
                    Save();
                },
                null);

            FeedbackCommand = new DelegateCommand(t =>
            {
                var fb = new BConstructor.UserControls.Feedback.CFeedback();
                fb.ShowDialog();
            }, null);

            SetIndicatorNameCommand = new DelegateCommand(t =>
            {
                // Sets only Name from the file. The lists and CurrentPath stay as they are, so the
                // next Save writes the current lists under that name.
                if (t is File file) Name = file.Name;
            },
                null);

            // Copies to the clipboard the directory that FileHelper.GetITSIndicatorDirectory
            // derives from CurrentPath. Nothing happens while CurrentPath is still empty, that is,
            // before a file has been loaded through the file commands or written by Save.
            CopyPathCommand = new DelegateCommand(t =>
            {
                if (!string.IsNullOrEmpty(CurrentPath))
                    Clipboard.SetDataObject(FileHelper.GetITSIndicatorDirectory(CurrentPath));
            },
                null);
            // Reopens a stored block by its ScreenName. A block whose Indicator is a UserIndicator
            // is code: it opens in the code editor, and only when its Code is not empty. Any other
            // block opens in BlockConstructor with the screen name passed along. The code editor's
            // callback rebuilds UserCollection. BlockConstructor's callback rebuilds it only for a
            // non-null result.
            EditIndicatorCommand = new DelegateCommand(t =>
            {
                if (t is UserIndicator indicator)
                {
                    var block = FileHelper.GetItsUserIndicator(indicator.ScreenName);
                    if (block != null)
                    {
                        if (block.Indicator is UserIndicator iUser)
                        {
                            if (!string.IsNullOrEmpty(iUser.Code))
                            {
                                var editor = new BCCodeEditor(_ => SetUserIndicator(),
                                    BcHelper.GetBlockITS(block.ScreenName), false);
                                editor.ShowDialog();
                            }
                        }
                        else
                        {
                            var constructor = new BlockConstructor(
                                y =>
                                {
                                    if (y != null)
                                        SetUserIndicator();
                                }, BcHelper.GetBlockITS(block.ScreenName), false, false,
                                indicator.ScreenName);
                            constructor.ShowDialog();
                        }
                    }
                }
            }, null);


            // Opens the code editor with no existing block (null), so the result is a new code
            // block; its callback rebuilds UserCollection. The two TrackPageView calls record the
            // command and its completion.
            InsertCodeBlockCommand = new DelegateCommand(t =>
                {
                    ApplicationInsightsHelper.TrackPageView("Insert Code Block Command");
                    var editor = new BCCodeEditor(_ =>
                    {
                        ApplicationInsightsHelper.TrackPageView("Insert Code Block OK");
                        SetUserIndicator();
                    }, null, false);
                    editor.ShowDialog();
                },
                null);

            // Same pattern for a visual block. BlockConstructor starts with no block and an empty
            // screen name, and its callback rebuilds UserCollection whatever it receives.
            CreateBlockCommand = new DelegateCommand(t =>
                {
                    ApplicationInsightsHelper.TrackPageView("Block Constructor Command");
                    var editor = new BlockConstructor(
                        y =>
                        {
                            ApplicationInsightsHelper.TrackPageView("Block Constructor OK");
                            SetUserIndicator();
                        }, null, false, false, "");
                    editor.ShowDialog();
                },
                null);

            // Removes the group and writes the remaining groups. It then reloads BlockGroups from
            // storage, so the list shows what was written.
            DeleteGroupCommand = new DelegateCommand(t =>
            {
                if (t is BlockGroup group)
                {
                    BlockGroups.Remove(group);
                    SaveGroupBlocks();
                    SetGroupBlocks();
                }
            },
                    null);

            // The new name must be non-empty and not held by any group, the renamed one included,
            // so typing the current name shows the error. For example, with groups "A" and "B",
            // renaming "A" to "B" shows add_group_name_error and nothing is written. An empty name
            // makes no change.
            RenameGroupCommand = new DelegateCommand(t =>
            {
                if (t is BlockGroup group)
                {
                    var dialog = new CBlockNewGroup(name =>
                    {
                        if (!string.IsNullOrEmpty(name))
                        {
                            bool add = true;
                            foreach (var gr in BlockGroups)
                            {
                                if (gr.Name == name)
                                    add = false;
                            }
                            if (add)
                            {
                                foreach (var gr in BlockGroups)
                                {
                                    if (gr == group)
                                        gr.Name = name;
                                }
                                SaveGroupBlocks();
                                SetGroupBlocks();
                            }
                            else
                            {
                                string message = BConstructor.Helpers.SourceHelper.GetStringSource("add_group_name_error");
                                string title = BConstructor.Helpers.SourceHelper.GetStringSource("error");
                                MessageBox.Show(message, title);
                            }
                        }
                    }, group.Name);
                    dialog.ShowDialog();
                }
            },
                null);

            // Adds a group with the typed name when the name is non-empty and unique. The check
            // uses exact, case-sensitive string comparison, so "Trend" and "trend" can both exist.
            CreateBlockGroupCommand = new DelegateCommand(t =>
            {
                var dialog = new CBlockNewGroup(name =>
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        bool add = true;
                        foreach (var gr in BlockGroups)
                        {
                            if (gr.Name == name)
                                add = false;
                        }
                        if (add)
                        {
                            BlockGroups.Add(new BlockGroup()
                            {
                                Name = name,
                            });
                            SaveGroupBlocks();
                            SetGroupBlocks();
                        }
                        else
                        {
                            string message = BConstructor.Helpers.SourceHelper.GetStringSource("add_group_name_error");
                            string title = BConstructor.Helpers.SourceHelper.GetStringSource("error");
                            MessageBox.Show(message, title);
                        }
                    }
                }, "");
                dialog.ShowDialog();
            },
                    null);

            // Expects an object array with the block at index 0 and the group at index 1; a
            // shorter array throws. The block is added to the group's Blocks and the groups are
            // stored.
            AddGroupItemCommand = new DelegateCommand(t =>
            {
                if (t is object[] data)
                {
                    if (data[0] is UserIndicator indicator)
                        if (data[1] is BlockGroup group)
                        {
                            // GroupName is set on the indicator object passed in. The screen name
                            // is then appended with no duplicate check, so adding the same block
                            // twice lists it twice.
                            indicator.GroupName = group.Name;
                            // IndexOf returns -1 when the group is not in BlockGroups, and
                            // indexing with -1 then throws.
                            int index = BlockGroups.IndexOf(group);
                            // A group stored with no Blocks gets an empty list before its first
                            // add.
                            if (BlockGroups[index].Blocks == null)
                                BlockGroups[index].Blocks = new ObservableCollection<string>();
                            BlockGroups[index].Blocks.Add(indicator.ScreenName);
                            SaveGroupBlocks();
                        }
                }
            },
                            null);


            // Creates a sub-folder on disk and in the tree. When SelectedFolder has a Path, the
            // new folder goes under it. Otherwise it goes under NewSaveCollection, in the
            // Save\indicators directory of FileHelper.GetMtFilesDirectoryITS(false). An empty name
            // does nothing, and a name already used by a sibling (exact comparison) shows
            // add_folder_name_error.
            NewFolderCommand = new DelegateCommand(t =>
            {
                ApplicationInsightsHelper.TrackPageView("New Folder Command");
                var editor = new CNewFolder(name =>
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        if (SelectedFolder.Path != null)
                        {
                            // A folder with no sub-folders has Folders null. A list is created
                            // here so that the duplicate check and the add have a collection to
                            // work on.
                            if (SelectedFolder.Folders == null)
                                SelectedFolder.Folders = new ObservableCollection<Folder>();


                            bool add = true;
                            foreach (var folder in SelectedFolder.Folders)
                            {
                                if (folder.Name == name)
                                    add = false;
                            }

                            if (add)
                            {
                                try
                                {
                                    // The new directory goes under the selected folder's own
                                    // Path. The tree entry is added only after the directory call
                                    // succeeds. On an exception, the message is shown and the tree
                                    // is unchanged.
                                    System.IO.Directory.CreateDirectory(
                                        SelectedFolder.Path + "\\" + name);
                                    SelectedFolder.Folders.Add(new Folder()
                                    {
                                        Name = name,
                                        Path = SelectedFolder.Path + "\\" + name
                                    });
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                }
                            }
                            else
                            {
                                string message = BConstructor.Helpers.SourceHelper.GetStringSource("add_folder_name_error");
                                string title = BConstructor.Helpers.SourceHelper.GetStringSource("error");
                                MessageBox.Show(message, title);
                            }
                        }
                        else if (NewSaveCollection != null)
                        {
                            if (NewSaveCollection.Folders == null)
                                NewSaveCollection.Folders = new ObservableCollection<Folder>();


                            bool add = true;
                            foreach (var folder in NewSaveCollection.Folders)
                            {
                                if (folder.Name == name)
                                    add = false;
                            }

                            if (add)
                            {
                                try
                                {
                                    // For example, the name "Old" gives the MtFiles directory +
                                    // "Save\indicators\Old", used both for the directory and for
                                    // the Path of the tree entry.
                                    System.IO.Directory.CreateDirectory(
                                        FileHelper.GetMtFilesDirectoryITS(false) + "Save\\indicators\\" + name);
                                    NewSaveCollection.Folders.Add(
                                        new Folder()
                                        {
                                            Name = name,
                                            Path = FileHelper.GetMtFilesDirectoryITS(false) + "Save\\indicators\\" + name
                                        }
                                    );
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                }
                            }
                            else
                            {
                                string message = BConstructor.Helpers.SourceHelper.GetStringSource("add_folder_name_error");
                                string title = BConstructor.Helpers.SourceHelper.GetStringSource("error");
                                MessageBox.Show(message, title);
                            }
                        }
                    }
                });
                editor.ShowDialog();
            },
                null);


            // Fills the four lists from a SaveCollection already in memory; Name, CurrentPath and
            // the selection are left as they are.
            OpenIndicatorCommand = new DelegateCommand(t =>
            {
                if (t is SaveCollection sCollection)
                    SetITS(sCollection);
            },
                null);

            // Resets the buy side to its empty state: power off, power 1, no limits. The sell
            // command below does the same for the sell pair. Nothing is written to disk.
            RemoveAllBuyBlocksCommand = new DelegateCommand(t =>
            {
                StartBuyCollection.PowerEnabled = false;
                EndBuyCollection.PowerEnabled = false;
                StartBuyCollection.Power = 1;
                EndBuyCollection.Power = 1;
                StartBuyCollection.Limits.Clear();
                EndBuyCollection.Limits.Clear();
            },
                null);

            RemoveAllSellBlocksCommand = new DelegateCommand(t =>
            {
                StartSellCollection.PowerEnabled = false;
                EndSellCollection.PowerEnabled = false;
                StartSellCollection.Power = 1;
                EndSellCollection.Power = 1;
                StartSellCollection.Limits.Clear();
                EndSellCollection.Limits.Clear();
            },
                null);

            RemoveIndicatorCommand = new DelegateCommand(t =>
            {
            },
                null);

            // Deletes the stored block by ScreenName, then rebuilds UserCollection. Limits in the
            // four lists that use the block are not touched here.
            RemoveCBlockCommand = new DelegateCommand(t =>
            {
                if (t is CTSModel.Models.Indicators.Indicator indicator)
                {
                    BcHelper.DeleteBlockITS(indicator.ScreenName);
                    SetUserIndicator();
                }
            },
                null);

            // Runs after UserCollection and SaveCollection exist and fills the block list and the
            // saved-indicator list once at start-up.
            SetUserIndicator();
            ReloadSaveCollection();
            OpenSettingsCommand = new DelegateCommand(t =>
            {
                var settings = new ITSSettings();
                settings.ShowDialog();
            }, null);

            SaveMenuCommand = new DelegateCommand(t =>
            {
            }, null);
            // Save As builds SavedCollection from the lists. When at least one list has limits, it
            // hands the collection to FileHelper.SaveITS with the current Name, and the callback
            // puts the name it reports into Name. SaveMenuEnabled is set after the call returns,
            // whether or not the callback ran.
            SaveAsMenuCommand = new DelegateCommand(t =>
            {
                if (SetSavedCollection())
                {
                    FileHelper.SaveITS(this.SavedCollection, SavedCollection.Name,
                        (y) =>
                        {
                            Name = y;
                        });
                        SaveMenuEnabled = true;
                }
            }, null);
            // Loads a SaveCollection chosen through FileHelper.LoadITS into the lists; a null
            // result leaves them as they are. Name and CurrentPath are not updated here.
            LoadMenuCommand = new DelegateCommand(t =>
            {
                var load = FileHelper.LoadITS();
                if (load != null)
                    SetITS(load);
            }, null);
            ExitMenuCommand = new DelegateCommand(t =>
            {
                Application.Current.Shutdown();
            }, null);


            // Copy records the file and clears the cut flag, so a later paste leaves the source
            // file in place. The tree is unchanged until the paste.
            CopyFileCommand = new DelegateCommand(t =>
            {
                if (t is File file)
                {
                    CupCopyFile = file;
                    FileIsCut = false;
                }
            }, null);
            // A cut removes the entry from the in-memory tree at once, searching from
            // SelectedFolder. The file on disk is deleted only when InsertCommand's paste copies
            // it.
            CutFileCommand = new DelegateCommand(t =>
            {
                if (t is File file)
                {
                    CupCopyFile = file;
                    DeleteFile(SelectedFolder, file.Path);
                    FileIsCut = true;
                }
            }, null);

            // Pastes the pending file or folder into SelectedFolder, or into the root
            // NewSaveCollection when no folder is selected. A file is copied on disk with
            // FileHelper.CopyITSFileToFolder, and only when that returns true does CopyFile make a
            // tree entry. A same-named entry brings up an OK/Cancel prompt: OK overwrites the file
            // and replaces that entry in place, and Cancel pastes nothing. Nothing happens when no
            // item is pending.
            InsertCommand = new DelegateCommand(t =>
            {
                if (CupCopyFile != null || CupCopyFolder != null)
                {
                    if (CupCopyFile != null)
                    {
                        bool insert = false;
                        if (SelectedFolder != null)
                        {
                            // A folder with no files has Files null. The list is created before
                            // the copy, so a failed copy leaves an empty list rather than null.
                            if (SelectedFolder.Files == null)
                            {
                                SelectedFolder.Files = new ObservableCollection<File>();
                                insert = FileHelper.CopyITSFileToFolder(CupCopyFile.Path, SelectedFolder.Path,
                                    CupCopyFile.Name);

                                if (insert)
                                {
                                    // Path of the new entry. For example, folder Path "D\A" and
                                    // file Name "Trend" give "D\A\Trend.its". An empty folder Path
                                    // uses the working directory's Save\indicators\ instead.
                                    string npath = (string.IsNullOrEmpty(SelectedFolder.Path))
                                        ? Environment.CurrentDirectory + "\\Save\\indicators\\"
                                        : SelectedFolder.Path + "\\";

                                    var copy = this.CopyFile(CupCopyFile, npath + CupCopyFile.Name + ".its");
                                    SelectedFolder.Files.Add(copy);
                                }
                            }
                            else
                            {
                                // Finds a same-named entry; when there are several, the last match
                                // wins.
                                int sameNameIndex = -1;
                                for (int i = 0; i < SelectedFolder.Files.Count; i++)
                                {
                                    var file = SelectedFolder.Files[i];
                                    if (file.Name == CupCopyFile.Name)
                                    {
                                        sameNameIndex = i;
                                    }
                                }
                                if (sameNameIndex >= 0)
                                {
                                    string message = BConstructor.Helpers.SourceHelper.GetStringSource("add_file_name_error");
                                    string title = BConstructor.Helpers.SourceHelper.GetStringSource("warning");
                                    // OK overwrites. Cancel leaves insert false, so a cut source
                                    // file is not deleted below.
                                    var result = MessageBox.Show(message, title, MessageBoxButton.OKCancel);

                                    if (result == MessageBoxResult.OK)
                                    {
                                        insert = FileHelper.CopyITSFileToFolder(CupCopyFile.Path, SelectedFolder.Path,
                                        CupCopyFile.Name);

                                        if (insert)
                                        {
                                            string npath = (string.IsNullOrEmpty(SelectedFolder.Path))
                                                ? Environment.CurrentDirectory + "\\Save\\indicators\\"
                                                : SelectedFolder.Path + "\\";
                                            var copy = this.CopyFile(CupCopyFile, npath + CupCopyFile.Name + ".its");
                                            SelectedFolder.Files[sameNameIndex] = copy;
                                        }
                                    }
                                }
                                else
                                {
                                    insert = FileHelper.CopyITSFileToFolder(CupCopyFile.Path, SelectedFolder.Path,
                                    CupCopyFile.Name);

                                    if (insert)
                                    {
                                        string npath = (string.IsNullOrEmpty(SelectedFolder.Path))
                                            ? Environment.CurrentDirectory + "\\Save\\indicators\\"
                                            : SelectedFolder.Path + "\\";

                                        var copy = this.CopyFile(CupCopyFile, npath + CupCopyFile.Name + ".its");
                                        SelectedFolder.Files.Add(copy);
                                    }
                                }
                            }

                        }
                        else
                        {
                            // With no folder selected, the same three cases run against the root
                            // NewSaveCollection.
                            if (NewSaveCollection.Files == null)
                            {
                                NewSaveCollection.Files = new ObservableCollection<File>();
                                insert = FileHelper.CopyITSFileToFolder(CupCopyFile.Path, NewSaveCollection.Path,
                                    CupCopyFile.Name);

                                if (insert)
                                {
                                    string npath = (string.IsNullOrEmpty(NewSaveCollection.Path))
                                        ? Environment.CurrentDirectory + "\\Save\\indicators\\"
                                        : NewSaveCollection.Path + "\\";

                                    var copy = this.CopyFile(CupCopyFile, npath + CupCopyFile.Name + ".its");
                                    NewSaveCollection.Files.Add(copy);
                                }
                            }
                            else
                            {
                                int sameNameIndex = -1;
                                for (int i = 0; i < NewSaveCollection.Files.Count; i++)
                                {
                                    var file = NewSaveCollection.Files[i];
                                    if (file.Name == CupCopyFile.Name)
                                    {
                                        sameNameIndex = i;
                                    }
                                }
                                if (sameNameIndex >= 0)
                                {
                                    string message = BConstructor.Helpers.SourceHelper.GetStringSource("add_file_name_error");
                                    string title = BConstructor.Helpers.SourceHelper.GetStringSource("warning");
                                    var result = MessageBox.Show(message, title, MessageBoxButton.OKCancel);

                                    if (result == MessageBoxResult.OK)
                                    {
                                        insert = FileHelper.CopyITSFileToFolder(CupCopyFile.Path, NewSaveCollection.Path,
                                        CupCopyFile.Name);

                                        if (insert)
                                        {
                                            string npath = (string.IsNullOrEmpty(NewSaveCollection.Path))
                                                ? Environment.CurrentDirectory + "\\Save\\indicators\\"
                                                : NewSaveCollection.Path + "\\";
                                            var copy = this.CopyFile(CupCopyFile, npath + CupCopyFile.Name + ".its");
                                            NewSaveCollection.Files[sameNameIndex] = copy;
                                        }
                                    }
                                }
                                else
                                {
                                    insert = FileHelper.CopyITSFileToFolder(CupCopyFile.Path, NewSaveCollection.Path,
                                    CupCopyFile.Name);

                                    if (insert)
                                    {
                                        string npath = (string.IsNullOrEmpty(NewSaveCollection.Path))
                                            ? Environment.CurrentDirectory + "\\Save\\indicators\\"
                                            : NewSaveCollection.Path + "\\";

                                        var copy = this.CopyFile(CupCopyFile, npath + CupCopyFile.Name + ".its");
                                        NewSaveCollection.Files.Add(copy);
                                    }
                                }
                            }
                        }

                        // Completes a cut: the source file is deleted once the paste branch above
                        // has copied it.
                        if (FileIsCut && insert)
                            FileHelper.DeleteSettingsITS(CupCopyFile.Path);
                    }
                    else
                    {
                        // The folder is copied on disk (moved when it was cut) and the tree shows
                        // the copy read from its new place.
                        if (SelectedFolder != null)
                        {
                            // Folders null means there are no sub-folders yet, so nothing can
                            // clash and the folder is added.
                            if (SelectedFolder.Folders == null)
                            {
                                SelectedFolder.Folders = new ObservableCollection<Folder>();
                                PasteFolder(SelectedFolder, -1);
                            }
                            else
                            {
                                // Each same-named sub-folder brings up one prompt. OK replaces
                                // that entry and ends the loop; Cancel moves on to the next entry.
                                for (int i = 0; i < SelectedFolder.Folders.Count; i++)
                                {
                                    var folder = SelectedFolder.Folders[i];
                                    if (folder.Name == CupCopyFolder.Name)
                                    {
                                        string message = BConstructor.Helpers.SourceHelper.GetStringSource("add_folder_name_warning");
                                        string title = BConstructor.Helpers.SourceHelper.GetStringSource("warning");
                                        var result = MessageBox.Show(message, title, MessageBoxButton.OKCancel);

                                        if (result == MessageBoxResult.OK)
                                        {
                                            PasteFolder(SelectedFolder, i);
                                            break;
                                        }
                                    }
                                }
                                // Adds the folder only when no sub-folder has its name. After a
                                // Cancel the same-named entry is still there, so nothing is added.
                                if (SelectedFolder.Folders.All(f => f.Name != CupCopyFolder.Name))
                                    PasteFolder(SelectedFolder, -1);
                            }
                        }
                        else
                        {
                            if (NewSaveCollection.Folders == null)
                            {
                                NewSaveCollection.Folders = new ObservableCollection<Folder>();
                                PasteFolder(NewSaveCollection, -1);
                            }
                            else
                            {
                                for (int i = 0; i < NewSaveCollection.Folders.Count; i++)
                                {
                                    var folder = NewSaveCollection.Folders[i];
                                    if (folder.Name == CupCopyFolder.Name)
                                    {
                                        string message = BConstructor.Helpers.SourceHelper.GetStringSource("add_folder_name_warning");
                                        string title = BConstructor.Helpers.SourceHelper.GetStringSource("warning");
                                        var result = MessageBox.Show(message, title, MessageBoxButton.OKCancel);

                                        if (result == MessageBoxResult.OK)
                                        {
                                            PasteFolder(NewSaveCollection, i);
                                            break;
                                        }
                                    }
                                }
                                if (NewSaveCollection.Folders.All(f => f.Name != CupCopyFolder.Name))
                                    PasteFolder(NewSaveCollection, -1);
                            }
                        }
                    }

                    // The pending item and both cut flags are cleared after every paste attempt,
                    // including a failed or cancelled one, so the next paste needs a new copy or
                    // cut.
                    CanInsert = false;
                    CupCopyFile = null;
                    CupCopyFolder = null;
                    FileIsCut = false;
                    FolderIsCut = false;
                }
            }, null);
            // The tree entry is removed only after the file is deleted on disk: from SelectedFolder's
            // own list when it holds the file, else from the folder of the tree that does.
            DeleteFileCommand = new DelegateCommand(t =>
            {
                if (t is File file)
                {
                    var deleted = FileHelper.DeleteSettingsITS(file.Path);

                    if (deleted)
                    {
                        // The null-conditional access covers both a null SelectedFolder and a
                        // folder whose Files is null.
                        if (SelectedFolder?.Files != null && SelectedFolder.Files.Contains(file))
                        {
                            // The last file is removed and Files is set to null. This keeps the
                            // tree's rule that a folder with no files has Files null, which the
                            // paste code tests.
                            if (SelectedFolder.Files.Count == 1)
                            {
                                SelectedFolder.Files.Remove(file);
                                SelectedFolder.Files = null;
                            }
                            else
                                SelectedFolder.Files.Remove(file);
                        }
                        else
                            DeleteFile(NewSaveCollection, file.Path);
                    }
                }
            }, null);
            // Copies to the clipboard the directory that FileHelper.GetITSIndicatorDirectory gives
            // for this file's Path.
            CopyPathFileCommand = new DelegateCommand(t =>
            {
                if (t is File file)
                {
                    Clipboard.SetDataObject(FileHelper.GetITSIndicatorDirectory(file.Path));
                }
            }, null);
            // Marks the folder for renaming. RenameFolder, called with the typed name, completes
            // the rename and clears the mark.
            RenameFolderCommand = new DelegateCommand(t =>
            {
                if (t is Folder folder)
                {
                    folder.IsNewFolder = true;
                }
            }, null);
            // Deletes the directory through FileHelper. Only when that reports success is its
            // entry removed from the tree, searching from the root.
            DeleteFolderCommand = new DelegateCommand(t =>
            {
                if (t is Folder folder)
                {
                    var deleted = FileHelper.DeleteSettingsFolderITS(folder.Path);

                    if (deleted)
                        DeleteFolder(NewSaveCollection, folder.Path);
                }
            }, null);
            // Copy records the folder and clears FolderIsCut, so PasteFolder copies it instead of
            // moving it.
            CopyFolderCommand = new DelegateCommand(t =>
            {
                if (t is Folder folder)
                {
                    CupCopyFolder = folder;
                    FolderIsCut = false;
                }
            }, null);
            // Cutting a folder records it as copying does and marks it, so the paste moves it.
            CutFolderCommand = new DelegateCommand(t =>
            {
                if (t is Folder folder)
                {
                    CupCopyFolder = folder;
                    FolderIsCut = true;
                }
            }, null);

            // Returns the selection to the root of the tree and, through the SelectedFolder
            // setter, clears SelectedFile.
            SetRootFolderCommand = new DelegateCommand(t =>
            {
                SetRootFolder();
            }, null);

            // Calls SetLanguageType only when the language differs from the current one; the
            // English command below does the same.
            SetRussianLanguageCommand = new DelegateCommand(t =>
            {
                if (LocalizationHelper.GetLanguageType() != LanguageType.Russian)
                    LocalizationHelper.SetLanguageType(LanguageType.Russian);
            }, null);

            SetEnglishLanguageCommand = new DelegateCommand(t =>
            {
                if (LocalizationHelper.GetLanguageType() != LanguageType.English)
                    LocalizationHelper.SetLanguageType(LanguageType.English);
            }, null);

            // Loads the block groups and the templates tree last, after every command exists.
            this.SetGroupBlocks();
            this.InitializeTemplates();
        }

        /// <summary>
        /// Lists the saved indicators that use the block with the given screen name and, when any
        /// do, shows a block_usage message naming them. Each matching limit adds its file's Patn
        /// and a newline, so a file that uses the block twice appears twice. For example, two
        /// matches in one file at P give "P\nP\n". An empty name does nothing.
        /// </summary>
        private void CheckBlockITS(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                string strBlocks = "";
                var blocks = FileHelper.GetNestedSettingsListITS();

                foreach (var block in blocks)
                {
                    // Aggregate is seeded with strBlocks, so matches from each list and each file
                    // build up in one string instead of replacing it.
                    strBlocks = block.ConditionLimitBuy.BlockLimitStart
                            .Where(t => t.StartBlock.Indicator.ScreenName == name)
                            .Aggregate(strBlocks, (current, t) => current + (block.Patn + "\n"));

                    strBlocks = block.ConditionLimitBuy.BlockLimitEnd
                                .Where(t => t.StartBlock.Indicator.ScreenName == name)
                                .Aggregate(strBlocks, (current, t) => current + (block.Patn + "\n"));

                    strBlocks = block.ConditionLimitSell.BlockLimitStart
                                .Where(t => t.StartBlock.Indicator.ScreenName == name)
                                .Aggregate(strBlocks, (current, t) => current + (block.Patn + "\n"));

                    strBlocks = block.ConditionLimitSell.BlockLimitEnd
                                .Where(t => t.StartBlock.Indicator.ScreenName == name)
                                .Aggregate(strBlocks, (current, t) => current + (block.Patn + "\n"));
                }

                if (!string.IsNullOrEmpty(strBlocks))
                {
                    string message = BConstructor.Helpers.SourceHelper.GetStringSource("block_usage");
                    string caption = BConstructor.Helpers.SourceHelper.GetStringSource("for_delete");
                    string title = BConstructor.Helpers.SourceHelper.GetStringSource("hazard");

                    MessageBox.Show(message + "\n" + strBlocks + "\n" + caption, title);
                }
            }
        }

        private void AddFileToCurrentFolder(File file, Folder folder)
        {
            if (file != null)
            {
            }
            if (folder != null)
            {
            }
        }

        private void AddFolderToCurrentFolder(Folder current, Folder folder)
        {

        }

        /// <summary>
        /// Selects the root of the tree the window shows.
        /// </summary>
        private void SetRootFolder()
        {
            // When the tree read failed, NewSaveCollection is null and so is SelectedFolder. Save
            // then writes to the working directory's Save\indicators\.
            SelectedFolder = NewSaveCollection;
        }

        private void InitializeFoldersStructure()
        {
            var folder = FileHelper.GetITSSavedIndicatoFolders("");

            // A null read keeps the previous root.
            if (folder != null)
            {
                NewSaveCollection = folder;
            }
        }

        /// <summary>
        /// Completes a rename marked by RenameFolderCommand: clears the mark, moves the directory
        /// to the new name and reads the folder again from its new place, so the paths of its
        /// files and sub-folders follow. An empty or unchanged name only clears the mark.
        /// </summary>
        public void RenameFolder(Folder folder, string name)
        {
            folder.IsNewFolder = false;
            // A null Path also only clears the mark, since there is no directory to move.
            if (string.IsNullOrEmpty(name) || name == folder.Name || folder.Path == null)
                return;

            try
            {
                // Replaces the last path segment. For example, Path "D\S\Old" with name "New"
                // gives "D\S\New".
                string path = folder.Path.Substring(0, folder.Path.LastIndexOf('\\') + 1) + name;
                System.IO.Directory.Move(folder.Path, path);
                // Re-reading from the new path gives the children paths under the new name. The
                // same Folder object stays in the tree and takes over the new values.
                var moved = FileHelper.GetITSSavedIndicatoFolders(path);
                folder.Name = name;
                folder.Path = path;
                folder.Folders = moved.Folders;
                folder.Files = moved.Files;
            }
            catch (Exception ex)
            {
                // If Directory.Move throws, for example because the target already exists, the
                // message is shown and the folder keeps its old Name and Path.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Copies the four condition lists and their power settings into a new SavedCollection
        /// and sets its Name. It then returns false with an error message if all four lists are
        /// empty. The copying happens before the check, so SavedCollection is filled even when
        /// false is returned.
        /// </summary>
        private bool SetSavedCollection()
        {
            bool isSet = false;
            // A new object on each call, so limits from an earlier Save As do not carry over.
            SavedCollection = new SaveCollection();
            SavedCollection.ConditionLimitBuy.StartTotalPower = StartBuyCollection.Power;
            SavedCollection.ConditionLimitBuy.StartPowerEnabled = StartBuyCollection.PowerEnabled;
            foreach (var lm in StartBuyCollection.Limits)
            {
                SavedCollection.ConditionLimitBuy.BlockLimitStart.Add(lm);
            }
            SavedCollection.ConditionLimitBuy.EndTotalPower = EndBuyCollection.Power;
            SavedCollection.ConditionLimitBuy.EndPowerEnabled = EndBuyCollection.PowerEnabled;
            foreach (var lm in EndBuyCollection.Limits)
            {
                SavedCollection.ConditionLimitBuy.BlockLimitEnd.Add(lm);
            }

            SavedCollection.ConditionLimitSell.StartTotalPower = StartSellCollection.Power;
            SavedCollection.ConditionLimitSell.StartPowerEnabled = StartSellCollection.PowerEnabled;
            foreach (var lm in StartSellCollection.Limits)
            {
                SavedCollection.ConditionLimitSell.BlockLimitStart.Add(lm);
            }
            SavedCollection.ConditionLimitSell.EndTotalPower = EndSellCollection.Power;
            SavedCollection.ConditionLimitSell.EndPowerEnabled = EndSellCollection.PowerEnabled;
            foreach (var lm in EndSellCollection.Limits)
            {
                SavedCollection.ConditionLimitSell.BlockLimitEnd.Add(lm);
            }

            SavedCollection.Name = Name;

            // For example, all four lists empty gives the check_block_count error and false. One
            // limit in any list gives true, even when its partner list is empty; Save, by
            // contrast, rejects that case.
            if (StartBuyCollection.Limits.Count == 0
                 && EndBuyCollection.Limits.Count == 0
                    && StartSellCollection.Limits.Count == 0
                        && EndSellCollection.Limits.Count == 0)
            {
                string msg = BConstructor.Helpers.SourceHelper.GetStringSource("check_block_count");
                string title = BConstructor.Helpers.SourceHelper.GetStringSource("error");
                MessageBox.Show(msg, title);
            }
            else
                isSet = true;


            return isSet;
        }

        /// <summary>
        /// Path of the .its file last loaded through the file commands or written by Save, and
        /// empty until then. CopyPathCommand reads it.
        /// </summary>
        public string CurrentPath = "";
        private File _cupCopyFile;
        private Folder _cupCopyFolder;
        private bool _loaderActive;
        /// <summary>
        /// Set by CutFileCommand. InsertCommand deletes the source file while this is set and the
        /// paste copied it, then clears it.
        /// </summary>
        public bool FileIsCut { get; set; }
        /// <summary>
        /// Set by CutFolderCommand. InsertCommand then moves the folder instead of copying it.
        /// </summary>
        public bool FolderIsCut { get; set; }

        /// <summary>
        /// A null read keeps the previous templates tree.
        /// </summary>
        private void InitializeTemplates()
        {
            Folder folder = FileHelper.GetITSTemplatesFolders();

            if (folder != null)
            {
                this.TemplatesFolder = folder;
            }
        }

        /// <summary>
        /// Removes the folder with the given Path from the tree below folder, searching depth first.
        /// A null folder or null Folders does nothing.
        /// </summary>
        private void DeleteFolder(Folder folder, string path)
        {
            if (folder != null)
            {
                if (folder.Folders != null)
                {
                    foreach (var child in folder.Folders)
                    {
                        if (child.Path == path)
                        {
                            folder.Folders.Remove(child);
                            // Stops at the first match, because removing from a collection during
                            // foreach makes the enumerator's next step throw.
                            break;
                        }
                        else
                            DeleteFolder(child, path);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the pending folder on disk into the target folder (Save\indicators when its Path
        /// is empty), or moves it when it was cut, and puts the copy read from its new place into
        /// the target's list at index (added when -1). An error shows its message and changes
        /// nothing.
        /// </summary>
        private void PasteFolder(Folder target, int index)
        {
            // For example, a target with an empty Path and a pending folder named "F" give the
            // MtFiles directory + "Save\indicators\F". A target Path "D\A" gives "D\A\F".
            string path = (string.IsNullOrEmpty(target.Path)
                ? FileHelper.GetMtFilesDirectoryITS(false) + "Save\\indicators"
                : target.Path) + "\\" + CupCopyFolder.Name;
            try
            {
                // The true argument overwrites files that already exist at the destination, which
                // is what the OK answer in InsertCommand agreed to.
                if (FolderIsCut)
                    Microsoft.VisualBasic.FileIO.FileSystem.MoveDirectory(CupCopyFolder.Path, path, true);
                else
                    Microsoft.VisualBasic.FileIO.FileSystem.CopyDirectory(CupCopyFolder.Path, path, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }

            // The cut folder's old entry is removed from the tree, searching from the root, before
            // the copy at the new place is added.
            if (FolderIsCut)
                DeleteFolder(NewSaveCollection, CupCopyFolder.Path);
            // Re-reading from disk gives the pasted folder its new Path and new children paths.
            var copy = FileHelper.GetITSSavedIndicatoFolders(path);
            if (index < 0)
                target.Folders.Add(copy);
            else
                target.Folders[index] = copy;
        }

        /// <summary>
        /// Removes the entries whose Path equals path from this folder and every folder below it,
        /// at most one per folder. A folder left with no files gets Files null. A null folder does
        /// nothing.
        /// </summary>
        private void DeleteFile(Folder folder, string path)
        {
            if (folder != null)
            {
                if (folder.Files != null)
                {
                    foreach (var file in folder.Files)
                    {
                        if (file.Path == path)
                        {
                            // With one file left, the list is set to null rather than emptied,
                            // keeping the null-means-no-files rule that the paste code tests. In
                            // both cases break follows at once, since changing the list during
                            // foreach would make the enumerator's next step throw.
                            if (folder.Files.Count == 1)
                                folder.Files = null;
                            else
                                folder.Files.Remove(file);

                            break;
                        }
                    }
                }
                if (folder.Folders != null)
                {
                    foreach (var child in folder.Folders)
                    {
                        // Sub-folders are searched whether or not this folder held a match.
                        DeleteFile(child, path);
                    }
                }
            }
        }

        /// <summary>
        /// Clears IsSelected on every folder below the given one, depth first, and at each level
        /// sets it on the child whose Path equals SelectedFolder.Path. The folder passed in is not
        /// marked itself, so selecting the root leaves every mark off. SelectedFolder must be
        /// non-null whenever a folder with children is visited.
        /// </summary>
        private void MarkSelectedFolder(Folder folder)
        {
            if (folder != null)
            {
                if (folder.Folders != null)
                {
                    foreach (var f in folder.Folders)
                    {
                        f.IsSelected = false;
                        MarkSelectedFolder(f);
                    }

                    foreach (var f in folder.Folders)
                    {
                        if (f.Path == SelectedFolder.Path)
                        {
                            f.IsSelected = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for files. In every folder of the tree, including the one passed in, it
        /// clears IsSelected on each file and sets it on the first file whose Path equals
        /// SelectedFile.Path.
        /// </summary>
        private void MarkSelectedFile(Folder folder)
        {
            if (folder != null)
            {
                if (folder.Files != null)
                {
                    foreach (var f in folder.Files)
                    {
                        f.IsSelected = false;
                    }

                    foreach (var f in folder.Files)
                    {
                        if (f.Path == SelectedFile.Path)
                        {
                            f.IsSelected = true;
                            break;
                        }
                    }
                }

                if (folder.Folders != null)
                {
                    foreach (var f in folder.Folders)
                    {
                        MarkSelectedFile(f);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the contents and power settings of all four lists with those of collection; a
        /// null collection changes nothing. Each list is cleared first, so no limits from the
        /// previous indicator remain. Limits are added into the existing LimitCollection objects,
        /// which keeps the instances that carry the EditBlockAction handlers.
        /// </summary>
        private void SetITS(SaveCollection collection)
        {
            if (collection != null)
            {
                StartBuyCollection.Limits.Clear();
                StartBuyCollection.PowerEnabled = collection.ConditionLimitBuy.StartPowerEnabled;
                StartBuyCollection.Power = collection.ConditionLimitBuy.StartTotalPower;
                foreach (var l in collection.ConditionLimitBuy.BlockLimitStart)
                {
                    StartBuyCollection.Limits.Add(l);
                }
                EndBuyCollection.Limits.Clear();
                EndBuyCollection.PowerEnabled = collection.ConditionLimitBuy.EndPowerEnabled;
                EndBuyCollection.Power = collection.ConditionLimitBuy.EndTotalPower;
                foreach (var l in collection.ConditionLimitBuy.BlockLimitEnd)
                {
                    EndBuyCollection.Limits.Add(l);
                }

                StartSellCollection.Limits.Clear();
                StartSellCollection.PowerEnabled = collection.ConditionLimitSell.StartPowerEnabled;
                StartSellCollection.Power = collection.ConditionLimitSell.StartTotalPower;
                foreach (var l in collection.ConditionLimitSell.BlockLimitStart)
                {
                    StartSellCollection.Limits.Add(l);
                }
                EndSellCollection.Limits.Clear();
                EndSellCollection.PowerEnabled = collection.ConditionLimitSell.EndPowerEnabled;
                EndSellCollection.Power = collection.ConditionLimitSell.EndTotalPower;
                foreach (var l in collection.ConditionLimitSell.BlockLimitEnd)
                {
                    EndSellCollection.Limits.Add(l);
                }
            }
        }

        /// <summary>
        /// Replaces the contents of SaveCollection with the saved indicators from
        /// FileHelper.GetSettingsListITS; a null result leaves the old contents.
        /// </summary>
        private void ReloadSaveCollection()
        {
            var collection = FileHelper.GetSettingsListITS();
            if (collection != null)
            {
                SaveCollection.Clear();
                foreach (var saved in collection)
                {
                    SaveCollection.Add(saved);
                }
            }
        }

        /// <summary>
        /// Rebuilds UserCollection from the stored blocks. Each non-null block becomes a new
        /// UserIndicator carrying only its Name and ScreenName; null entries are skipped.
        /// </summary>
        private void SetUserIndicator()
        {
            UserCollection.Clear();
            var blocks = BcHelper.GetITSBlocks();
            foreach (var block in blocks)
            {
                if (block != null)
                {
                    UserCollection.Add(new UserIndicator()
                    {
                        Name = block.Name,
                        ScreenName = block.ScreenName
                    });
                }
            }
        }

        public Folder CopyFolder(Folder folder)
        {
            Folder nfolder = null;

            return nfolder;
        }

        /// <summary>
        /// Returns a new File with the same Name and IsSelected. Path becomes newPath unless that
        /// is null or empty. A null file gives null.
        /// </summary>
        public File CopyFile(File file, string newPath = null)
        {
            File nFile = null;
            if (file != null)
            {
                nFile = new File();
                nFile.Name = file.Name;
                nFile.IsSelected = file.IsSelected;

                nFile.Path = (string.IsNullOrEmpty(newPath)) ? file.Path : newPath;
            }

            return nFile;
        }

        /// <summary>
        /// Clears BlockGroups and refills it from storage; when storage returns null, the list
        /// stays empty.
        /// </summary>
        private void SetGroupBlocks()
        {
            BlockGroups.Clear();
            var bGroups = BcHelper.GetItsBlockGroups();
            if (bGroups != null)
            {
                foreach (var gr in bGroups)
                {
                    BlockGroups.Add(gr);
                }
            }
        }

        /// <summary>
        /// Writes the whole BlockGroups list through FileHelper.SaveITSGroupBlock.
        /// </summary>
        private void SaveGroupBlocks()
        {
            FileHelper.SaveITSGroupBlock(BlockGroups);
        }

        /// <summary>
        /// Checks the lists, writes the indicator as Name + ".its" along with the tester files,
        /// then updates the tree and builds the MQ4 output. An empty Name, four empty lists, or a
        /// side with only one of its two lists filled each show an error and write nothing. For
        /// example, buy start with 2 limits and buy end with 0 gives check_block_buy and returns.
        /// Both buy lists filled and both sell lists empty writes only the buy side.
        /// </summary>
        private void Save()
        {
            bool conditionAdded = false;
            if (string.IsNullOrEmpty(Name))
            {
                string message = BConstructor.Helpers.SourceHelper.GetStringSource("enter_indicator_name");
                string title = BConstructor.Helpers.SourceHelper.GetStringSource("error");
                MessageBox.Show(message, title);
            }
            else
           if (StartBuyCollection != null && EndBuyCollection != null)
            {
                SaveCollection collection = new SaveCollection();

                if (StartBuyCollection.Limits.Count == 0
                     && EndBuyCollection.Limits.Count == 0
                        && StartSellCollection.Limits.Count == 0
                            && EndSellCollection.Limits.Count == 0)
                {
                    string msg = BConstructor.Helpers.SourceHelper.GetStringSource("check_block_count");
                    string title = BConstructor.Helpers.SourceHelper.GetStringSource("error");
                    MessageBox.Show(msg, title);
                    return;
                }

                if (StartBuyCollection.Limits.Count > 0 && EndBuyCollection.Limits.Count > 0)
                {
                    bool isStart = StartBuyCollection.SetFinaleLimitSum();
                    bool isEnd = EndBuyCollection.SetFinaleLimitSum();
                    // The single & runs SetFinaleLimitSum on both lists even when the first
                    // returns false. If either returns false, this side keeps the defaults of a
                    // new SaveCollection and does not count toward conditionAdded.
                    if (isStart & isEnd)
                    {
                        collection.ConditionLimitBuy.BlockLimitStart = StartBuyCollection.Limits;
                        collection.ConditionLimitBuy.StartTotalPower = StartBuyCollection.Power;
                        collection.ConditionLimitBuy.BlockLimitEnd = EndBuyCollection.Limits;
                        collection.ConditionLimitBuy.EndTotalPower = EndBuyCollection.Power;
                        collection.ConditionLimitBuy.EndPowerEnabled = EndBuyCollection.PowerEnabled;
                        collection.ConditionLimitBuy.StartPowerEnabled = StartBuyCollection.PowerEnabled;
                        conditionAdded = true;

                    }
                }
                else
                {
                    // A side with both lists empty is written as null, and CheckUserIndicatorUsage
                    // skips null sides.
                    collection.ConditionLimitBuy = null;
                     // When exactly one list of the pair is filled, an error is shown and the
                     // method returns early, before the sell side is checked.
                     if (StartBuyCollection.Limits.Count == 0 && EndBuyCollection.Limits.Count > 0 ||
                        StartBuyCollection.Limits.Count > 0 && EndBuyCollection.Limits.Count == 0)
                    {
                        string msg = BConstructor.Helpers.SourceHelper.GetStringSource("check_block_buy");
                        string title = BConstructor.Helpers.SourceHelper.GetStringSource("error");
                        MessageBox.Show(msg, title);
                        return;
                    }
                    
                }

                if (StartSellCollection.Limits.Count > 0 && EndSellCollection.Limits.Count > 0)
                {
                    bool isStart = StartSellCollection.SetFinaleLimitSum();
                    bool isEnd = EndSellCollection.SetFinaleLimitSum();
                    if (isStart & isEnd)
                    {
                        collection.ConditionLimitSell.BlockLimitStart = StartSellCollection.Limits;
                        collection.ConditionLimitSell.StartTotalPower = StartSellCollection.Power;
                        collection.ConditionLimitSell.BlockLimitEnd = EndSellCollection.Limits;
                        collection.ConditionLimitSell.EndTotalPower = EndSellCollection.Power;
                        collection.ConditionLimitSell.EndPowerEnabled = EndSellCollection.PowerEnabled;
                        collection.ConditionLimitSell.StartPowerEnabled = StartSellCollection.PowerEnabled;
                        conditionAdded = true;
                    }
                }
                else
                {
                    collection.ConditionLimitSell = null;
                    if (StartSellCollection.Limits.Count == 0 && EndSellCollection.Limits.Count > 0 ||
                        StartSellCollection.Limits.Count > 0 && EndSellCollection.Limits.Count == 0)
                    {
                        string msg = BConstructor.Helpers.SourceHelper.GetStringSource("check_block_sell");
                        string title = BConstructor.Helpers.SourceHelper.GetStringSource("error");
                        MessageBox.Show(msg, title);
                        return;
                    }
                    
                }

                // conditionAdded is true only when at least one side had both lists filled and both
                // SetFinaleLimitSum calls returned true. Otherwise nothing is written and no
                // message is shown here.
                if (conditionAdded)
                {
                    // The selection is captured before the reloads below and restored at the end.
                    // The folder is restored first, because the SelectedFolder setter clears
                    // SelectedFile.
                    Folder currentFolder = null;
                    File curFile = null;
                    if (SelectedFile != null)
                    {
                        curFile = SelectedFile;
                    }

                    FileHelper.CreateITSIndicatorsDirectory();

                    string path = "";
                    // The target directory is the selected folder's Path, or the working
                    // directory's Save\indicators\ when no folder is selected or its Path is
                    // empty.
                    if (SelectedFolder != null)
                    {
                        currentFolder = SelectedFolder;
                        if (!string.IsNullOrEmpty(SelectedFolder.Path))
                            path = SelectedFolder.Path;
                        else
                            path = Environment.CurrentDirectory + "\\Save\\indicators\\";

                    }
                    else
                        path = Environment.CurrentDirectory + "\\Save\\indicators\\";

                    // Both writes run before their results are tested, so the tester files are
                    // written even when the indicator file failed.
                    var indicatorSaved = FileHelper.SaveITSIndicatorFile(this.Name, collection, path);
                    var testerFilesSaved = FileHelper.SaveITSIndicatorTesterFiles();
                    // Set whether or not the writes succeed. For example, path "D\A\" or "D\A"
                    // with Name "Trend" both give "D\A\Trend.its", since the trailing backslash is
                    // trimmed first.
                    CurrentPath = path.TrimEnd('\\') + "\\" + this.Name + ".its";
                    if (indicatorSaved && testerFilesSaved)
                    {
                        if (SelectedFolder != null)
                        {
                            if (SelectedFolder.Files == null)
                                SelectedFolder.Files = new ObservableCollection<File>();


                            // Adds a tree entry only when the folder has no file with this Name,
                            // so saving again under the same name does not duplicate it.
                            if (SelectedFolder.Files.Count(t => t.Name == Name) == 0)
                                SelectedFolder.Files.Add(new File()
                                {
                                    Name = Name,
                                    Path = CurrentPath
                                });
                        }

                        CheckUserIndicatorUsage(collection);

                        // Runs any pending paste against the current selection. InsertCommand
                        // ignores its parameter and does nothing when neither CupCopyFile nor
                        // CupCopyFolder is set.
                        InsertCommand.Execute(CupCopyFile);

                        // The two callbacks switch LoaderActive on and off around the MQ4
                        // generation.
                        BcHelper.CreateMq4FileITS(() => { LoaderActive = true; }, () => { LoaderActive = false; });

                        ReloadSaveCollection();

                        if (currentFolder != null)
                        {
                            this.SelectedFolder = currentFolder;
                        }
                        if (curFile != null)
                        {
                            this.SelectedFile = curFile;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Scans all four lists of the saved collection for a limit whose StartBlock.Indicator is a
        /// UserIndicator. When one is found and BcHelper.DeleteATSFile returns true, an information
        /// message is shown if the app settings have UserIndicatorPopupUsage on. Null sides and
        /// null lists are skipped.
        /// </summary>
        private void CheckUserIndicatorUsage(SaveCollection collection)
        {
            bool usesUserBlock = false;

            if (collection.ConditionLimitBuy != null)
            {
                if (collection.ConditionLimitBuy.BlockLimitEnd != null)
                {
                    foreach (var blockLimit in collection.ConditionLimitBuy.BlockLimitEnd)
                    {
                        if (blockLimit.StartBlock.Indicator is UserIndicator) usesUserBlock = true;
                    }
                }

                if (collection.ConditionLimitBuy.BlockLimitStart != null)
                {
                    foreach (var blockLimit in collection.ConditionLimitBuy.BlockLimitStart)
                    {
                        if (blockLimit.StartBlock.Indicator is UserIndicator) usesUserBlock = true;
                    }
                }
            }

            if (collection.ConditionLimitSell != null)
            {
                if (collection.ConditionLimitSell.BlockLimitEnd != null)
                {
                    foreach (var blockLimit in collection.ConditionLimitSell.BlockLimitEnd)
                    {
                        if (blockLimit.StartBlock.Indicator is UserIndicator) usesUserBlock = true;
                    }
                }

                if (collection.ConditionLimitSell.BlockLimitStart != null)
                {
                    foreach (var blockLimit in collection.ConditionLimitSell.BlockLimitStart)
                    {
                        if (blockLimit.StartBlock.Indicator is UserIndicator) usesUserBlock = true;
                    }
                }
            }

            if (usesUserBlock)
            {
                if (BcHelper.DeleteATSFile())
                {
                    // Settings are read only when a user block was found and DeleteATSFile
                    // returned true.
                    var settings = FileHelper.GetAppSettingsITS();
                    if (settings.UserIndicatorPopupUsage)
                    {
                        string message = BConstructor.Helpers.SourceHelper.GetStringSource("user_block_changes");
                        string title = BConstructor.Helpers.SourceHelper.GetStringSource("warning");
                        MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }
        }
    }
}
