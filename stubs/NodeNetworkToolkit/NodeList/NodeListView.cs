// Stand-in for the NodeNetworkToolkit package (not served): own code written from the project's callers.
using System;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DynamicData;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Toolkit.NodeList
{
    /// <summary>
    /// Lists the node library; dragging an entry carries a fresh node (data format NodeViewModel) that
    /// NetworkView adds where it is dropped.
    /// </summary>
    public class NodeListView : UserControl, IViewFor<NodeListViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(NodeListViewModel), typeof(NodeListView),
                new PropertyMetadata(null, (d, _) => ((NodeListView)d).OnViewModelChanged()));

        private readonly ListBox _list = new();
        private readonly SerialDisposable _items = new();

        public NodeListView()
        {
            _list.PreviewMouseMove += OnListMouseMove;
            Content = _list;
        }

        public NodeListViewModel? ViewModel
        {
            get => (NodeListViewModel?)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (NodeListViewModel?)value;
        }

        private void OnViewModelChanged()
        {
            _list.ItemsSource = null;
            _items.Disposable = null;
            if (ViewModel == null) return;
            _items.Disposable = ViewModel.NodeTemplates.Connect()
                .Transform(template => new ListBoxItem { Content = template.Instance.Name, Tag = template })
                .Bind(out ReadOnlyObservableCollection<ListBoxItem> items)
                .Subscribe();
            _list.ItemsSource = items;
        }

        private void OnListMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed) return;
            if (ItemsControl.ContainerFromElement(_list, (DependencyObject)e.OriginalSource) is not ListBoxItem { Tag: NodeTemplate template }) return;
            DragDrop.DoDragDrop(_list, new DataObject(typeof(NodeViewModel), template.Factory()), DragDropEffects.Copy);
        }
    }
}
