/*
 * Node input view model that builds its own port, with visibility and placement chosen by port
 * type, and tracks whether the mouse is over the input. Its view is registered with Splat per
 * closed generic type.
 */
using Intromat.Views;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.ViewModels;
using NodeNetwork.Views;
using ReactiveUI;
using Splat;
using System.Linq.Expressions;
using System.Reactive.Linq;

namespace Intromat.ViewModels
{
    public class CodeGenInputViewModel<T> : ValueNodeInputViewModel<T>
    {
        /// <summary>
        /// C# runs a static constructor once per closed generic type, so each T registers
        /// NodeInputView separately.
        /// </summary>
        static CodeGenInputViewModel()
        {
            Locator.CurrentMutable.Register(() => new NodeInputView(), typeof(IViewFor<CodeGenInputViewModel<T>>));
        }

        public CodeGenInputViewModel(EPortType type) : base(
            ValidationAction.PushDefaultValue,
            ValidationAction.IgnoreValidation)
        {
            var portViewModel = new CodeGenPortViewModel();
            portViewModel.PortType = type;
            Port = portViewModel;

            // Execution inputs get a visible port on the right and texture inputs a visible port
            // in the default position; other types keep the port's default visibility.
            if (type == EPortType.Execution)
            {
                portViewModel.IsPortVisible = true;
                this.PortPosition = PortPosition.Right;
            }
            else if (type == EPortType.Texture)
            {
                portViewModel.IsPortVisible = true;
            }
        }

        private bool _isMouseOver;

        public bool IsMouseOver
        {
            get => _isMouseOver;
            set => this.RaiseAndSetIfChanged(ref _isMouseOver, value);
        }

    }
}
