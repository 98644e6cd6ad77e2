// Stand-in for the AvalonEdit control, which no package registry serves here:
// the document of a TextEditor is the text of its TextBox.
using System.Windows.Controls;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// Текст редактора
    /// </summary>
    public class TextDocument
    {
        private readonly TextBox _owner;

        public TextDocument(TextBox owner)
        {
            _owner = owner;
        }

        public string Text
        {
            get => _owner.Text;
            set => _owner.Text = value;
        }
    }
}
