/*
 * Shows a texture preview in a DirectX host. Double-clicking makes this preview's view model the
 * main view model's 2D preview context. While the view is active, each new texture value that
 * carries a shader resource view is handed to a DisplayTexturePipeline from the Splat locator, and
 * the host is asked to render.
 */
using System;
using System.Reactive.Disposables;
using Intromat.Pipelines;
using Intromat.ViewModels;
using Intromat.ViewModels.Previews;
using ReactiveUI;
using Splat;

namespace Intromat.Views.Previews
{
    /// <summary>
    ///     Interaction logic for DxTexturePreview.xaml
    /// </summary>
    public partial class DxTexturePreview : IViewFor<DxTexturePreviewViewModel>
    {
        private DisplayTexturePipeline _pipeline;

        public DxTexturePreview()
        {
            InitializeComponent();
            // Uses the same two-level Parent walk as the mesh preview; the cast throws if the
            // grandparent is not a CodeGenNetworkViewModel.
            MouseDoubleClick += (_, _) =>
            {
                if (ViewModel == null)
                    return;
                var parent = (CodeGenNetworkViewModel) ViewModel.Parent.Parent;
                var mainViewModel = parent.Document.MainViewModel;
                mainViewModel.Preview2dContext = ViewModel;
            };
            this.WhenActivated(
                d =>
                {
                    _pipeline = Locator.Current.GetService<DisplayTexturePipeline>();
                    this.WhenAnyObservable(v => v.ViewModel.TextureValue)
                        .Subscribe(
                            textureValue =>
                            {
                                // A null texture value, or one without a view, leaves the
                                // pipeline's current view unchanged and triggers no render.
                                var shaderResourceView = textureValue?.ShaderResourceView;
                                if (shaderResourceView != null)
                                {
                                    _pipeline.ShaderResourceView = shaderResourceView;
                                    _dxView.Render();
                                }
                            }).
                        DisposeWith(d);
                    _dxView.SetUpdateHandler(UpdateFrameAction);
                });
        }

        /// <summary>
        /// Runs on the host's update callback and ignores the device and context arguments; the
        /// null check covers frames that arrive before activation has resolved the pipeline.
        /// </summary>
        private void UpdateFrameAction(SharpDX.Direct3D11.Device device, SharpDX.Direct3D11.DeviceContext context)
        {
            _pipeline?.Apply();
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (DxTexturePreviewViewModel) value;
        }

        public DxTexturePreviewViewModel ViewModel { get; set; }
    }
}
