/*
 * Shows a node network for a CodeGenNetworkViewModel and turns each node drag into one undoable
 * step. The constructor finds the group, ungroup and open-group menu items by name in the nodeMenu
 * context menu resource. On activation it pairs drag-start and drag-end events and hands the view
 * model to the inner network view. It also binds those menu items to the view model's commands.
 * RecordNodeDragAction then writes the grouped undo entries.
 */
using Intromat.ViewModels;
using MoreLinq;
using NodeNetwork.ViewModels;
using NodeNetwork.Views;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Controls;

namespace Intromat.Views
{
    /// <summary>
    /// Interaction logic for CodeGenNetworkView.xaml
    /// </summary>
    public partial class CodeGenNetworkView : UserControl, IViewFor<CodeGenNetworkViewModel>
    {
        private readonly MenuItem _groupNodesButton;
        private readonly MenuItem _openGroupButton;
        private readonly MenuItem _ungroupNodesButton;

        public CodeGenNetworkView()
        {
            InitializeComponent();

            // First throws InvalidOperationException if a menu item's Name does not match the
            // field name.
            var nodeMenuItems = ((ContextMenu)Resources["nodeMenu"]).Items.OfType<MenuItem>().ToList();
            _groupNodesButton = nodeMenuItems.First(c => c.Name == nameof(_groupNodesButton));
            _ungroupNodesButton = nodeMenuItems.First(c => c.Name == nameof(_ungroupNodesButton));
            _openGroupButton = nodeMenuItems.First(c => c.Name == nameof(_openGroupButton));

            this.WhenActivated((CompositeDisposable d) => {
                // Snapshots each dragged node's position at drag start, keyed by node.
                var nodeMoveStartEvents = Observable.FromEventPattern<NetworkView.NodeMoveStartDelegate, NetworkView.NodeMoveStartEventArgs>(
                    handler => _network.NodeMoveStart += handler,
                    handler => _network.NodeMoveStart -= handler
                ).Select(e =>
                    e.EventArgs.Nodes.ToDictionary(
                        node => node,
                        node => node.Position
                    )
                );

                // Zip pairs the nth start with the nth end. For example, nodes A at (0,0) and B at
                // (10,10) dragged by (5,5) yield {A: ((0,0),(5,5)), B: ((10,10),(15,15))}.
                nodeMoveStartEvents.Zip(Observable.FromEventPattern<NetworkView.NodeMoveEndDelegate, NetworkView.NodeMoveEndEventArgs>(
                    handler => _network.NodeMoveEnd += handler,
                    handler => _network.NodeMoveEnd -= handler
                ))
                .Select(pair => pair.Item2.EventArgs.Nodes
                .ToDictionary(
                    node => node,
                    node => (pair.Item1[node], node.Position)
                )).Subscribe(RecordNodeDragAction).DisposeWith(d);

                // The view model is captured once per activation; the network and command bindings
                // target this instance.
                var vm = ViewModel;
                _network.ViewModel = vm;
                this.BindCommand(vm, v => v.GroupNodes, v => v._groupNodesButton).DisposeWith(d);
                this.BindCommand(vm, v => v.UngroupNodes, v => v._ungroupNodesButton).DisposeWith(d);
                this.BindCommand(vm, v => v.OpenGroup, v => v._openGroupButton).DisposeWith(d);
            });
        }

        private void RecordNodeDragAction(IDictionary<NodeViewModel, (Point oldPosition,  Point newPosition)> nodePositions)
        {
            var undoManager = ViewModel.Document.MainViewModel.UndoRedo;
            // PushGroup and PopGroup bracket the records, so one undo reverts every node moved in
            // the drag; the v => v.Position selector names the property to restore.
            undoManager.PushGroup(ViewModel.Document);
            foreach (var (node, (oldPosition, newPosition)) in nodePositions)
            {
                undoManager.Record(new UndoItem<NodeViewModel, Point>(
                    ViewModel.Document,
                    node,
                    v => v.Position,
                    oldPosition,
                    newPosition
                ));
            }
            undoManager.PopGroup();
        }

        object? IViewFor.ViewModel
        { 
            get => ViewModel;
            set => ViewModel = (CodeGenNetworkViewModel?)value;
        }

        /// <summary>
        /// Plain property with no change notification, so it should be set before the view
        /// activates.
        /// </summary>
        public CodeGenNetworkViewModel? ViewModel
        {
            get;
            set;
        }
    }
}
