/*
 * Works like the expression variant's check-box-and-text editor, but it is bound to the view
 * model's Value rather than CustomValue.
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
    public class BooleanValueEditorView : EditorViewBase<BooleanValueEditorViewModel>
    {
        CheckBox _checkBoxValue = null!;
        TextBlock _textBlockValue = null!;

        public BooleanValueEditorView()
        {
            DefaultStyleKey = typeof(BooleanValueEditorView);

            this.WhenActivated(d =>
            {
                this.OneWayBind(ViewModel, vm => vm.Value, v => v._textBlockValue.Text, (b => b.ToString())).DisposeWith(d);
                // The binding runs both ways, so toggling the check box writes Value, which in
                // turn updates the text block bound just above.
                this.Bind(ViewModel, vm => vm.Value, v => v._checkBoxValue.IsChecked).DisposeWith(d);
            });
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If the template lacks a named part, GetTemplateChild returns null and the field
            // stays null, yet the activation bindings depend on these fields being set.
            _checkBoxValue = (CheckBox)GetTemplateChild("_checkBoxValue");
            _textBlockValue = (TextBlock)GetTemplateChild("_textBlockValue");
        }
    }
}
