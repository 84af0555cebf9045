/*
 * Templated editor that shows an integer view model value in both a text box and a slider, with
 * the slider range bound to the view model's minimum and maximum. The template parts are fetched
 * in OnApplyTemplate and bound when the view activates, and the bindings are disposed on
 * deactivation.
 */
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;

namespace Intromat.Views.Editors
{
    [TemplatePart(Name = "_sliderValue", Type = typeof(Slider))]
    [TemplatePart(Name = "_textBoxValue", Type = typeof(TextBox))]
    public class IntegerValueEditorView : EditorViewBase<ViewModels.Editors.IntegerValueEditorViewModel>
    {
        private Slider _sliderValue = null;
        private TextBox _textBoxValue = null;

        public IntegerValueEditorView()
        {
            DefaultStyleKey = typeof(IntegerValueEditorView);
            this.WhenActivated(d =>
            {
                this.Bind(ViewModel, vm => vm.Value, v => v._textBoxValue.Text)
                    .DisposeWith(d);
                // The slider works in doubles; the (int) cast truncates toward zero, so dragging
                // to 3.7 stores 3.
                this.Bind(ViewModel, vm => vm.Value, v => v._sliderValue.Value, i => (double)i, i => (int)i)
                    .DisposeWith(d);
                this.Bind(ViewModel, vm => vm.MinValue, v => v._sliderValue.Minimum, i => (double)i, i => (int)i)
                    .DisposeWith(d);
                this.Bind(ViewModel, vm => vm.MaxValue, v => v._sliderValue.Maximum, i => (double)i, i => (int)i)
                    .DisposeWith(d);
            });
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _sliderValue = GetTemplateChild("_sliderValue") as Slider;
            _textBoxValue = GetTemplateChild("_textBoxValue") as TextBox;
        }
    }
}
