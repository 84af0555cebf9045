// Stand-in for the ReactiveUI.WPF package (not served): ReactiveUI looks up this class when RxApp
// starts and calls Register, which plugs in the WPF activation, dependency-property observation
// and the dispatcher as main-thread scheduler.
using System;
using System.Reactive.Concurrency;

namespace ReactiveUI.Wpf
{
    /// <summary>
    /// Registers the WPF pieces with ReactiveUI's locator.
    /// </summary>
    public class Registrations : IWantsToRegisterStuff
    {
        public void Register(Action<Func<object>, Type> registerFunction)
        {
            registerFunction(() => new ActivationForViewFetcher(), typeof(IActivationForViewFetcher));
            registerFunction(() => new DependencyObjectObservableForProperty(), typeof(ICreatesObservableForProperty));
            // Until the UI thread has a dispatcher the scheduler runs work in place. Where WPF is
            // missing (the tests on Linux) the default scheduler stays.
            if (Type.GetType("System.Windows.Threading.Dispatcher, WindowsBase") != null)
                RxApp.MainThreadScheduler = new WaitForDispatcherScheduler(() => DispatcherScheduler.Current);
        }
    }
}
