/*
 * Holds one editable node graph and keeps it reactive. Selection changes feed SelectedObject,
 * which is the single selected node or the network itself. Node-list changes feed EntryPoint and
 * undo records for added and removed nodes. The inputs of all nodes are flattened, then their
 * connections, so that connection changes are also recorded. Commands merge the selected nodes
 * into a named group, undo a group, or show a group's subnet. Deletes and cuts are bracketed in
 * one undo group so each counts as a single step.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Intromat.Actions.Network;
using Intromat.Interfaces;
using Intromat.Nodes;
using Intromat.ViewModels.Nodes;
using Intromat.Views;
using DynamicData;
using DynamicData.Alias;
using DynamicData.Binding;
using NodeNetwork;
using NodeNetwork.Toolkit.Group;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace Intromat.ViewModels
{
	public class CodeGenNetworkViewModel : NetworkViewModel, IRefreshProperties
	{
		private readonly ObservableAsPropertyHelper<MainEntryPointNode> _entryPoint;
		private readonly ObservableAsPropertyHelper<IRefreshProperties> _selectedObject;

		private string _name;
		private CodeGenNetworkViewModel _parentNetwork;

		static CodeGenNetworkViewModel()
		{
			// Tells NodeNetwork's view lookup to build a CodeGenNetworkView for this view model;
			// the static constructor runs before the first instance exists, so the mapping is in
			// place before any network is shown.
			NNViewRegistrar.AddRegistration(() => new CodeGenNetworkView(), typeof(IViewFor<CodeGenNetworkViewModel>));
		}

		private int _defaultWidth = 10;
		private int _defaultHeight = 10;

		public CodeGenNetworkViewModel(DocumentViewModel document, string name)
		{
			_name = name;
			Document = document;

			// Every connection made in this network is a CodeGenConnectionViewModel that keeps a
			// reference back to this network.
			ConnectionFactory = (input, output) => new CodeGenConnectionViewModel(this, input, output);

			// With exactly one selected node that node is exposed, and with zero or several the
			// network itself is. StartWith gives a value before any selection change. Because of
			// the Cast, each node placed here must implement IRefreshProperties.
			SelectedNodes.Connect()
			             .Select<IChangeSet<NodeViewModel>, ReactiveObject>(_ => SelectedNodes.Count == 1
				                          ? SelectedNodes.Items.First()
				                          : this)
			             .StartWith(this)
			             .Cast<IRefreshProperties>()
			             .ToProperty(this, vm => vm.SelectedObject, out _selectedObject);

			var nodesChanged = Nodes.Connect();

			// Rescans the whole node list on every change; the first MainEntryPointNode found
			// wins, and EntryPoint is null when there is none.
			nodesChanged
				.Select<IChangeSet<NodeViewModel>, MainEntryPointNode>(_ => Nodes.Items.FirstOrDefault(vm => vm is MainEntryPointNode) as MainEntryPointNode)
				.ToProperty(this, vm => vm.EntryPoint, out _entryPoint);

			// Each node that joins the list gets an AddNodeAction recorded, and each node that
			// leaves gets a DeleteNodeAction.
			nodesChanged.ActOnEveryObject(OnNodeAdded, OnNodeDeleted);

			// Rebuilds the flat list of all inputs whenever any node's own input list changes, not
			// only when nodes come and go.
			var nodeInputChanged = nodesChanged
			                       .AutoRefreshOnObservable(node => node.Inputs.Connect(), scheduler: null)
			                       .SelectMany(node => node.Inputs.Items);

			// Flattens every input's connections, re-evaluating when an input gains or loses a
			// connection.
			var inputConnectionChanged = nodeInputChanged.AutoRefreshOnObservable(input => input.Connections.Connect())
			                                             .SelectMany(input => input.Connections.Items);

			// Each connection ends at exactly one input, so the input side lists every link once.
			inputConnectionChanged.ActOnEveryObject(OnConnectionAdded, OnConnectionDeleted);

			// Enabled only while more than one node is selected. A null answer to the name prompt
			// cancels before anything is merged.
			GroupNodes = ReactiveCommand.CreateFromTask(async () => {
				                            var name = await document.MainViewModel.SelectName.Handle("Group name:");

				                            if (name is null)
					                            return;

				                            var binding = document
				                                          .MainViewModel
				                                          .Grouper
				                                          .MergeIntoGroup(this, SelectedNodes.Items) as CodeNodeGroupIOBinding;

				                            // Stops quietly if the grouper returns nothing or
				                            // returns a binding of another type.
				                            if (binding is null)
					                            return;

				                            var groupVm = (GroupNodeViewModel)binding.GroupNode;
				                            var subnetVm = groupVm.Subnet;

				                            // The group node and its subnet share the chosen name.
				                            // The binding is then handed to the group node and to
				                            // both the entrance and exit nodes so each can reach
				                            // the same input/output mapping.
				                            groupVm.Name = subnetVm.Name = name;
				                            groupVm.IOBinding = binding;

				                            ((GroupSubnetIONodeViewModel)binding.EntranceNode).IOBinding = binding;
				                            ((GroupSubnetIONodeViewModel)binding.ExitNode).IOBinding = binding;
			                            },
			                            this.WhenAnyObservable(vm => vm.SelectedNodes.CountChanged)
			                                .Select(c => c > 1));

			// True only for exactly one selected node that is a group. It gates both commands
			// below, so their First() calls always find a node.
			var isGroupSelected = this.WhenAnyObservable(vm => vm.SelectedNodes.CountChanged)
			                          .Select(_ => SelectedNodes.Count == 1 &&
			                                       SelectedNodes.Items.First() is GroupNodeViewModel);

			UngroupNodes = ReactiveCommand.Create(() => {
				                              var selectedGroupNode = SelectedNodes.Items.First() as GroupNodeViewModel;

				                              document.MainViewModel.Grouper.Ungroup(selectedGroupNode.IOBinding);
			                              },
			                              isGroupSelected);

			OpenGroup = ReactiveCommand.Create(() => {
				                           var selectedGroupNode = SelectedNodes.Items.First() as GroupNodeViewModel;

				                           System.Diagnostics.Debug.Assert(selectedGroupNode.Subnet != null,
				                                                           "selectedGroupNode.Subnet != null");
				                           // Adding a breadcrumb for the subnet makes it the
				                           // active path entry, labelled with the group's name.
				                           document.NetworkBreadcrumbBar.ActivePath.Add(new NetworkBreadcrumbViewModel {
					                           ViewModel = selectedGroupNode.Subnet,
					                           Name = selectedGroupNode.Name
				                           });
			                           },
			                           isGroupSelected);
		}

		public IObservableList<PropertyDescriptor> PropertyDescriptors => null;

		public CodeGenNetworkViewModel ParentNetwork
		{
			get => _parentNetwork;
			set => this.RaiseAndSetIfChanged(ref _parentNetwork, value);
		}

		public IRefreshProperties SelectedObject => _selectedObject.Value;
		public MainEntryPointNode EntryPoint => _entryPoint.Value;
		public DocumentViewModel Document { get; }

		public string Name
		{
			get => _name;
			set => this.RaiseAndSetIfChanged(ref _name, value);
		}

		public int DefaultWidth
		{
			get => _defaultWidth;
			set => this.RaiseAndSetIfChanged(ref _defaultWidth, value);
		}

		public int DefaultHeight
		{
			get => _defaultHeight;
			set => this.RaiseAndSetIfChanged(ref _defaultHeight, value);
		}

#region Overrides of NetworkViewModel

		/// <summary>
		/// Individual deletions made by the base call each record an action through OnNodeDeleted
		/// and OnConnectionDeleted. PushGroup and PopGroup collect them into one undo step, so
		/// these calls must stay in this order around the base call.
		/// </summary>
		protected override void OnDeleteSelectedNodes()
		{
			var undoRedo = Document.MainViewModel.UndoRedo;
			undoRedo.PushGroup(Document);
			base.OnDeleteSelectedNodes();
			undoRedo.PopGroup();
		}

		/// <summary>
		/// Grouped the same way as deletion, so a cut undoes as one step.
		/// </summary>
		public override void FinishCut()
		{
			var undoRedo = Document.MainViewModel.UndoRedo;
			undoRedo.PushGroup(Document);
			base.FinishCut();
			undoRedo.PopGroup();
		}

#endregion

#region Undo/redo

		/// <summary>
		/// Called from the ActOnEveryObject subscriptions made in the constructor, not directly.
		/// </summary>
		private void OnNodeDeleted(NodeViewModel node) =>
			Document.MainViewModel.UndoRedo.Record(new DeleteNodeAction(Document, this, node));

		private void OnNodeAdded(NodeViewModel node) =>
			Document.MainViewModel.UndoRedo.Record(new AddNodeAction(Document, this, node));

		private void OnConnectionDeleted(ConnectionViewModel connection) =>
			Document.MainViewModel.UndoRedo.Record(new DeleteConnectionAction(Document, this, connection));

		private void OnConnectionAdded(ConnectionViewModel connection) =>
			Document.MainViewModel.UndoRedo.Record(new AddConnectionAction(Document, this, connection));

#endregion

		public ReactiveCommand<Unit, Unit> GroupNodes { get; }
		public ReactiveCommand<Unit, Unit> UngroupNodes { get; }
		public ReactiveCommand<Unit, Unit> OpenGroup { get; }
	}
}
