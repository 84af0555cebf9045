/*
 * Keeps a float value in two-way sync with a slider and a text box taken from the control's
 * template. OnApplyTemplate finds the named parts. BindUI, run on every activation, binds the
 * value and the slider's range, and the bindings are disposed on deactivation.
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
    public class FloatValueEditorView : EditorViewBase<FloatValueEditorViewModel>
    {
        Slider? _sliderValue = null;
        TextBox? _textBoxValue = null;

        public FloatValueEditorView()
        {
            this.DefaultStyleKey = typeof(FloatValueEditorView);
            this.WhenActivated(BindUI);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A missing or differently typed part leaves the field null.
            _sliderValue = GetTemplateChild("_sliderValue") as Slider;
            _textBoxValue = GetTemplateChild("_textBoxValue") as TextBox;
        }

        private void BindUI(CompositeDisposable d)
        {
            this.Bind(ViewModel, vm => vm.Value, v => v._textBoxValue.Text).DisposeWith(d);
            this.Bind(ViewModel, vm => vm.Value, v => v._sliderValue.Value, i => (double)i, v => (float)v).DisposeWith(d);
            // Minimum and Maximum are bound both ways, so the view model's limits set the slider's
            // range and range changes on the slider flow back as floats.
            this.Bind(ViewModel, vm => vm.MinValue, v => v._sliderValue.Minimum, i => (double)i, v => (float)v).DisposeWith(d);
            this.Bind(ViewModel, vm => vm.MaxValue, v => v._sliderValue.Maximum, i => (double)i, v => (float)v).DisposeWith(d);
        }
    }
}
