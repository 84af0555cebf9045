/*
 * Editor view model for boolean expressions. Its static constructor registers
 * BooleanExpressionEditorView with Splat, so ReactiveUI resolves that view for this type.
 */
using ReactiveUI;
using Intromat.Nodes.Code;
using Intromat.Views.Editors;
using Splat;

namespace Intromat.ViewModels.Editors
{
    public class BooleanExpressionEditorViewModel : ExpressionEditorBaseViewModel<bool, BooleanLiteralValue, BooleanLiteralModel>
    {
        static BooleanExpressionEditorViewModel()
        {
            Locator.CurrentMutable.Register(() => new BooleanExpressionEditorView(), typeof(IViewFor<BooleanExpressionEditorViewModel>));
        }
    }
}
