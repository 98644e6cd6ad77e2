// Stand-in for the AvalonEdit control, which no package registry serves here:
// a plain TextBox with the members the code editor window uses.
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// Многострочный редактор кода на основе TextBox
    /// </summary>
    public class TextEditor : TextBox
    {
        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            TextWrapping = TextWrapping.NoWrap;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            Document = new TextDocument(this);
        }

        /// <summary>
        /// Документ редактора (текст самого TextBox)
        /// </summary>
        public TextDocument Document { get; }

        /// <summary>
        /// Имя подсветки синтаксиса; заглушка её не рисует
        /// </summary>
        public string SyntaxHighlighting { get; set; }

        /// <summary>
        /// Показ номеров строк; заглушка их не рисует
        /// </summary>
        public bool ShowLineNumbers { get; set; }
    }
}
