/*
 * Shows a 3D mesh preview in a DirectX view, mirroring the 2D preview's structure. Activation
 * resolves the mesh display pipeline, subscribes to the view model's mesh stream and registers a
 * frame routine that applies the pipeline inside an optional graphics-analysis capture. The mouse
 * wheel zooms the view's render transform around the cursor.
 */
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Intromat.Graphics;
using Intromat.ViewModels.Previews;
using ReactiveUI;
using Splat;
using SharpDX.Direct3D11;

namespace Intromat.Views
{
    /// <summary>
    /// Interaktionslogik für Preview3DView.xaml
    /// </summary>
    public partial class Preview3DView : UserControl, IViewFor<DxMeshPreviewViewModel>
    {
        /// <summary>
        /// Null until activation; frames rendered before then skip the pipeline.
        /// </summary>
        private Pipelines.DisplayMeshPipeline? _pipeline;

        public Preview3DView()
        {
            InitializeComponent();
            
            this.WhenActivated(d =>
                               {
                                   // Resolved from the locator on every activation.
                                   _pipeline = Locator.Current.GetService<Pipelines.DisplayMeshPipeline>();
                                   
                                   this.WhenAnyObservable(v => v.ViewModel.MeshValue)
                                       .Subscribe(meshValue =>
                                                  {
                                                      
                                                  })

                                       .DisposeWith(d);
                                   
                                   // Drawing here depends entirely on this routine applying the
                                   // pipeline each time the DirectX view updates.
                                   _dxView.SetUpdateHandler(UpdateFrameAction);
                               });
        }


        private void UpdateFrameAction(Device device, DeviceContext context)
        {
            // A missing host or analysis object turns both capture calls into no-ops.
            var analysis = Locator.Current.GetService<DxHost>()?._graphicsAnalysis;

            analysis?.BeginCapture();

            _pipeline?.Apply();
            
            analysis?.EndCapture();
        }

        private void OnDxViewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var visual = (UIElement) sender;
            var mousePosition = e.GetPosition(visual);

            var transformMatrix = (MatrixTransform) visual.RenderTransform;
            var tmpMatrix = transformMatrix.Matrix;
            // Scaling up by 1.1 and down by 1/1.1 keeps zooming symmetric across notches.
            double scale = e.Delta >= 0 ? 1.1 : (1.0 / 1.1); // choose appropriate scaling factor

            // The scale is prepended about the cursor position in local coordinates, keeping the
            // point under the mouse fixed on screen.
            tmpMatrix.ScaleAtPrepend(scale, scale, mousePosition.X, mousePosition.Y);
            transformMatrix.Matrix = tmpMatrix;
        }

        #region ViewModel
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (DxMeshPreviewViewModel) value;
        }

        public DxMeshPreviewViewModel ViewModel
        {
            get => (DxMeshPreviewViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Registered with a null default, so the mesh stream is only observed once a view model is
        /// assigned.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            "ViewModel",
            typeof(DxMeshPreviewViewModel),
            typeof(Preview3DView),
            new PropertyMetadata(null));
        #endregion
    }
}
