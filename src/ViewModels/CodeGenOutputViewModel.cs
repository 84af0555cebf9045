/*
 * Defines the output endpoint type for code-generation nodes: it attaches a visible
 * code-generation port of the given kind and moves execution outputs to the left side of the node.
 */
using Intromat.Views;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.Views;
using ReactiveUI;
using Splat;

namespace Intromat.ViewModels;

public class CodeGenOutputViewModel<T> : ValueNodeOutputViewModel<T>
{
    static CodeGenOutputViewModel()
    {
        // A static constructor runs once for each closed generic type, so each
        // CodeGenOutputViewModel<T> gets its own view registration.
        Locator.CurrentMutable.Register(() => new NodeOutputView(), typeof(IViewFor<CodeGenOutputViewModel<T>>));
    }

    public CodeGenOutputViewModel(EPortType type)
    {
        Port = new CodeGenPortViewModel { PortType = type, IsPortVisible = true };
        // Every port type except Execution keeps the base class's default position.
        if (type == EPortType.Execution) PortPosition = NodeNetwork.ViewModels.PortPosition.Left;
    }

    private bool _isMouseOver;
    public bool IsMouseOver
    {
        get => _isMouseOver;
        set => this.RaiseAndSetIfChanged(ref _isMouseOver, value);
    }
}
