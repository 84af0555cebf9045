/*
 * Starts the WPF application and restores or creates its saved state. The constructor sets up
 * ReactiveUI suspension so an AppStateViewModel is either loaded through Akavache or built fresh.
 * OnStartup shows a splash window while it registers a shared DirectX host with Splat, builds the
 * main window hidden, forces static constructors in the NodeNetwork, Toolkit and app assemblies,
 * and registers NodeNetwork's views. It then hands MainWindow over to the real window before
 * closing the splash.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using Akavache;
using Intromat.Graphics;
using Intromat.Views;
using MoreLinq;
using NodeNetwork;
using NodeNetwork.Toolkit;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.ViewModels;
using NodeNetwork.Views;
using ReactiveUI;
using Splat;

namespace Intromat
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public AutoSuspendHelper SuspendHelper { get; }

        public App()
        {
            SuspendHelper = new AutoSuspendHelper(this);
            // Factory used only when no saved state can be loaded.
            RxApp.SuspensionHost.CreateNewAppState = () => new ViewModels.AppStateViewModel();
            // Akavache persists the app state on suspend and reloads it on resume.
            RxApp.SuspensionHost.SetupDefaultSuspendResume(new AkavacheSuspensionDriver<ViewModels.AppStateViewModel>());
        }
        
        protected override void OnStartup(StartupEventArgs e)
        {   
            var splash = new SplashScreenWindow();
            MainWindow = splash;
            splash.Show();

            // Initialize DirectX context for the render nodes.
            var dxHost = new DxHost();
            // Registered as a constant, so every Splat lookup returns this one instance.
            Locator.CurrentMutable.RegisterConstant(dxHost);
            
            // Build main window, but hide it.
            var mainWindow = new MainWindow()
            {
                Visibility = Visibility.Hidden
            };

            base.OnStartup(e);

            // Need to manually ensure static constructors are run
            // https://github.com/dotnet/coreclr/issues/4207
            // https://stackoverflow.com/questions/11134750/wpf-runclassconstructor-and-static-constructors-not-being-run-on-startup#answer-21572190
            void RunStaticConstructors(Assembly toRun)
            {
                // GetTypes loads every type in the assembly; RunClassConstructor runs each static
                // constructor at most once, so repeating it is harmless.
                foreach (var type in toRun.GetTypes())
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                
            };

            RunStaticConstructors(typeof(NNViewRegistrar).Assembly); // NodeNetwork
            RunStaticConstructors(typeof(NodeTemplate).Assembly); // NodeNetwork.Toolkit
            RunStaticConstructors(GetType().Assembly);
            
            NNViewRegistrar.RegisterSplat();
            
            // MainWindow is reassigned before the splash closes, so closing the splash is not
            // treated as closing the application's main window.
            MainWindow = mainWindow;
            mainWindow.Show();
            splash.Close();
            // The window was created Hidden, so it must be made visible explicitly here.
            mainWindow.Visibility = Visibility.Visible;
        }
    }
}
