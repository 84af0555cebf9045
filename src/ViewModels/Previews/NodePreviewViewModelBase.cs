/*
 * Member-less ReactiveObject base type shared by the node preview view models.
 */
using ReactiveUI;

namespace Intromat.ViewModels.Previews
{
    public abstract class NodePreviewViewModelBase : ReactiveObject
    {
    }
}
