// Stand-in for the AvalonEdit package (not served): the text an editor shows and edits.
using System;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// Holds the text; TextChanged is raised on every change, from typing or from code.
    /// </summary>
    public class TextDocument
    {
        private string _text = "";

        public event EventHandler? TextChanged;

        public string Text
        {
            get => _text;
            set
            {
                if (_text == value) return;
                _text = value;
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
