/*
 * Edits an integer dimension with a slider and shows the evaluated dimension as text. The slider
 * is tied both ways to CustomValue, MinValue and MaxValue, while the text follows Value, so the
 * slider and the read-out come from different properties.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Intromat.Nodes.Code;
using Intromat.ViewModels.Editors;
using ReactiveUI;

#nullable enable

namespace Intromat.Views.Editors
{
    [TemplatePart(Name = "_sliderValue", Type = typeof(Slider))]
    [TemplatePart(Name = "_textBlockValue", Type = typeof(TextBlock))]
    public class DimensionEditorView : EditorViewBase<DimensionEditorViewModel>
    {
        Slider _sliderValue = null!;
        TextBlock _textBlockValue = null!;

        public DimensionEditorView()
        {
            DefaultStyleKey = typeof(DimensionEditorView);

            this.WhenActivated(d =>
            {
                // The text block shows the evaluated dimension of the current value; a null value
                // shows "0". The input's size arrives on the render thread, so it is shown through
                // the view's dispatcher.
                this.WhenAnyValue(v => v.ViewModel.Value).ObserveOn(Dispatcher).Select(v => ((IntLiteralValue?)v)?.EvaluateDimension().ToString() ?? "0").BindTo(this, v => v._textBlockValue.Text).DisposeWith(d);
                // Slider works in doubles, so the int widens on the way in and the (int) cast
                // truncates on the way out; a slider position of 7.8 writes 7.
                this.Bind(ViewModel, vm => vm.CustomValue, v => v._sliderValue.Value, i => i, v => (int)v).DisposeWith(d);
                // Slider keeps its Value inside Minimum and Maximum, so these bounds limit what
                // can reach CustomValue, and they are also written back as truncated ints.
                this.Bind(ViewModel, vm => vm.MinValue, v => v._sliderValue.Minimum, i => i, v => (int)v).DisposeWith(d);
                this.Bind(ViewModel, vm => vm.MaxValue, v => v._sliderValue.Maximum, i => i, v => (int)v).DisposeWith(d);
            });
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _sliderValue = (Slider)GetTemplateChild("_sliderValue");
            _textBlockValue = (TextBlock)GetTemplateChild("_textBlockValue");
        }
    }
}
