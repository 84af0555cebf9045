// Stand-in for the Dirkster.AvalonDock package (not served): lays out the LayoutRoot as a grid of
// titled tool panes around one document area, and shows DocumentsSource as tabs.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using AvalonDock.Layout;
using ReactiveUI;

namespace AvalonDock
{
    /// <summary>
    /// Shows its Layout. Each DocumentsSource item gets a tab headed by its Name and showing the
    /// view ReactiveUI resolves for it; ActiveContent is the item of the selected tab.
    /// </summary>
    [ContentProperty(nameof(Layout))]
    public class DockingManager : ContentControl
    {
        public static readonly DependencyProperty ActiveContentProperty = DependencyProperty.Register(
            nameof(ActiveContent), typeof(object), typeof(DockingManager),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((DockingManager) d).OnActiveContentChanged()));

        private readonly List<Document> _documents = new();
        private readonly WrapPanel _tabHeaders = new();
        private readonly ContentControl _activeDocument = new();
        private LayoutRoot? _layout;
        private IEnumerable? _documentsSource;

        public LayoutRoot? Layout
        {
            get => _layout;
            set
            {
                _layout = value;
                Content = value?.RootPanel == null ? null : Build(value.RootPanel);
            }
        }

        /// <summary>
        /// The documents; a collection that notifies changes is followed.
        /// </summary>
        public IEnumerable? DocumentsSource
        {
            get => _documentsSource;
            set
            {
                if (_documentsSource is INotifyCollectionChanged oldSource)
                    oldSource.CollectionChanged -= OnDocumentsChanged;
                _documentsSource = value;
                if (_documentsSource is INotifyCollectionChanged newSource)
                    newSource.CollectionChanged += OnDocumentsChanged;
                SyncDocuments();
            }
        }

        public object? ActiveContent
        {
            get => GetValue(ActiveContentProperty);
            set => SetValue(ActiveContentProperty, value);
        }

        private UIElement Build(LayoutElement element)
        {
            switch (element)
            {
                case LayoutAnchorable anchorable:
                    var header = new TextBlock
                    {
                        Text = anchorable.Title, FontWeight = FontWeights.Bold, Padding = new Thickness(4, 2, 4, 2),
                        Background = SystemColors.ControlBrush
                    };
                    DockPanel.SetDock(header, Dock.Top);
                    return new DockPanel { Children = { header, new ContentControl { Content = anchorable.Content } } };
                case LayoutDocumentPane:
                    var strip = new Border { Child = _tabHeaders, Background = SystemColors.ControlBrush };
                    DockPanel.SetDock(strip, Dock.Top);
                    return new DockPanel { Children = { strip, _activeDocument } };
                default:
                    return BuildGroup((LayoutGroup) element);
            }
        }

        /// <summary>
        /// Side by side children take their DockWidth; stacked children share the height.
        /// </summary>
        private Grid BuildGroup(LayoutGroup group)
        {
            var grid = new Grid();
            foreach (var child in group.Elements)
            {
                var view = Build(child);
                if (group.Orientation == Orientation.Horizontal)
                {
                    Grid.SetColumn(view, grid.ColumnDefinitions.Count);
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = child.DockWidth });
                }
                else
                {
                    Grid.SetRow(view, grid.RowDefinitions.Count);
                    grid.RowDefinitions.Add(new RowDefinition());
                }

                grid.Children.Add(view);
            }

            return grid;
        }

        private void OnDocumentsChanged(object? sender, NotifyCollectionChangedEventArgs e) => SyncDocuments();

        /// <summary>
        /// Keeps one tab per item in source order, reusing the tabs of items still present; when
        /// the active item is gone, the first remaining item (or null) becomes active.
        /// </summary>
        private void SyncDocuments()
        {
            var items = _documentsSource?.Cast<object>().ToList() ?? new List<object>();
            _documents.RemoveAll(d => !items.Contains(d.Item));
            var documents = items.Select(i => _documents.FirstOrDefault(d => Equals(d.Item, i)) ?? CreateDocument(i))
                .ToList();
            _documents.Clear();
            _documents.AddRange(documents);
            _tabHeaders.Children.Clear();
            foreach (var document in _documents) _tabHeaders.Children.Add(document.Header);

            if (ActiveContent != null && !items.Contains(ActiveContent))
                ActiveContent = items.FirstOrDefault();
            else
                OnActiveContentChanged();
        }

        /// <summary>
        /// The view's ViewModel is set before the view is shown, since views read it on activation.
        /// </summary>
        private Document CreateDocument(object item)
        {
            var view = ViewLocator.Current.ResolveView(item);
            if (view != null) view.ViewModel = item;
            var header = new ToggleButton { Padding = new Thickness(6, 2, 6, 2) };
            header.SetBinding(ToggleButton.ContentProperty, new Binding("Name") { Source = item });
            header.Click += (_, _) =>
            {
                ActiveContent = item;
                // A click on the tab already active unchecks it, and ActiveContent does not change.
                header.IsChecked = true;
            };
            return new Document(item, header, view ?? item);
        }

        /// <summary>
        /// Shows the active item's view and marks its tab; a value that is no document shows none.
        /// </summary>
        private void OnActiveContentChanged()
        {
            var active = _documents.FirstOrDefault(d => Equals(d.Item, ActiveContent));
            foreach (var document in _documents) document.Header.IsChecked = document == active;
            _activeDocument.Content = active?.View;
        }

        private sealed record Document(object Item, ToggleButton Header, object View);
    }
}
