/*
 * Defines the port view model for code-generation endpoints: it carries the port's kind and a
 * visibility flag. Node columns watch that flag, and drags between ports are wrapped in one undo
 * group.
 */
using System;
using Intromat.Views;
using NodeNetwork.ViewModels;
using NodeNetwork.Views;
using ReactiveUI;
using Splat;

namespace Intromat.ViewModels;

public class CodeGenPortViewModel : PortViewModel
{
    static CodeGenPortViewModel()
    {
        Locator.CurrentMutable.Register(() => new CodeGenPortView(), typeof(IViewFor<CodeGenPortViewModel>));
    }

    public CodeGenPortViewModel()
    {
        // The observable emits the current visibility at once and then every later change; node
        // view models use it to refresh their port columns.
        IsPortVisibleChanged = this.WhenAnyValue(vm => vm.IsPortVisible);
    }

    private EPortType _portType;
    public EPortType PortType
    {
        get => _portType;
        set => this.RaiseAndSetIfChanged(ref _portType, value);
    }


    private bool _isPortVisible;
    public bool IsPortVisible
    {
        get => _isPortVisible;
        set => this.RaiseAndSetIfChanged(ref _isPortVisible, value);
    }

    public IObservable<bool> IsPortVisibleChanged { get; }

    public override void OnDragFromPort()
    {
        // Walks from the port up three parents to the network, so it assumes the port belongs to a
        // node inside a CodeGenNetworkViewModel.
        var doc = ((CodeGenNetworkViewModel)Parent.Parent.Parent).Document;
        var undoRedoVM = doc.MainViewModel.UndoRedo;
        // Opens the undo group before the base drag starts, so the edits from the drag are
        // collected into one undo step.
        undoRedoVM.PushGroup(doc);
        base.OnDragFromPort();
    }

    public override void OnDropOnPort()
    {
        var doc = ((CodeGenNetworkViewModel)Parent.Parent.Parent).Document;
        var undoRedoVM = doc.MainViewModel.UndoRedo;
        base.OnDropOnPort();
        // Closes the group after the base drop has made its changes, which pairs it with the push
        // made when the drag began.
        undoRedoVM.PopGroup();
    }
}
