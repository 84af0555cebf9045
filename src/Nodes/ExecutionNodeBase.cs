/*
 * Base for nodes in the execution chain. Each one gets an execution input and an execution output,
 * both named Flow and shown together in one group, plus a change stream for the input.
 */
using DynamicData;
using Intromat.Model.Compiler;
using Intromat.ViewModels;
using NodeNetwork.ViewModels;
using NodeNetwork.Toolkit.ValueNode;
using System;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;
using Intromat.ViewModels.Editors;
using System.Reactive;

namespace Intromat.Nodes
{
    public abstract class ExecutionNodeBase : CodeGenNodeViewModel
    {
        /// <summary>
        /// Protected, so derived nodes can place more ports in the same group.
        /// </summary>
        protected readonly EndpointGroup _executionFlowGroup;

        protected ExecutionNodeBase(ViewModels.NodeType type) : base(type)
        {
            _executionFlowGroup = new EndpointGroup("Execution Flow");
            FlowOut = new CodeGenInputViewModel<IStatement>(ViewModels.EPortType.Execution)
            {
                Name = "Flow",
                Group = _executionFlowGroup
            };
            Inputs.Add(FlowOut);
            // StartWith emits once at once, so streams combined with this one produce an initial
            // result before any connection changes.
            FlowOutChanged = FlowOut.ValueChanged.Select(_ => Unit.Default).StartWith(Unit.Default);

            FlowIn = new CodeGenOutputViewModel<IStatement>(ViewModels.EPortType.Execution)
            {
                Name = "Flow",
                Group = _executionFlowGroup
            };
            Outputs.Add(FlowIn);
        }

        public ValueNodeOutputViewModel<IStatement> FlowIn { get; }
        public ValueNodeInputViewModel<IStatement> FlowOut { get; }
        public IObservable<Unit> FlowOutChanged { get; }
    }
}
