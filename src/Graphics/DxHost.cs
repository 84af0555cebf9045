/*
 * Owns a Direct3D 11 device and a dedicated STA render thread that runs its own WPF dispatcher,
 * plus a Direct3D 9Ex device bound to the process's main window. Callers queue RenderDelegate work
 * with EnqueueAction. On the render thread, UpdateFrameTick drains the queue, runs each action
 * with the device and its immediate context, and reschedules itself. Load records the window
 * handle and builds the 9Ex device. If that device is still missing when work arrives, the render
 * thread has the main dispatcher create it.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Intromat.DXExt;
using Intromat.Pipelines;
using SharpDX.Direct3D;
using SharpDX.Direct3D9;
using Splat;
using Device = SharpDX.Direct3D11.Device;
using DeviceContext = SharpDX.Direct3D11.DeviceContext;
using DeviceCreationFlags = SharpDX.Direct3D11.DeviceCreationFlags;
using UserDefinedAnnotation = SharpDX.Direct3D11.UserDefinedAnnotation;

namespace Intromat.Graphics
{
    public class DxHost
    {
        /// <summary>
        /// Filled from any thread through EnqueueAction and drained on the render thread.
        /// </summary>
        public readonly ConcurrentQueue<RenderDelegate> _actionQueue;
        public readonly Device Device;
        private readonly Thread _renderThread;
        private nint _renderWindowHandle;
        public DeviceEx D3D9Device;
        public Dispatcher RenderDispatcher;
        public Dispatcher MainDispatcher;

        public readonly UserDefinedAnnotation _annotation;
        public readonly GraphicsAnalysis _graphicsAnalysis;

        [DllImport("user32.dll")]
        private static extern nint MonitorFromWindow(nint hWnd, int flags);

        public DxHost()
        {
            const DeviceCreationFlags debugDeviceFlags =
                DeviceCreationFlags.Debug;
            // This device is created on the constructing thread, not on the render thread. Without
            // the Direct3D debug layer the Debug flag fails, so the device is made without it.
            try
            {
                Device = new Device(DriverType.Hardware, debugDeviceFlags);
            }
            catch (SharpDX.SharpDXException)
            {
                Device = new Device(DriverType.Hardware, DeviceCreationFlags.None);
            }
            _annotation = Device.ImmediateContext.QueryInterface<UserDefinedAnnotation>();
            _graphicsAnalysis = DebugInterface.TryCreateGraphicsAnalysis();
            _actionQueue = new ConcurrentQueue<RenderDelegate>();

            /*
             * Start the render thread
             */
            _renderThread = new Thread(RenderThreadStart)
            {
                Name = "WPF SwapChain",
                // A background thread, so closing the main window ends the process.
                IsBackground = true
            };
            _renderThread.SetApartmentState(ApartmentState.STA);
            _renderThread.Start();

            // Wait for the initialization of the thread so the device is available
            _renderThreadStarted.WaitOne();

            // Copied into locals so the registered factories capture the device and context rather
            // than this object.
            var device = Device;
            var context = Device.ImmediateContext;

            MainDispatcher = Dispatcher.CurrentDispatcher;
            // Each resolve builds a new pipeline on the shared device and its immediate context.
            Locator.CurrentMutable.Register(() => new DisplayTexturePipeline(device, context), typeof(DisplayTexturePipeline));
            Locator.CurrentMutable.Register(() => new DisplayMeshPipeline(device, context), typeof(DisplayMeshPipeline));
        }

        /// <summary>
        /// Set by the render thread once RenderDispatcher is assigned; the constructor waits on it.
        /// </summary>
        private readonly ManualResetEvent _renderThreadStarted = new(false);

        public void Load(Window window)
        {
            // Takes the handle of the process's main window, which CreateDevice binds the 9Ex
            // device to.
            _renderWindowHandle = Process.GetCurrentProcess().MainWindowHandle;

            CreateDevice();
        }

        public void Unload()
        {
            // Ends the render dispatcher's loop. Clearing the field makes a pending
            // UpdateFrameTick return without rescheduling itself.
            RenderDispatcher?.BeginInvokeShutdown(DispatcherPriority.Background);
            RenderDispatcher = null;
        }

        private void RenderThreadStart(object o)
        {
            // Runs on the new thread, so this is that thread's dispatcher; the first tick is
            // queued before the loop starts.
            RenderDispatcher = Dispatcher.CurrentDispatcher;
            RenderDispatcher.BeginInvoke(new Action(UpdateFrameTick));

            _renderThreadStarted.Set();

            Dispatcher.Run();
        }

        private void UpdateFrameTick()
        {
            if (RenderDispatcher == null) return;
            // When idle, the next check is posted at Background priority, below Render, so polling
            // yields to other dispatcher work; after real work, the next tick runs at Render
            // priority.
            if (_actionQueue.Count == 0)
            {
                // Do not busy loop when there is nothing going on
                RenderDispatcher.BeginInvoke(new Action(UpdateFrameTick), DispatcherPriority.Background);
                return;
            }

            // Runs before any action so the 9Ex device exists.
            EnsureTargetDevice();

            while (_actionQueue.TryDequeue(out var action))
            {
                action(Device, Device.ImmediateContext);
            }

            RenderDispatcher?.BeginInvoke(new Action(UpdateFrameTick), DispatcherPriority.Render);
        }

        public void EnqueueAction(RenderDelegate action)
        {
            _actionQueue.Enqueue(action);
        }

        private void EnsureTargetDevice()
        {
            if (D3D9Device != null) return;

            // Invoke blocks the render thread until the main thread has built the device.
            MainDispatcher.Invoke(CreateDevice);
        }

        private void CreateDevice()
        {
            // The device keeps its own reference to Direct3D, so the factory is released here.
            using var direct3d = new Direct3DEx();

            // Adapter 0 is used unless there is more than one adapter and one of them drives the
            // monitor nearest the window.
            var adapter = 0;
            if (direct3d.AdapterCount > 1)
            {
                // Picks the nearest monitor even when the window overlaps none.
                var monitorHandle = MonitorFromWindow(_renderWindowHandle, /* MONITOR_DEFAULT_TO_NEAREST */ 2);
                foreach (var adapterInformation in direct3d.AdaptersEx)
                    if (adapterInformation.Monitor == monitorHandle)
                        adapter = adapterInformation.Adapter;
            }

            var presentParams = new PresentParameters
            {
                PresentationInterval = PresentInterval.Default,
                SwapEffect = SwapEffect.Discard,
                Windowed = true
            };

            // Disposes any earlier 9Ex device before replacing it, so repeated calls replace the
            // device rather than add new ones.
            D3D9Device?.Dispose();
            // Multithreaded allows use from several threads, and FpuPreserve keeps the process's
            // floating-point precision.
            D3D9Device = new DeviceEx(
                direct3d,
                adapter,
                DeviceType.Hardware,
                _renderWindowHandle,
                CreateFlags.HardwareVertexProcessing
                | CreateFlags.FpuPreserve
                | CreateFlags.Multithreaded,
                presentParams);
        }

        public delegate void RenderDelegate(Device device, DeviceContext deviceContext);
    }
}
