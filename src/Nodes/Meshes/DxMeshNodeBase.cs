/*
 * Base view model for mesh-producing nodes that rebuild GPU data on the render thread. The
 * constructor wires one Output whose value stream reacts to parent or input changes, runs
 * UpdateFrame on the render dispatcher and emits a MeshValue wrapping _output. The same stream
 * feeds the mesh preview. Subclasses override CreateDeviceResources, which is called once on the
 * first frame, and UpdateFrame for per-change work.
 */
using Intromat.Model.Compiler;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using Intromat.ViewModels.Previews;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.ViewModels;
using ReactiveUI;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D11;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using static System.Reactive.Linq.Observable;

namespace Intromat.Nodes.Meshes
{
    /// <summary>
    /// Places the Mesh category first in the property grid.
    /// </summary>
    [Xceed.Wpf.Toolkit.PropertyGrid.Attributes.CategoryOrder("Mesh", 0)]
    public abstract class DxMeshNodeBase : DxNodeBase
    {
        protected MeshValue? _output;
        protected bool _resourcesCreated;

        protected DxMeshNodeBase()
        {
            var meshGroup = new EndpointGroup("Mesh");

            Output = new CodeGenOutputViewModel<MeshValue>(EPortType.Mesh)
            {
                Name = "Output",
                Group = meshGroup
            };
            Outputs.Add(Output);

            var dxHost = Splat.Locator.Current.GetService<Intromat.Graphics.DxHost>();

            // Fires when the parent or the inputs signal a change. Updates with no parent are
            // dropped, and changes that arrive within 1 ms of each other collapse to the last one
            // before rendering.
            Output.Value = this.WhenAnyObservable(
                    vm => vm.ParentChanged,
                    vm => vm.AnyInputChanged,
                    (parent, _) => parent)
                .Where(parent => parent is not null)
                .Throttle(TimeSpan.FromMilliseconds(1))
                .ObserveOn(dxHost.RenderDispatcher)
                .Do(_ =>
                {
                    UpdateFrame(dxHost.Device, dxHost.Device.ImmediateContext);
                })
                .Select(_ => new MeshValue(_output!));

            Preview = new DxMeshPreviewViewModel(this, Output.Value);
        }

        public ValueNodeOutputViewModel<MeshValue> Output { get; }


        [MemberNotNull(nameof(_output))]
        protected bool EnsureBuffers(Device device)
        {
            return EnsureMesh(device, ref _output);
        }

        protected bool EnsureMesh(Device device, [NotNull] ref MeshValue? meshValue)
        {
            meshValue = null;
            return false;
        }

        protected virtual void UpdateFrame(Device device, DeviceContext deviceContext)
        {
            // The flag makes resource creation run only once per node, on the first frame, before
            // the buffers are checked.
            if (!_resourcesCreated)
            {
                _resourcesCreated = true;
                CreateDeviceResources(device);
            }

            EnsureBuffers(device);
        }

        protected virtual void CreateDeviceResources(Device device)
        {
        }

        public override void SaveModel(NodeModelBase model)
        {
            base.SaveModel(model);

            var mesh = (DxMeshModelBase)model;
        }

        public override void LoadModel(NodeModelBase model)
        {
            base.LoadModel(model);

            var mesh = (DxMeshModelBase)model;
        }
    }
}
