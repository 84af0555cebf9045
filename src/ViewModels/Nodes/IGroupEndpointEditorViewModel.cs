using System.Reactive;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace Intromat.ViewModels.Nodes
{
    /// <summary>
    /// The editor of a group node's endpoint: its name, its place and its removal.
    /// </summary>
    public interface IGroupEndpointEditorViewModel
    {
        Endpoint Endpoint { get; }
        ReactiveCommand<Unit, Unit> MoveUp { get; }
        ReactiveCommand<Unit, Unit> MoveDown { get; }
        ReactiveCommand<Unit, Unit> Delete { get; }
    }
}
