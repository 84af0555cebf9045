// Stand-in for the NodeNetwork package (not served): queues view registrations and hands them to Splat.
using System;
using System.Collections.Generic;
using NodeNetwork.ViewModels;
using NodeNetwork.Views;
using ReactiveUI;
using Splat;

namespace NodeNetwork
{
    /// <summary>
    /// Collects view factories until RegisterSplat, then registers them (and later ones at once) in Splat's locator.
    /// </summary>
    public static class NNViewRegistrar
    {
        private static readonly List<(Func<object> Factory, Type ServiceType)> Pending = new();
        private static bool _registered;

        public static void AddRegistration(Func<object> factory, Type serviceType)
        {
            if (_registered)
                Locator.CurrentMutable.Register(factory, serviceType);
            else
                Pending.Add((factory, serviceType));
        }

        public static void RegisterSplat()
        {
            Locator.CurrentMutable.Register(() => new ConnectionView(), typeof(IViewFor<ConnectionViewModel>));
            Locator.CurrentMutable.Register(() => new PendingConnectionView(), typeof(IViewFor<PendingConnectionViewModel>));
            foreach (var (factory, serviceType) in Pending)
                Locator.CurrentMutable.Register(factory, serviceType);
            Pending.Clear();
            _registered = true;
        }
    }
}
