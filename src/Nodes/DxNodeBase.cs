/*
 * Base for GPU nodes that merges the value-change signals of every value-carrying input into one
 * AnyInputChanged stream, and lets the node be resized in both directions.
 */
using DynamicData;
using Intromat.ViewModels;
using ReactiveUI;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace Intromat.Nodes
{
    public abstract class DxNodeBase : CodeGenNodeViewModel
    {
        protected DxNodeBase() : base(ViewModels.NodeType.Literal)
        {
            // The input list is watched as a changing set, so inputs added later also feed the
            // merged stream.
            var inputChanged = Inputs
                    .Connect()
                    .Filter(input => input is NodeNetwork.Toolkit.ValueNode.ValueNodeInputViewModelBase)
                    .WhenValueChanged(input => ((NodeNetwork.Toolkit.ValueNode.ValueNodeInputViewModelBase)input).UnitValueChanged);
            AnyInputChanged = inputChanged.SelectMany(i => i);
            AnyInputChanged.Subscribe(_ => { });
            Resizable = NodeNetwork.ViewModels.ResizeOrientation.HorizontalAndVertical;
        }

        public IObservable<Unit> AnyInputChanged { get; }
    }
}
