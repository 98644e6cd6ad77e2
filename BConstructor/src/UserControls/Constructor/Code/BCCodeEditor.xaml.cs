/*
 * An editor window for a user block's code and helper methods. On open, SetBlocks either loads an
 * existing block into the editors or creates a new Block and suggests the next free name from
 * BcHelper; the CTS or ITS variant is chosen by is_cts. Saving checks the name and code are
 * non-empty and asks BcHelper whether the name may be used. It then stores the block, passes it to
 * the callback and closes the window. Menu items load a block from a file through FileHelper or
 * export the current one. Buttons add extra function tabs and parameter rows.
 */
namespace BConstructor.UserControls.Constructor.Code
{
    using BConstructor.Helpers.BlockConstr;
    using CRUD.Core;
    using CTSModel.Models.Blocks;
    using CTSModel.Models.Indicators;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using Block = CTSModel.Models.Blocks.Block;

    /// <summary>
    /// Логика взаимодействия для BCCodeEditor.xaml
    /// </summary>
    public partial class BCCodeEditor : Window
    {
        /// <summary>
        /// Receives the saved Block; may be null.
        /// </summary>
        public Action<Block> CallbackAction = null;

        /// <summary>
        /// The block being edited; SetBlocks replaces it with a new Block when it has no content.
        /// </summary>
        public Block ChangeBlock = null;

        /// <summary>
        /// Chooses between the CTS and ITS storage and naming calls in BcHelper.
        /// </summary>
        private bool is_cts = true;
        public string MethodName = "";
        public string MethodType = "";
        public string MethodBody = "";
        public string Method1VarsString = "";

        public BCCodeEditor(Action<Block> callbackAction = null, Block changeBlock = null, bool is_cts = true)
        {
            this.InitializeComponent();
            this.is_cts = is_cts;
            this.Method1Vars = new ObservableCollection<CTSModel.Models.Code.MethodParams>();
            this.CallbackAction = callbackAction;
            this.ChangeBlock = changeBlock;
            this.SetBlocks();
            this.SetText();
        }

        public ObservableCollection<CTSModel.Models.Code.MethodParams> Method1Vars { get; set; }

        public List<string> TextArray = new List<string> { "void", "bool", "string", "int", "double" };

        /// <summary>
        /// Loads the name and code of ChangeBlock into the form, replacing the editors' text.
        /// </summary>
        private void SetBlocks()
        {
            // A block counts as existing only if it has a NestedBlock or an Indicator. Otherwise,
            // including null, a fresh Block is created and only the name box is reset; the code
            // editors keep their text.
            if (this.ChangeBlock != null && (this.ChangeBlock.NestedBlock != null || this.ChangeBlock.Indicator != null))
            {
                // An empty ScreenName leaves the current name text unchanged.
                if (!string.IsNullOrEmpty(this.ChangeBlock.ScreenName))
                    this.name.Text = this.ChangeBlock.ScreenName;

                if (this.ChangeBlock.Indicator != null)
                {
                    // Only UserIndicator carries code; any other indicator type leaves the editors
                    // as they were.
                    if (this.ChangeBlock.Indicator is UserIndicator c)
                    {
                        this.CodeBox.Text = c.Code;
                        // A null Methods value clears the function editor instead of leaving old
                        // text.
                        this.Function1Box.Text = c.Methods ?? "";
                    }
                }
            }
            else
            {
                this.ChangeBlock = new Block();
                if (this.is_cts)
                    this.name.Text = BcHelper.GetNextNameToSave();
                else
                    this.name.Text = BcHelper.GetNextNameToSaveITS();
            }
        }

        private void Save(string text, bool with_callback = true)
        {
            // Trim strips only newlines, tabs and carriage returns at both ends; spaces are kept.
            var methodText = this.Function1Box.Document.Text.Trim('\n', '\t', '\r');

            this.ChangeBlock.ScreenName = this.name.Text;
            // Each save replaces the Indicator with a new UserIndicator. Other fields of
            // ChangeBlock, such as NestedBlock, stay as they were.
            this.ChangeBlock.Indicator = new UserIndicator
            {
                Code = text,
                Methods = methodText
            };

            // With with_callback false, only the in-memory ChangeBlock is updated; nothing is
            // stored, no callback runs and the window stays open.
            if (with_callback)
            {
                if (this.is_cts)
                    BcHelper.SaveBlock(this.ChangeBlock, this.name.Text, "");
                else
                    BcHelper.SaveITSBlock(this.ChangeBlock, this.name.Text, "");
                this.CallbackAction?.Invoke(this.ChangeBlock);
                this.Close();
            }
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.name.Text))
            {
                MessageBox.Show("Введите имя блока", "Ошибка");
                return;
            }

