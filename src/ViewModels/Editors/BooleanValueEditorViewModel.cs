/*
 * Plain boolean value editor. Its static constructor registers BooleanValueEditorView in Splat's
 * locator as the IViewFor of this view model.
 */
using ReactiveUI;
using NodeNetwork.Toolkit.ValueNode;
using Intromat.Views.Editors;
using Splat;

namespace Intromat.ViewModels.Editors
{
    public class BooleanValueEditorViewModel : ValueEditorViewModel<bool>
    {
        static BooleanValueEditorViewModel()
        {
            Locator.CurrentMutable.Register(() => new BooleanValueEditorView(), typeof(IViewFor<BooleanValueEditorViewModel>));
        }
    }
}
