/*
 * Builds the base view model for every code-generation node: it sorts the node's inputs and
 * outputs into a left and a right column of visible ports, and exposes endpoints that have editors
 * as property-grid properties. Endpoint list changes are moved onto the main dispatcher before any
 * filtering, so the derived lists and the grid update on the UI thread. The node's identity is a
 * Guid, which is written to and read back from a persistent model through SaveModel and LoadModel.
 * Its ICustomTypeDescriptor members expose only those endpoint descriptors, so a property grid
 * shows node ports rather than the CLR properties.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Alias;
using Intromat.Graphics;
using Intromat.Interfaces;
using Intromat.PersistentModel;
using Intromat.ViewModels.Previews;
using Intromat.Views;
using NodeNetwork.ViewModels;
using NodeNetwork.Views;
using ReactiveUI;
using Splat;

namespace Intromat.ViewModels
{
    public abstract class CodeGenNodeViewModel : NodeViewModel, ICustomTypeDescriptor, IRefreshProperties
    {
        static CodeGenNodeViewModel()
        {
            // Runs once, before first use, so node view models are bound to their view before any
            // instance is shown.
            Locator.CurrentMutable.Register(() => new CodeGenNodeView(), typeof(IViewFor<CodeGenNodeViewModel>));
        }

        protected CodeGenNodeViewModel(NodeType type)
        {
            NodeType = type;

            // A fresh Guid for new nodes; LoadModel overwrites it with the stored one, so a
            // reloaded node keeps its saved identity.
            Guid = Guid.NewGuid();
            
            // The DxHost service must already be registered with Splat, because its MainDispatcher
            // is used to schedule every endpoint list change below.
            var dxHost = Locator.Current.GetService<DxHost>();
            var inputs = Inputs.Connect().Cast(vm => (Endpoint) vm).ObserveOn(dxHost.MainDispatcher);
            var outputs = Outputs.Connect().Cast(vm => (Endpoint) vm).ObserveOn(dxHost.MainDispatcher);
            var leftInputs = inputs.Filter(e => e.PortPosition == NodeNetwork.ViewModels.PortPosition.Left);
            // Outputs can sit on the left too (execution outputs are placed there), so each column
            // joins inputs and outputs by position; Or keeps the two lists' indices apart.
            var leftOutputs = outputs.Filter(e => e.PortPosition == NodeNetwork.ViewModels.PortPosition.Left);
            var leftColumn = leftInputs.Or(leftOutputs);
            var rightInputs = inputs.Filter(e => e.PortPosition == NodeNetwork.ViewModels.PortPosition.Right);
            var rightOutputs = outputs.Filter(e => e.PortPosition == NodeNetwork.ViewModels.PortPosition.Right);
            var rightColumn = rightInputs.Or(rightOutputs);
            // AutoRefreshOnObservable re-runs the filter whenever a port's visibility flips, so
            // hiding a port removes it from its column and showing it adds it back; Internal ports
            // are never shown.
            LeftEndpoints = leftColumn.AutoRefreshOnObservable(e => ((CodeGenPortViewModel)e.Port).IsPortVisibleChanged
            ).Filter(e => ((CodeGenPortViewModel)e.Port) is { PortType: not EPortType.Internal, IsPortVisible: true }).AsObservableList();
            RightEndpoints = rightColumn.AutoRefreshOnObservable(e => ((CodeGenPortViewModel)e.Port).IsPortVisibleChanged
            ).Filter(e => ((CodeGenPortViewModel)e.Port) is { PortType: not EPortType.Internal, IsPortVisible: true }).AsObservableList();

            // The Where test runs as each endpoint enters the combined list, and each endpoint
            // that passes becomes a descriptor built with its index.
            PropertyDescriptors = inputs.Or(outputs)
                .Where(e => e.Visibility != EndpointVisibility.Hidden && e.Editor != null)
                .Transform(CreateEndpointPropertyDescriptor)
                .AsObservableList();

            // Copies the node's hover state onto every current input and output. The dynamic calls
            // need each endpoint's runtime type to have a settable IsMouseOver.
            this.WhenAnyValue(vm => vm.IsMouseOver).Subscribe(_ =>
            {
                foreach (dynamic ep in Inputs.Items) ep.IsMouseOver = IsMouseOver;
                foreach (dynamic ep in Outputs.Items) ep.IsMouseOver = IsMouseOver;
            });
            
            // WhenAnyValue also emits the current Parent when a subscriber attaches, not only
            // later changes.
            ParentChanged = this.WhenAnyValue(vm => vm.Parent);
        }

        private PropertyDescriptor CreateEndpointPropertyDescriptor(Endpoint endpoint, int index)
        {
            return EndpointPropertyDescriptor.Create(this, endpoint, index);
        }

        public NodeType NodeType { get; }

        public Guid Guid { get; set; }

        public IObservable<NetworkViewModel> ParentChanged { get; }

        /// <summary>
        /// Stores only Guid and Name; overrides add whatever other state a node type needs.
        /// </summary>
        public virtual void SaveModel(NodeModelBase model)
        {
            model.Guid = Guid;
            model.Name = Name;
        }

        public virtual void LoadModel(NodeModelBase model)
        {
            Guid = model.Guid;
            Name = model.Name;
        }

        public abstract NodeModelBase CreateModel();

        public IObservableList<PropertyDescriptor> PropertyDescriptors { get; }

        public IObservableList<Endpoint> LeftEndpoints { get; }

        public IObservableList<Endpoint> RightEndpoints { get; }

        private bool _isMouseOver;
        public bool IsMouseOver
        {
            get => _isMouseOver;
            set => this.RaiseAndSetIfChanged(ref _isMouseOver, value);
        }

        private NodePreviewViewModelBase _preview;
        public NodePreviewViewModelBase Preview
        {
            get => _preview;
            set => this.RaiseAndSetIfChanged(ref _preview, value);
        }

        /// <summary>
        /// The descriptor members that return null tell the property grid that the node has no
        /// attributes, converter, editor or events of its own.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return null;
        }

        public string GetClassName()
        {
            return GetType().Name;
        }

        public string GetComponentName()
        {
            return Name;
        }

        public TypeConverter GetConverter()
        {
            return null;
        }

        public EventDescriptor GetDefaultEvent()
        {
            return null;
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        public EventDescriptorCollection GetEvents()
        {
            return null;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return null;
        }

        /// <summary>
        /// Takes a snapshot of the current endpoint descriptors, so the grid needs a fresh call to
        /// see ports that were added or removed after this point.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            return new PropertyDescriptorCollection(PropertyDescriptors.Items.ToArray());
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored; the same endpoint descriptors are returned whatever
            // is asked for.
            return new PropertyDescriptorCollection(PropertyDescriptors.Items.ToArray());
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Each descriptor uses the node itself as the component whose values it reads and
            // writes.
            return this;
        }
    }
}
