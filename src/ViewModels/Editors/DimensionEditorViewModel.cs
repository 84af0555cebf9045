/*
 * Integer expression editor that differs only in its view: its static constructor maps it to
 * DimensionEditorView through Splat's locator.
 */
using ReactiveUI;
using Intromat.Views.Editors;
using Splat;

namespace Intromat.ViewModels.Editors
{
    public class DimensionEditorViewModel : IntegerExpressionEditorViewModel
    {
        static DimensionEditorViewModel()
        {
            Locator.CurrentMutable.Register(() => new DimensionEditorView(), typeof(IViewFor<DimensionEditorViewModel>));
        }
    }
}
