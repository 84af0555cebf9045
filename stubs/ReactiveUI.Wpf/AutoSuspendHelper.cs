// Stand-in for the ReactiveUI.WPF package (not served): feeds the application's lifetime events
// into RxApp.SuspensionHost.
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Threading;

namespace ReactiveUI
{
    /// <summary>
    /// Sets the suspension observables from the events of an Application; made before
    /// SetupDefaultSuspendResume, which subscribes to them.
    /// </summary>
    public class AutoSuspendHelper
    {
        public AutoSuspendHelper(Application app)
        {
            var host = RxApp.SuspensionHost;
            host.IsLaunchingNew = Observable.FromEvent<StartupEventHandler, Unit>(
                h => (_, _) => h(Unit.Default), h => app.Startup += h, h => app.Startup -= h);
            host.IsResuming = Observable.Never<Unit>();
            host.ShouldPersistState = Observable.FromEvent<ExitEventHandler, IDisposable>(
                h => (_, _) => h(Disposable.Empty), h => app.Exit += h, h => app.Exit -= h);
            host.ShouldInvalidateState = Observable.FromEvent<DispatcherUnhandledExceptionEventHandler, Unit>(
                h => (_, _) => h(Unit.Default), h => app.DispatcherUnhandledException += h, h => app.DispatcherUnhandledException -= h);
        }
    }
}
