/*
 * Extends the AvalonEdit text editor with a Text dependency property that binds two-way by
 * default. Text set from outside is copied into the editor's Document by the change callback.
 * Edits in the Document are copied back into Text by OnTextChanged. The equality check in the
 * callback stops that round trip from repeating.
 */
using System;
using System.ComponentModel;
using System.Windows;
using ICSharpCode.AvalonEdit;

namespace Intromat.Controls
{
    /// <inheritdoc cref="TextEditor" />
    public class SourceEditor : TextEditor, INotifyPropertyChanged
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string),
            typeof(SourceEditor), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDependencyPropertyChanged));

        /// <summary>
        /// Hides the base Text so that bindings target the dependency property; setting it also
        /// raises PropertyChanged.
        /// </summary>
        public new string? Text
        {
            get => (string?)GetValue(TextProperty);
            set {
                SetValue(TextProperty, value);
                RaisePropertyChanged(nameof(Text));
            }
        }

        protected static void OnDependencyPropertyChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            var editor = (SourceEditor) obj;
            // Before the Document exists, incoming text is ignored, and so is text the Document
            // already holds, such as the echo of typing in the editor.
            if (editor.Document == null || editor.Document.Text == (string?) args.NewValue) return;

            var caret = editor.CaretOffset;
            var str = args.NewValue ?? "";

            editor.Document.Text = (string) str;
            // Keeps the caret in range when the new text is shorter; for example, caret 10 with
            // new text of length 4 ends at 4.
            editor.CaretOffset = Math.Min(caret, editor.Document.Text.Length);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (Document != null) Text = Document.Text;

            base.OnTextChanged(e);
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler? PropertyChanged;

        public void RaisePropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        #endregion
    }
}
