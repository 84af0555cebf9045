// Stand-in for the NodeNetwork package (not served): shows the view ReactiveUI resolves for a view model.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Views
{
    internal class ViewHost : ContentControl
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel),
            typeof(object), typeof(ViewHost), new PropertyMetadata(null, (d, e) => ((ViewHost)d).Show(e.NewValue)));

        public object? ViewModel
        {
            get => GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Resolves the view registered for the view model's runtime type and hands it the view model.
        /// </summary>
        private void Show(object? vm)
        {
            if (vm is null)
            {
                Content = null;
                return;
            }
            var view = ViewLocator.Current.ResolveView(vm) ?? DefaultView(vm);
            if (view != null)
                view.ViewModel = vm;
            Content = view;
        }

        /// <summary>
        /// The library's own view for a view model whose type has no registered view.
        /// </summary>
        private static IViewFor? DefaultView(object vm) => vm switch
        {
            NodeInputViewModel => new NodeInputView(),
            NodeOutputViewModel => new NodeOutputView(),
            PortViewModel => new PortView(),
            NodeViewModel => new NodeView(),
            ConnectionViewModel => new ConnectionView(),
            PendingConnectionViewModel => new PendingConnectionView(),
            _ => null
        };

        /// <summary>
        /// The nearest ancestor of the given type, walking the visual tree (logical tree for content elements).
        /// </summary>
        public static T? FindAncestor<T>(DependencyObject? element) where T : DependencyObject
        {
            while (element != null && element is not T)
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            return (T?)element;
        }
    }
}
