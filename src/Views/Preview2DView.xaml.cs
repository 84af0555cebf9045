/*
 * Shows a 2D texture preview in a DirectX view. On activation the view resolves the texture
 * display pipeline, and each texture the view model emits becomes the pipeline's shader resource
 * view and triggers a render. The render handler applies that pipeline between an optional
 * graphics-analysis capture. The mouse wheel zooms the view's render transform around the cursor.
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
    /// Interaktionslogik für Preview2DView.xaml
    /// </summary>
    public partial class Preview2DView : UserControl, IViewFor<DxTexturePreviewViewModel>
    {
        /// <summary>
        /// Null until the first activation; the render handler uses a null-conditional call, so
        /// frames before then draw nothing from it.
        /// </summary>
        private Pipelines.DisplayTexturePipeline? _pipeline;

        public Preview2DView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
                               {
                                   _pipeline = Locator.Current.GetService<Pipelines.DisplayTexturePipeline>();

                                   // WhenAnyObservable switches to the TextureValue stream of
                                   // whichever view model is current, so replacing ViewModel
                                   // redirects the subscription.
                                   this.WhenAnyObservable(v => v.ViewModel.TextureValue)
                                       .Subscribe(textureValue =>
                                                  {
                                                      ShaderResourceView? srv
                                                          = textureValue?.ShaderResourceView;

                                                      // A null texture or one without a view keeps the
                                                      // previous resource and skips the render.
                                                      if (srv != null)
                                                      {
                                                          _pipeline.ShaderResourceView = srv;
                                                          _dxView.Render();
                                                      }
                                                  })

                                       .DisposeWith(d);
                                   
                                   // Registered on every activation, pointing the DirectX view at
                                   // this view's frame routine.
                                   _dxView.SetUpdateHandler(UpdateFrameAction);
                               });
        }

        private void UpdateFrameAction(Device device, DeviceContext context)
        {
            // Without a DxHost or analysis object, both capture calls are skipped and only the
            // pipeline runs.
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
            // One notch up multiplies by 1.1 and one notch down by 1/1.1, so an up-down pair
            // returns to the exact starting scale.
            double scale = e.Delta >= 0 ? 1.1 : (1.0 / 1.1); // choose appropriate scaling factor

            // Prepending scales in the element's own coordinates, where mousePosition was
            // measured, so the point under the cursor stays fixed. For example, scaling by 1.1 at
            // (100, 50) leaves (100, 50) in place and moves (110, 50) to (111, 50).
            tmpMatrix.ScaleAtPrepend(scale, scale, mousePosition.X, mousePosition.Y);
            // Matrix is a value type, so the edited copy must be assigned back. The cast above
            // requires the element's RenderTransform to be a MatrixTransform.
            transformMatrix.Matrix = tmpMatrix;
        }

        #region ViewModel
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (DxTexturePreviewViewModel) value;
        }

        public DxTexturePreviewViewModel ViewModel
        {
            get => (DxTexturePreviewViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            "ViewModel",
            typeof(DxTexturePreviewViewModel),
            typeof(Preview2DView),
            new PropertyMetadata(null));
        #endregion
    }
}
