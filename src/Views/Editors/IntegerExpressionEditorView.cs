/*
 * Keeps an integer expression's custom value in two-way sync with a slider and a text box taken
 * from the control's template. OnApplyTemplate finds the named parts. BindUI runs on each
 * activation to bind the value and the slider's range, and all bindings are disposed on
 * deactivation.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using Intromat.ViewModels.Editors;
using ReactiveUI;

namespace Intromat.Views.Editors
{
    [TemplatePart(Name = "_sliderValue", Type = typeof(Slider))]
    [TemplatePart(Name = "_textBoxValue", Type = typeof(TextBox))]
    public class IntegerExpressionEditorView : EditorViewBase<IntegerExpressionEditorViewModel>
    {
        Slider? _sliderValue = null;
        TextBox? _textBoxValue = null;

        public IntegerExpressionEditorView()
        {
            this.DefaultStyleKey = typeof(IntegerExpressionEditorView);
            this.WhenActivated(BindUI);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Either field stays null if the template has no matching part.
            _sliderValue = GetTemplateChild("_sliderValue") as Slider;
            _textBoxValue = GetTemplateChild("_textBoxValue") as TextBox;
        }

        private void BindUI(CompositeDisposable d)
        {
            this.Bind(ViewModel, vm => vm.CustomValue, v => v._textBoxValue.Text).DisposeWith(d);
            // The slider's double is truncated toward zero when written back, so dragging to 3.7
            // stores 3 and -3.7 stores -3.
            this.Bind(ViewModel, vm => vm.CustomValue, v => v._sliderValue.Value, i => (double)i, v => (int)v).DisposeWith(d);
            this.Bind(ViewModel, vm => vm.MinValue, v => v._sliderValue.Minimum, i => (double)i, v => (int)v).DisposeWith(d);
            this.Bind(ViewModel, vm => vm.MaxValue, v => v._sliderValue.Maximum, i => (double)i, v => (int)v).DisposeWith(d);
        }
    }
}
