/*
 * Shows a mesh preview in a DirectX host. Double-clicking makes this preview's view model the main
 * view model's 3D preview context. On activation the view resolves a DisplayMeshPipeline from the
 * Splat locator and registers a frame handler that applies it.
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
    ///     Interaction logic for DxMeshPreview.xaml
    /// </summary>
    public partial class DxMeshPreview : IViewFor<DxMeshPreviewViewModel>
    {
        /// <summary>
        /// Resolved again on each activation and null before the first one, which is why the frame
        /// handler calls Apply through a null-conditional.
        /// </summary>
        private DisplayMeshPipeline _pipeline;

        public DxMeshPreview()
        {
            InitializeComponent();
            // Reaches the network view model two levels up the Parent chain; the cast throws if
            // that ancestor is not a CodeGenNetworkViewModel.
            MouseDoubleClick += (_, _) =>
            {
                if (ViewModel == null)
                    return;
                var parent = (CodeGenNetworkViewModel) ViewModel.Parent.Parent;
                var mainViewModel = parent.Document.MainViewModel;
                mainViewModel.Preview3dContext = ViewModel;
            };
            this.WhenActivated(
                d =>
                {
                    _pipeline = Locator.Current.GetService<DisplayMeshPipeline>();
                    this.WhenAnyObservable(v => v.ViewModel.MeshValue)
                        .Subscribe(
                            meshValue =>
                            {
                            })
                        .DisposeWith(d);
                    _dxView.SetUpdateHandler(UpdateFrameAction);
                });
        }

        private void UpdateFrameAction(SharpDX.Direct3D11.Device device, SharpDX.Direct3D11.DeviceContext context)
        {
            _pipeline?.Apply();
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (DxMeshPreviewViewModel) value;
        }

        public DxMeshPreviewViewModel ViewModel { get; set; }
    }
}
