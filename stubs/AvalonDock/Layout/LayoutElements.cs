// Stand-in for the Dirkster.AvalonDock package (not served): the layout tree MainWindow.xaml declares.
// These are plain descriptions; DockingManager turns them into controls.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace AvalonDock.Layout
{
    /// <summary>
    /// Any part of the layout; DockWidth is its width in a horizontal parent (star when unset).
    /// </summary>
    public abstract class LayoutElement : DependencyObject
    {
        public GridLength DockWidth { get; set; } = new GridLength(1, GridUnitType.Star);
    }

    /// <summary>
    /// A layout part holding children, laid out side by side along Orientation.
    /// </summary>
    public abstract class LayoutGroup : LayoutElement
    {
        public Orientation Orientation { get; set; } = Orientation.Horizontal;

        internal abstract IEnumerable<LayoutElement> Elements { get; }
    }

    [ContentProperty(nameof(Children))]
    public abstract class LayoutGroup<T> : LayoutGroup where T : LayoutElement
    {
        public Collection<T> Children { get; } = new();

        internal override IEnumerable<LayoutElement> Elements => Children;
    }

    /// <summary>
    /// The whole layout of a DockingManager.
    /// </summary>
    [ContentProperty(nameof(RootPanel))]
    public class LayoutRoot : LayoutElement
    {
        public LayoutPanel? RootPanel { get; set; }
    }

    public class LayoutPanel : LayoutGroup<LayoutElement>
    {
    }

    public class LayoutAnchorablePaneGroup : LayoutGroup<LayoutAnchorablePane>
    {
    }

    /// <summary>
    /// A pane of tool windows, stacked top to bottom.
    /// </summary>
    public class LayoutAnchorablePane : LayoutGroup<LayoutAnchorable>
    {
        public LayoutAnchorablePane()
        {
            Orientation = Orientation.Vertical;
        }
    }

    /// <summary>
    /// A tool window: its Content is shown under its Title.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class LayoutAnchorable : LayoutElement
    {
        public string? Title { get; set; }

        /// <summary>
        /// Set by the XAML; the stand-in has no saved layout to match it against, so it keeps none.
        /// </summary>
        public string? ContentId { set { } }

        public object? Content { get; set; }
    }

    public class LayoutDocumentPaneGroup : LayoutGroup<LayoutDocumentPane>
    {
    }

    /// <summary>
    /// The place where the manager shows its documents as tabs.
    /// </summary>
    public class LayoutDocumentPane : LayoutElement
    {
    }
}
