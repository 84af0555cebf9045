// Stand-in for the NodeNetwork package (not served): the layout shared by NodeInputView and NodeOutputView.
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace NodeNetwork.Views
{
    /// <summary>
    /// The port on the endpoint's PortPosition side, then its name and its editor, all through resolved views.
    /// </summary>
    internal class EndpointLayout
    {
        public EndpointLayout()
        {
            DockPanel.SetDock(Port, Dock.Left);
            var text = new StackPanel { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(2) };
            text.Children.Add(Name);
            text.Children.Add(Editor);
            Root.Children.Add(Port);
            Root.Children.Add(text);
        }

        public DockPanel Root { get; } = new() { LastChildFill = true };
        public TextBlock Name { get; } = new();
        public ViewHost Port { get; } = new() { VerticalAlignment = VerticalAlignment.Center };
        public ViewHost Editor { get; } = new();

        /// <summary>
        /// Follows the endpoint's name, port, side and editor on the dispatcher's thread.
        /// </summary>
        public IDisposable Follow(Endpoint endpoint, Dispatcher dispatcher) => new CompositeDisposable(
            endpoint.WhenAnyValue(e => e.Name).ObserveOn(dispatcher).Subscribe(name => Name.Text = name),
            endpoint.WhenAnyValue(e => e.Port).ObserveOn(dispatcher).Subscribe(port => Port.ViewModel = port),
            endpoint.WhenAnyValue(e => e.Editor).ObserveOn(dispatcher).Subscribe(editor => Editor.ViewModel = editor),
            endpoint.WhenAnyValue(e => e.PortPosition).ObserveOn(dispatcher).Subscribe(side =>
            {
                DockPanel.SetDock(Port, side == PortPosition.Left ? Dock.Left : Dock.Right);
                Name.TextAlignment = side == PortPosition.Left ? TextAlignment.Left : TextAlignment.Right;
            }));

        public void Clear()
        {
            Name.Text = null;
            Port.ViewModel = null;
            Editor.ViewModel = null;
        }
    }
}
