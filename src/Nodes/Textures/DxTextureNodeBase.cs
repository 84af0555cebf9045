/*
 * Base for GPU texture nodes. It adds Width, Height and Output ports in a Texture group, and
 * re-renders the output whenever the parent network or any input changes. A render runs
 * UpdateFrame on the render dispatcher. That call creates device resources on the first call and
 * resizes the shared output texture to the evaluated dimensions, and derived overrides then draw
 * into it. Width and height are saved through their editors' models.
 */
using DynamicData;
using Intromat.Graphics;
using Intromat.Model.Compiler;
using Intromat.Nodes.Code;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using Intromat.ViewModels.Editors;
using Intromat.ViewModels.Previews;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.ViewModels;
using ReactiveUI;
using SharpDX;
using SharpDX.D3DCompiler;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using Splat;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Linq;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Intromat.Nodes.Textures
{
    [CategoryOrder("Texture", 0)]
    public abstract class DxTextureNodeBase : Nodes.DxNodeBase
    {
        protected TextureValue? _output;
        protected Texture2DDescription _texDesc;
        protected bool _resourcesCreated;

        protected DxTextureNodeBase() : base()
        {
            var group = new EndpointGroup("Texture");
            // The current network as a CodeGenNetworkViewModel. The editors get -1 as the parent
            // size when the node has no network.
            var parent = this.WhenAnyObservable(vm => vm.ParentChanged).Select(parent => (CodeGenNetworkViewModel?)parent);

            Width = new CodeGenInputViewModel<ITypedExpression<int>>(ViewModels.EPortType.None)
            {
                Name = "Width",
                Group = group,
                Editor = WidthEditor = new DimensionEditorViewModel()
                {
                    ParentValueProvider = parent.Select(parent => parent?.DefaultWidth ?? -1),
                    MinValue = -16,
                    MaxValue = 16,
                    CustomValue = 0,
                    RelativeSource = ERelativeSource.Parent
                }
            };
            Inputs.Add(Width);
            
            Height = new CodeGenInputViewModel<ITypedExpression<int>>(ViewModels.EPortType.None)
            {
                Name = "Height",
                Group = group,
                Editor = HeightEditor = new DimensionEditorViewModel()
                {
                    ParentValueProvider = parent.Select(parent => parent?.DefaultHeight ?? -1),
                    MinValue = -16,
                    MaxValue = 16,
                    CustomValue = 0,
                    RelativeSource = ERelativeSource.Parent
                }
            };
            Inputs.Add(Height);

            Output = new CodeGenOutputViewModel<TextureValue>(ViewModels.EPortType.Texture)
            {
                Name = "Output",
                Group = group
            };
            Outputs.Add(Output);
            var gfxHost = Locator.Current.GetService<DxHost>();
            // Combines the latest parent with each input change and skips while the node is
            // detached. It waits for 1 ms of quiet, so a burst of changes yields one render, which
            // then runs on the render dispatcher's thread against the device's immediate context.
            // Each render publishes a new TextureValue built from the freshly sized and rendered
            // _output.
            Output.Value = this.WhenAnyObservable(
                    vm => vm.ParentChanged,
                    vm => vm.AnyInputChanged,
                    (parent, _) => parent)
                .Where(parent => parent != null)
                .Throttle(TimeSpan.FromMilliseconds(1))
                .ObserveOn(gfxHost.RenderDispatcher)
                .Do(_ => UpdateFrame(gfxHost.Device, gfxHost.Device.ImmediateContext))
                .Select(_ => new TextureValue(_output!));

            // The preview follows the same stream, so it refreshes on each render.
            Preview = new DxTexturePreviewViewModel(this, Output.Value);

            // Width and Height are filled in by EnsureTexture. The bind flags let compute shaders
            // write the texture and other nodes sample it.
            _texDesc = new Texture2DDescription()
            {
                ArraySize = 1,
                MipLevels = 1,
                Format = SharpDX.DXGI.Format.R16G16B16A16_Float,
                BindFlags = BindFlags.ShaderResource | BindFlags.UnorderedAccess,
                Usage = ResourceUsage.Default,
                SampleDescription = new SharpDX.DXGI.SampleDescription(1, 0)
            };
        }

        [MemberNotNull(nameof(_output))]
        protected bool EnsureBuffers(Device device)
        {
            return EnsureTexture(device, ref _output);
        }

        /// <summary>
        /// Returns true when it reallocates and false when the size is unchanged. For example, an
        /// existing 256x256 texture with both ports evaluating to 256 is left untouched.
        /// </summary>
        protected bool EnsureTexture(Device device, [NotNull] ref TextureValue? textureValue)
        {
            // Both port values are cast to IntLiteralValue before they are evaluated.
            int w = ((IntLiteralValue)Width.Value!).EvaluateDimension();
            int h = ((IntLiteralValue)Height.Value!).EvaluateDimension();
            if (!(textureValue?.Width == w && textureValue.Height == h))
            {
                // Releases the old texture and both views before replacing them. A null
                // textureValue skips these steps.
                textureValue?.ShaderResourceView?.Resource?.Dispose();
                textureValue?.ShaderResourceView?.Dispose();
                textureValue?.UnorderedAccessView?.Dispose();

                // The shared description takes the new size. The texture built from it is disposed
                // at the end of scope, while the views keep their own reference to it.
                _texDesc.Width = w;
                _texDesc.Height = h;
                using Texture2D texture = new Texture2D(device, _texDesc);
                // An existing TextureValue object is reused, so anything holding it sees the new
                // views and size.
                if (textureValue == null) textureValue = new TextureValue();
                textureValue.Width = w;
                textureValue.Height = h;
                textureValue.ShaderResourceView = new ShaderResourceView(device, texture);
                textureValue.UnorderedAccessView = new UnorderedAccessView(device, texture);
                return true;
            }
            else return false;
        }

        protected virtual void UpdateFrame(Device device, DeviceContext? deviceContext)
        {
            // CreateDeviceResources runs only on a node's first frame; after that, the output is
            // resized as needed. Overrides call this first so that both are ready.
            if (!_resourcesCreated)
            {
                _resourcesCreated = true;
                CreateDeviceResources(device);
            }

            EnsureBuffers(device);
        }

        /// <summary>
        /// Hook where derived nodes create their shaders, buffers and samplers; overrides call base
        /// first.
        /// </summary>
        protected virtual void CreateDeviceResources(Device device)
        {
        }

        public override void SaveModel(NodeModelBase model)
        {
            base.SaveModel(model);

            var entity = (DxTextureModelBase)model;
            entity.Width = WidthEditor.CreateModel();
            entity.Height = HeightEditor.CreateModel();
        }

        /// <summary>
        /// Restores the editor settings, passing null models to the editors unchanged.
        /// </summary>
        public override void LoadModel(NodeModelBase model)
        {
            base.LoadModel(model);

            var entity = (DxTextureModelBase)model;
            WidthEditor.LoadModel(entity.Width);
            HeightEditor.LoadModel(entity.Height);
        }

        public DimensionEditorViewModel WidthEditor { get; }
        public ValueNodeInputViewModel<ITypedExpression<int>> Width { get; }
        public DimensionEditorViewModel HeightEditor { get; }
        public ValueNodeInputViewModel<ITypedExpression<int>> Height { get; }
        public ValueNodeOutputViewModel<TextureValue> Output { get; }
    }
}
