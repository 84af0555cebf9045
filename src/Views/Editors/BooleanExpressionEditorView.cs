/*
 * Edits a boolean expression view model's CustomValue with a check box and echoes it as text. The
 * style found through DefaultStyleKey supplies the template, OnApplyTemplate takes its two named
 * parts, and activation binds them until deactivation disposes the bindings.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using Intromat.ViewModels.Editors;
using ReactiveUI;
#nullable enable

namespace Intromat.Views.Editors
{
    [TemplatePart(Name = "_checkBoxValue", Type = typeof(CheckBox))]
    [TemplatePart(Name = "_textBlockValue", Type = typeof(TextBlock))]
    public class BooleanExpressionEditorView : EditorViewBase<BooleanExpressionEditorViewModel>
    {
        CheckBox _checkBoxValue = null!;
        TextBlock _textBlockValue = null!;

        public BooleanExpressionEditorView()
        {
            DefaultStyleKey = typeof(BooleanExpressionEditorView);

            this.WhenActivated(d =>
            {
                // This is a read-only echo of CustomValue's ToString form, and it refreshes
                // whenever the check box below writes a new value.
                this.OneWayBind(ViewModel, vm => vm.CustomValue, v => v._textBlockValue.Text, (b => b.ToString())).DisposeWith(d);
                this.Bind(ViewModel, vm => vm.CustomValue, v => v._checkBoxValue.IsChecked).DisposeWith(d);
            });
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _checkBoxValue = (CheckBox)GetTemplateChild("_checkBoxValue");
            _textBlockValue = (TextBlock)GetTemplateChild("_textBlockValue");
        }
    }
}
