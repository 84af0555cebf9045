/*
 * Templated editor that binds a string view model's Value two-way to its template's text box while
 * the view is active.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;

namespace Intromat.Views.Editors
{
    [TemplatePart(Name = "_textBoxValue", Type = typeof(TextBox))]
    public class StringValueEditorView : EditorViewBase<ViewModels.Editors.StringValueEditorViewModel>
    {
        private TextBox _textBoxValue = null;

        public StringValueEditorView()
        {
            // Makes WPF use the default style keyed by this type, whose template must supply
            // _textBoxValue.
            DefaultStyleKey = typeof(StringValueEditorView);
            this.WhenActivated(d =>
            {
                this.Bind(ViewModel, vm => vm.Value, v => v._textBoxValue.Text)
                    .DisposeWith(d);
            });
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _textBoxValue = GetTemplateChild("_textBoxValue") as TextBox;
        }
    }
}
