/*
 * Templated editor that binds a string expression view model's CustomValue two-way to a text box
 * from its template, binding on activation and disposing on deactivation.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;

namespace Intromat.Views.Editors
{
    [TemplatePart(Name = "_textBoxValue", Type = typeof(TextBox))]
    public class StringExpressionEditorView : EditorViewBase<ViewModels.Editors.StringExpressionEditorViewModel>
    {
        private TextBox _textBoxValue = null;

        public StringExpressionEditorView()
        {
            DefaultStyleKey = typeof(StringExpressionEditorView);
            this.WhenActivated(d =>
            {
                this.Bind(ViewModel, vm => vm.CustomValue, v => v._textBoxValue.Text)
                    .DisposeWith(d);
            });
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Leaves the field null if the template has no TextBox named _textBoxValue.
            _textBoxValue = GetTemplateChild("_textBoxValue") as TextBox;
        }
    }
}
