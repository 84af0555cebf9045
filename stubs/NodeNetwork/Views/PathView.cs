// Stand-in for the NodeNetwork package (not served): what ConnectionView and PendingConnectionView
// share.
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using ReactiveUI;

namespace NodeNetwork.Views
{
    /// <summary>
    /// Draws a path in network coordinates, following its view model while loaded; NetworkView
    /// places it at the origin of its surface.
    /// </summary>
    public abstract class PathView<TViewModel> : UserControl, IViewFor<TViewModel> where TViewModel : class
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel),
            typeof(TViewModel), typeof(PathView<TViewModel>), new PropertyMetadata(null, (d, _) => ((PathView<TViewModel>)d).Follow()));

        protected readonly Path _path;
        private readonly SerialDisposable _subscription = new();

        protected PathView(Path path)
        {
            Content = _path = path;
            IsHitTestVisible = false;
            Loaded += (_, _) => Follow();
            Unloaded += (_, _) => _subscription.Disposable = null;
        }

        public TViewModel? ViewModel
        {
            get => (TViewModel?)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (TViewModel?)value;
        }

        /// <summary>
        /// Redraws the path whenever the points it joins move.
        /// </summary>
        protected abstract IDisposable Follow(TViewModel vm);

        private void Follow()
        {
            var vm = ViewModel;
            _path.Data = null;
            _subscription.Disposable = null;
            if (vm is null || !IsLoaded)
                return;
            _subscription.Disposable = Follow(vm);
        }
    }
}
