/*
 * Gives pending connections, the wire being dragged before it is dropped, a subclass of their own,
 * so the view locator resolves CodeGenPendingConnectionView for them.
 */
using Intromat.Views;
using NodeNetwork.ViewModels;
using NodeNetwork.Views;
using ReactiveUI;
using Splat;

namespace Intromat.ViewModels
{
    public class CodeGenPendingConnectionViewModel : PendingConnectionViewModel
    {
        static CodeGenPendingConnectionViewModel()
        {
            Locator.CurrentMutable.Register(() => new CodeGenPendingConnectionView(), typeof(IViewFor<CodeGenPendingConnectionViewModel>));
        }

        public CodeGenPendingConnectionViewModel(NetworkViewModel parent) : base(parent)
        {
        }
    }
}