            var text = this.CodeBox.Document.Text.Trim('\n', '\t', '\r');
            if (string.IsNullOrEmpty(text))
            {
                MessageBox.Show("Введите код блока", "Ошибка");
                return;
            }

            // && binds tighter than ||, so only the name check matching is_cts decides the result.
            // When it fails, this handler saves nothing and shows no message.
            if (BcHelper.CanSaveSettings(this.name.Text) && this.is_cts == true || BcHelper.CanSaveITSSettings(this.name.Text) && this.is_cts != true)
            {
                this.Save(text);
            }
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Number for the next function tab; the handler below keeps it between 1 and 5.
        /// </summary>
        int _nextFunctionNumber = 1;

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Inserts before the last tab and caps the count at five, so _nextFunctionNumber goes from 1 to 5 and
            // each new tab is labelled "function N".
            if (this._nextFunctionNumber < 6)
            {
                this.MainTabControl.Items.Insert(this.MainTabControl.Items.Count - 1, new TabItem { Header = "function " + this._nextFunctionNumber });
                this._nextFunctionNumber++;
            }
            else
                MessageBox.Show("Количество функций не может превышать 5", "Ошибка");
        }
        /// <summary>
        /// Number for the next parameter name; it only ever increases here.
        /// </summary>
        int _nextVarNumber = 1;

        private void AddNewVar_OnClick(object sender, RoutedEventArgs e)
        {
            // New parameters are named a1, a2 and so on, and start with Type 0.
            this.Method1Vars.Add(new CTSModel.Models.Code.MethodParams { Name = "a" + _nextVarNumber, Type = 0});
            _nextVarNumber = _nextVarNumber + 1;
        }

        /// <summary>
        /// Maps 1 to int, 2 to double, 3 to bool and 4 to string; any other value, 0 included,
        /// gives void.
        /// </summary>
        private string TypeConvert(int type)
        {
            switch (type)
            {
                case 1:
                    return "int";
                case 2:
                    return "double";
                case 3:
                    return "bool";
                case 4:
                    return "string";
            }
            return "void";
        }

        private void SetText()
        {
        }

        private string SetMethod()
        {
            return "";
        }

        /// <summary>
        /// The doubled braces are escaped literal braces. For example, MethodBody "x" gives a
        /// newline, then "{x ", then a newline and "}".
        /// </summary>
        private string SetBody()
        {
            return String.Format("\n{{{0} \n}}", MethodBody);
        }

        private string SetSignatire()
        {
            SetText();
            string signature = "";
            if (Method1Vars.Count > 0)
            {
                for (int i = 0; i < Method1Vars.Count; i++)
                {
                    var arg = Method1Vars[i];
                    if (i != Method1Vars.Count - 1)
                    {
                        signature += TypeConvert(arg.Type + 1) + " " + arg.Name + ",";
                    }
                    else
                    {
                        signature += TypeConvert(arg.Type + 1) + " " + arg.Name;
                    }

                }
            }
            return "";
        }

        /// <summary>
        /// A null result from FileHelper, for example a cancelled load, leaves the editor
        /// untouched.
        /// </summary>
        private void LoadMenu_OnClick(object sender, RoutedEventArgs e)
        {
            var block = FileHelper.LoadCodeIndicatorITS();
            if (block != null)
                this.SetITS(block);
        }

        /// <summary>
        /// Unlike the Save button, this does not check the name and always uses the ITS file
        /// format. It updates ChangeBlock without storing it through BcHelper, and the window stays
        /// open.
        /// </summary>
        private void SaveAsMenu_OnClick(object sender, RoutedEventArgs e)
        {
            var text = this.CodeBox.Document.Text.Trim('\n', '\t', '\r');
            if (string.IsNullOrEmpty(text))
            {
                MessageBox.Show("Введите код блока", "Ошибка");
                return;
            }
            this.Save(text, false);

            FileHelper.SaveUserIndicatorITS(this.ChangeBlock, this.name.Text);
        }

        /// <summary>
        /// The loaded block goes through the same rule as on open, so a block with neither
        /// NestedBlock nor Indicator is replaced and the name reset.
        /// </summary>
        private void SetITS(Block block)
        {
            this.ChangeBlock = block;
            this.SetBlocks();
        }
    }
}
