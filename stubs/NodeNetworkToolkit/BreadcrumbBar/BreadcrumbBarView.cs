// Stand-in for the NodeNetworkToolkit package (not served): own code written from the project's callers.
using System;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DynamicData;
using ReactiveUI;

namespace NodeNetwork.Toolkit.BreadcrumbBar
{
    /// <summary>
    /// Shows the crumbs of the active path as buttons; clicking one drops the crumbs after it.
    /// </summary>
    public class BreadcrumbBarView : UserControl, IViewFor<BreadcrumbBarViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(BreadcrumbBarViewModel), typeof(BreadcrumbBarView),
                new PropertyMetadata(null, (d, _) => ((BreadcrumbBarView)d).OnViewModelChanged()));

        private readonly ItemsControl _crumbs = new();
        private readonly SerialDisposable _items = new();

        public BreadcrumbBarView()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            _crumbs.ItemsPanel = new ItemsPanelTemplate(panel);

            var button = new FrameworkElementFactory(typeof(Button));
            button.SetBinding(ContentControl.ContentProperty, new Binding(nameof(BreadcrumbViewModel.Name)));
            button.SetValue(MarginProperty, new Thickness(2));
            button.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnCrumbClick));
            _crumbs.ItemTemplate = new DataTemplate { VisualTree = button };

            Content = _crumbs;
        }

        public BreadcrumbBarViewModel? ViewModel
        {
            get => (BreadcrumbBarViewModel?)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (BreadcrumbBarViewModel?)value;
        }

        private void OnViewModelChanged()
        {
            _crumbs.ItemsSource = null;
            _items.Disposable = null;
            if (ViewModel == null) return;
            _items.Disposable = ViewModel.ActivePath.Connect().Bind(out ReadOnlyObservableCollection<BreadcrumbViewModel> items).Subscribe();
            _crumbs.ItemsSource = items;
        }

        private void OnCrumbClick(object sender, RoutedEventArgs e)
        {
            ViewModel?.SelectCrumb((BreadcrumbViewModel)((FrameworkElement)sender).DataContext);
        }
    }
}
