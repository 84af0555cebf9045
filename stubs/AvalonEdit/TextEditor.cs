// Stand-in for the AvalonEdit package (not served): a plain monospaced text editor (no
// highlighting) over a TextDocument.
using System;
using System.Windows.Controls;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit
{
    /// <summary>
    /// Edits its Document; OnTextChanged runs whenever the document text changes.
    /// </summary>
    public class TextEditor : UserControl
    {
        private readonly TextBox _textBox = new()
        {
            AcceptsReturn = true, AcceptsTab = true, FontFamily = new FontFamily("Consolas"),
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto
        };

        public TextEditor()
        {
            Document = new TextDocument();
            Document.TextChanged += (_, e) =>
            {
                if (_textBox.Text != Document.Text) _textBox.Text = Document.Text;
                OnTextChanged(e);
            };
            _textBox.TextChanged += (_, _) => Document.Text = _textBox.Text;
            Content = _textBox;
        }

        public TextDocument Document { get; }

        public string Text
        {
            get => Document.Text;
            set => Document.Text = value;
        }

        /// <summary>
        /// The caret position as an offset into the document text.
        /// </summary>
        public int CaretOffset
        {
            get => _textBox.CaretIndex;
            set => _textBox.CaretIndex = value;
        }

        protected virtual void OnTextChanged(EventArgs e)
        {
        }
    }
}
