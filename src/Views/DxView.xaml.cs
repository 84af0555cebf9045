/*
 * Shows Direct3D 11 drawing in WPF by rendering into a shared texture that is opened as a Direct3D
 * 9 surface for a D3DImage. A size change, converted to device pixels, queues a render on the
 * host. That render rebuilds the GPU resources when the size differs, runs the update handler,
 * resolves the multisampled image into the shared texture, waits for the copy and publishes the
 * surface as the next frame. Each WPF render pass hands that surface to the D3DImage. The view's
 * lock guards the frame pointer and all resources. Nothing is drawn until SetUpdateHandler is
 * called and the host has a Direct3D 9 device.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using SharpDX.Direct3D;
using Device = SharpDX.Direct3D11.Device;
using Intromat.Graphics;
using Splat;

namespace Intromat.Views
{
    public partial class DxView
    {
        /// <summary>
        /// Host service from Splat's locator; it supplies both devices and takes queued render
        /// actions.
        /// </summary>
        private DxHost _dxHost;

        /// <summary>
        /// The -1 start value never equals a view size, so the first EnsureBuffers call always
        /// takes the rebuild path.
        /// </summary>
        private int _backBufferWidth = -1;
        private int _backBufferHeight = -1;
        /// <summary>
        /// Written on the render thread and read on the UI thread, both under the view's lock, so
        /// the UI thread never hands on a surface that EnsureBuffers has freed.
        /// </summary>
        private volatile IntPtr _nextFrame = IntPtr.Zero;

        /// <summary>
        /// Multisampled render target the update handler draws into; it is resolved into
        /// _resolveBuffer and then copied into _transferBuffer.
        /// </summary>
        private Texture2D _backBufferTexture;
        /// <summary>
        /// Single-sample texture created with the shared flag; its shared handle is opened as
        /// _d3d9Texture, so its contents are what WPF shows.
        /// </summary>
        private Texture2D _transferBuffer;
        private Texture2D _resolveBuffer;
        private bool _backBufferMultiSample = false;

        private RenderTargetView _backBufferView;

        private Texture2D _depthBufferTexture;
        private DepthStencilView _depthBufferView;

        /// <summary>
        /// Direct3D 9 view of the shared transfer buffer; _d3d9Surface is its level 0 surface, and
        /// that surface's pointer is what _nextFrame publishes.
        /// </summary>
        private SharpDX.Direct3D9.Texture _d3d9Texture;
        private SharpDX.Direct3D9.Surface _d3d9Surface;

        private D3DImage _d3dImage;


        private DxHost.RenderDelegate _updateHandler;
        private Query _transferCompleteQuery;
        /// <summary>
        /// Time of the last WPF render pass handled, used to skip repeated Rendering events for one
        /// pass.
        /// </summary>
        private TimeSpan _lastRender;
        private bool _supportRemoteDesktop;

        public DxView()
        {
            InitializeComponent();

            _dxHost = Locator.Current.GetService<DxHost>();
            
            // Create a D3DImage
            _d3dImage = new D3DImage();

            // Show the D3DImage in the image control
            _swapChainImage.Source = _d3dImage;

            // Hook host size changes
            SizeChanged += HostSizeChanged;

            // connect into the host's events, so that we know when to enable or
            // disable our rendering.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            Dispatcher.ShutdownStarted += OnUnloaded;
        }

       

        /// <summary>
        /// Size in device pixels, at least 1 each way, set by CheckHostSize and read by Render and
        /// EnsureBuffers.
        /// </summary>
        public int ViewHeight { get; private set; }

        public int ViewWidth { get; private set; }

        #region Event Handlers

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // We can now enable our rendering callback.
            CompositionTarget.Rendering += CompositionTargetRendering;

            // Checks the size on load as well, which queues a render if it differs from the last
            // one.
            CheckHostSize();
        }

        private void OnUnloaded(object sender, EventArgs e)
        {
            // Deregister from the host events so that we won't needlessly be rendering
            // if we don't have to.
            CompositionTarget.Rendering -= CompositionTargetRendering;
        }

        /// <summary>
        /// Once per WPF render pass, hands the newest finished frame to the D3DImage.
        /// </summary>
        private void CompositionTargetRendering(object? sender, EventArgs e)
        {
            // Rendering can fire more than once for the same frame.
            var renderingTime = ((RenderingEventArgs)e).RenderingTime;
            if (renderingTime == _lastRender)
                return;
            _lastRender = renderingTime;

            lock (this)
            {
                var frame = _nextFrame;
                // With no frame yet, a frame cleared by EnsureBuffers during a resize, or a lost
                // D3DImage front buffer, nothing is handed on this pass.
                if (frame == IntPtr.Zero || !_d3dImage.IsFrontBufferAvailable)
                    return;

                _d3dImage.Lock();
                // SetBackBuffer must run between Lock and Unlock; the whole image is marked dirty
                // so WPF redraws all of it.
                _d3dImage.SetBackBuffer(D3DResourceType.IDirect3DSurface9, frame, _supportRemoteDesktop);
                _d3dImage.AddDirtyRect(new Int32Rect(0, 0, _d3dImage.PixelWidth, _d3dImage.PixelHeight));
                _d3dImage.Unlock();
            }
        }
        #endregion

        public void SetUpdateHandler(DxHost.RenderDelegate handler) {
            _updateHandler = handler;
        }

        /// <summary>
        /// Queues the two-argument Render on the host instead of drawing here; CheckHostSize calls
        /// this after a size change.
        /// </summary>
        public void Render()
        {
            _dxHost.EnqueueAction(Render);
        }

        /// <summary>
        /// Runs from the host's queue with its device and context. EnsureBuffers runs first so the
        /// targets match ViewWidth and ViewHeight.
        /// </summary>
        public void Render(Device device, DeviceContext context)
        {
            lock (this)
            {
                EnsureBuffers();

                // Buffers stay null while the host has no Direct3D 9 device, and without a handler
                // there is nothing to draw; either way _nextFrame is left as it is.
                if (_backBufferTexture == null || _transferBuffer == null || _updateHandler == null)
                    return;

                context.OutputMerger.SetTargets(_depthBufferView, _backBufferView);
                context.Rasterizer.SetViewport(0, 0, ViewWidth, ViewHeight);

                try
                {
                    // An exception from the handler is written to the console, and the frame is
                    // still copied and published.
                    _updateHandler(device, context);
                }
                catch (Exception ex) {
                    Console.WriteLine(ex);
                }

                // A multisampled texture cannot be copied straight into the single-sample shared
                // buffer, so it is first resolved into _resolveBuffer.
                if (_backBufferMultiSample)
                {
                    context.ResolveSubresource(_backBufferTexture, 0, _resolveBuffer, 0, Format.B8G8R8A8_UNorm_SRgb);
                    context.CopyResource(_resolveBuffer, _transferBuffer);
                }
                else
                {
                    context.CopyResource(_backBufferTexture, _transferBuffer);
                }

                // Busy-waits, yielding, until the event query reports the copy done; only then is
                // the surface pointer published, so the UI thread never shows a half-copied frame.
                context.End(_transferCompleteQuery);
                while (!context.GetData(_transferCompleteQuery, out int data) || data == 0)
                {
                    System.Threading.Thread.Yield();
                }

                _nextFrame = _d3d9Surface.NativePointer;
            }
        }

        private void HostSizeChanged(object sender, SizeChangedEventArgs e)
        {
            CheckHostSize();
        }

        /// <summary>
        /// The check uses layout units scaled to device pixels and rounded up, so the image stays
        /// sharp on a display scaled above 100 percent.
        /// </summary>
        private void CheckHostSize()
        {
            lock (this)
            {
                // Starts at 1, so a view without an HwndTarget yet is measured in layout units.
                double dpiScaleX = 1;
                double dpiScaleY = 1;
                // determine DPI
                // (as of .NET 4.6.1, this returns the DPI of the primary monitor, if you have several different DPIs)
                var source = PresentationSource.FromVisual(this);
                if ((source != null) && (source.CompositionTarget is HwndTarget hwndTarget))
                {
                    dpiScaleX = hwndTarget.TransformToDevice.M11;
                    dpiScaleY = hwndTarget.TransformToDevice.M22;
                }

                // Example: 100.3 layout units at 150 percent scale give 150.45, rounded up to 151
                // pixels; a zero-size view gives 0, raised to 1 below so no texture is made with
                // zero size.
                int pixelWidth = (int)Math.Ceiling(this.ActualWidth * dpiScaleX);
                int pixelHeight = (int)Math.Ceiling(this.ActualHeight * dpiScaleY);
                pixelWidth = pixelWidth > 1 ? pixelWidth : 1;
                pixelHeight = pixelHeight > 1 ? pixelHeight : 1;

                // if nothing changed, no need to update anything
                if (ViewWidth == pixelWidth && ViewHeight == pixelHeight)
                    return;

                ViewWidth = pixelWidth;
                ViewHeight = pixelHeight;
                Render();
            }
        }

        /// <summary>
        /// Called from Render under the same lock, which is reentrant. A size change frees every
        /// resource; creation then happens when _transferBuffer is null and the host has a Direct3D
        /// 9 device, so a missing device is retried on each call.
        /// </summary>
        private void EnsureBuffers()
        {
            lock (this)
            {
                // check whether we have to update the back buffer
                if (_backBufferHeight != ViewHeight || _backBufferWidth != ViewWidth)
                {
                    // Stored first so that the creation step below uses the new size.
                    _backBufferHeight = ViewHeight;
                    _backBufferWidth = ViewWidth;
                    
                    // The Direct3D 9 surface and texture are released before the Direct3D 11
                    // shared texture they were opened from; the frame pointing at the surface is
                    // cleared first.
                    _nextFrame = IntPtr.Zero;
                    if (_d3d9Surface != null) {
                        _d3d9Surface.Dispose();
                        _d3d9Surface = null;
                    }

                    if (_d3d9Texture != null)
                    {
                        _d3d9Texture.Dispose();
                        _d3d9Texture = null;
                    }

                    if (_transferBuffer != null)
                    {
                        _transferBuffer.Dispose();
                        _transferBuffer = null;
                    }

                    if (_resolveBuffer != null)
                    {
                        _resolveBuffer.Dispose();
                        _resolveBuffer = null;
                    }

                    if (_backBufferTexture != null)
                    {
                        _backBufferTexture.Dispose();
                        _backBufferTexture = null;
                    }

                    if (_backBufferView != null)
                    {
                        _backBufferView.Dispose();
                        _backBufferView = null;
                    }

                    if (_depthBufferTexture != null)
                    {
                        _depthBufferTexture.Dispose();
                        _depthBufferTexture = null;
                    }

                    if (_depthBufferView != null)
                    {
                        _depthBufferView.Dispose();
                        _depthBufferView = null;
                    }

                    if (_transferCompleteQuery != null)
                    {
                        _transferCompleteQuery.Dispose();
                        _transferCompleteQuery = null;
                    }
                }

                if (_transferBuffer == null)
                {
                    // create or update the back buffer
                    if (_dxHost.D3D9Device != null)
                    {
                        // Shared, single-sample B8G8R8A8 description for the transfer buffer; the
                        // same description is then changed step by step for the resolve buffer and
                        // the back buffer.
                        var backBufferDesc = new Texture2DDescription
                        {
                            BindFlags = BindFlags.ShaderResource | BindFlags.RenderTarget,
                            Format = Format.B8G8R8A8_UNorm,
                            Width = _backBufferWidth,
                            Height = _backBufferHeight,
                            MipLevels = 1,
                            SampleDescription = new SampleDescription(1, 0),
                            Usage = ResourceUsage.Default,
                            OptionFlags = ResourceOptionFlags.Shared,
                            CpuAccessFlags = CpuAccessFlags.None,
                            ArraySize = 1
                        };

                        var d3d11Device = _dxHost.Device;

                        _transferBuffer = new Texture2D(d3d11Device, backBufferDesc);

                        // resolve target for the multisampled back buffer
                        backBufferDesc.Format = Format.B8G8R8A8_UNorm_SRgb;
                        // The resolve buffer uses the sRGB format, is not shared and keeps one
                        // sample.
                        backBufferDesc.OptionFlags = ResourceOptionFlags.None;
                        _resolveBuffer = new Texture2D(d3d11Device, backBufferDesc);

                        // The back buffer keeps the sRGB format, adds four samples and, being
                        // multisampled, is bound only as a render target.
                        backBufferDesc.SampleDescription = new SampleDescription(4, 0);
                        backBufferDesc.BindFlags = BindFlags.RenderTarget;

                        _backBufferMultiSample = true;

                        _backBufferTexture = new Texture2D(d3d11Device, backBufferDesc);
                        _backBufferView = new RenderTargetView(d3d11Device, _backBufferTexture);

                        // Typeless depth texture read through a D32_Float view, with four samples
                        // to match the back buffer it is bound with.
                        var depthDesc = new Texture2DDescription
                        {
                            BindFlags = BindFlags.DepthStencil,
                            Format = Format.R32_Typeless,
                            Width = _backBufferWidth,
                            Height = _backBufferHeight,
                            MipLevels = 1,
                            ArraySize = 1,
                            SampleDescription = new SampleDescription(4, 0),
                            Usage = ResourceUsage.Default,
                            OptionFlags = ResourceOptionFlags.None,
                            CpuAccessFlags = CpuAccessFlags.None
                        };

                        // create the depth buffer
                        var depthViewDesc = new DepthStencilViewDescription
                        {
                            Format = Format.D32_Float,
                            Flags = DepthStencilViewFlags.None,
                            Dimension = DepthStencilViewDimension.Texture2DMultisampled,
                            Texture2DMS = new DepthStencilViewDescription.Texture2DMultisampledResource()
                            { UnusedFieldNothingToDefine = 0 }
                        };


                        _depthBufferTexture = new Texture2D(d3d11Device, depthDesc);

                        _depthBufferView = new DepthStencilView(d3d11Device, _depthBufferTexture, depthViewDesc);

                        // open the shared transfer buffer as a Direct3D 9 texture
                        using var transferResource = _transferBuffer.QueryInterface<SharpDX.DXGI.Resource>();
                        // The DXGI shared handle lets the Direct3D 9 device open the same memory;
                        // A8R8G8B8 has the same byte layout as B8G8R8A8.
                        var handle = transferResource.SharedHandle;
                        

                        _d3d9Texture = new SharpDX.Direct3D9.Texture(_dxHost.D3D9Device, _backBufferWidth,
                            _backBufferHeight, 1, SharpDX.Direct3D9.Usage.RenderTarget,
                            SharpDX.Direct3D9.Format.A8R8G8B8, SharpDX.Direct3D9.Pool.Default, ref handle);

                        _d3d9Surface = _d3d9Texture.GetSurfaceLevel(0);
                        
                        var queryDescription = new QueryDescription
                        {
                            Flags = QueryFlags.None,
                            Type = QueryType.Event
                        };
                        // Event query that Render ends after the copy and polls for completion.
                        _transferCompleteQuery = new Query(d3d11Device, queryDescription);
                    }
                }
            }
        }
    }
}
