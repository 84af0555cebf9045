/*
 * Connection view model whose view is registered with the Splat locator, so ReactiveUI displays
 * these connections with CodeGenConnectionView.
 */
using System.Reactive.Linq;
using DynamicData;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.ViewModels;
using ReactiveUI;
using Splat;
using System.Reactive.Subjects;
using Intromat.Views;
using NodeNetwork.Views;

namespace Intromat.ViewModels
{
    public class CodeGenConnectionViewModel : ConnectionViewModel
    {
        /// <summary>
        /// Runs once before the first instance is made, so the view registration exists before any
        /// such connection needs a view.
        /// </summary>
        static CodeGenConnectionViewModel()
        {
            Locator.CurrentMutable.Register(() => new CodeGenConnectionView(), typeof(IViewFor<CodeGenConnectionViewModel>));
        }

        /// <summary>
        /// Adds nothing to the base connection between output and input.
        /// </summary>
        public CodeGenConnectionViewModel(NetworkViewModel parent, NodeInputViewModel input, NodeOutputViewModel output) : base(parent, input, output)
        {

        }

    }
}
