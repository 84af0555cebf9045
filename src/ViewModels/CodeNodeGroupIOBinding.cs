/*
 * Creates the endpoints that mirror a port across a node group's boundary, on the group node and
 * on its entrance and exit nodes. Each mirrored endpoint keeps the source port's name and
 * EPortType. Because the value type is only known at runtime, the closed generic endpoint and
 * editor types are built by reflection. Each one is given a GroupEndpointEditorViewModel that
 * refers back to this binding.
 */
using System;
using Intromat.ViewModels.Nodes;
using NodeNetwork.Toolkit.Group;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.ViewModels;
using DynamicData;

namespace Intromat.ViewModels;

public class CodeNodeGroupIOBinding : ValueNodeGroupIOBinding
{
    public CodeNodeGroupIOBinding(NodeViewModel groupNode, NodeViewModel entranceNode, NodeViewModel exitNode) : base(groupNode, entranceNode, exitNode)
    {
    }

    public override ValueNodeOutputViewModel<T> CreateCompatibleOutput<T>(ValueNodeInputViewModel<T> input)
    {
        return (ValueNodeOutputViewModel<T>) CreateOutput(((CodeGenPortViewModel)input.Port).PortType, input.Name, typeof(T), false);
    }

    public override ValueNodeOutputViewModel<IObservableList<T>> CreateCompatibleOutput<T>(ValueListNodeInputViewModel<T> input)
    {
        // For a list input, the value type passed on is the element type T, and CreateOutput wraps
        // it in IObservableList again.
        return (ValueNodeOutputViewModel<IObservableList<T>>) CreateOutput(((CodeGenPortViewModel)input.Port).PortType, input.Name, typeof(T), true);
    }

    public NodeOutputViewModel CreateOutput(EPortType portType, string name, Type valueType, bool list)
    {
        // With valueType int and list true, ioType is IObservableList<int>, so this builds a
        // CodeGenOutputViewModel<IObservableList<int>>; with list false it builds
        // CodeGenOutputViewModel<int>.
        var ioType = list ? typeof(IObservableList<>).MakeGenericType(valueType) : valueType;
        var outType = typeof(CodeGenOutputViewModel<>).MakeGenericType(ioType);
        var editorType = typeof(GroupEndpointEditorViewModel<>).MakeGenericType(ioType);

        // The portType argument selects the single-EPortType constructor, so the mirrored output
        // gets the same port kind and, for Execution, the same left placement.
        var vm = (NodeOutputViewModel) Activator.CreateInstance(outType, portType)!;
        var editor = (NodeEndpointEditorViewModel) Activator.CreateInstance(editorType, this)!;

        vm.Name = name;
        vm.Editor = editor;

        return vm;
    }

    public override ValueNodeInputViewModel<T> CreateCompatibleInput<T>(ValueNodeOutputViewModel<T> output)
    {
        return (ValueNodeInputViewModel<T>) CreateInput(((CodeGenPortViewModel)output.Port).PortType, output.Name, typeof(T));
    }

    public NodeInputViewModel CreateInput(EPortType portType, string name, Type valueType)
    {
        var inType = typeof(CodeGenInputViewModel<>).MakeGenericType(valueType);
        var editorType = typeof(GroupEndpointEditorViewModel<>).MakeGenericType(valueType);

        var vm = (NodeInputViewModel) Activator.CreateInstance(inType, portType)!;
        var editor = (NodeEndpointEditorViewModel) Activator.CreateInstance(editorType, this)!;

        vm.Name = name;
        vm.Editor = editor;
        // Keeps the group editor visible even once the input is connected.
        vm.HideEditorIfConnected = false;

        return vm;
    }
}
