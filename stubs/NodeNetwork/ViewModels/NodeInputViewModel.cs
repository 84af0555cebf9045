// Stand-in for the NodeNetwork package (not served): an input endpoint.
using ReactiveUI;

namespace NodeNetwork.ViewModels
{
    public class NodeInputViewModel : Endpoint
    {
        private bool _hideEditorIfConnected = true;

        public NodeInputViewModel()
        {
            PortPosition = PortPosition.Left;
        }

        /// <summary>
        /// True (the default) hides the editor while the input has a connection.
        /// </summary>
        public bool HideEditorIfConnected
        {
            get => _hideEditorIfConnected;
            set => this.RaiseAndSetIfChanged(ref _hideEditorIfConnected, value);
        }

        /// <summary>
        /// Whether a user drag may connect this output to the input; typed inputs narrow it.
        /// </summary>
        protected internal virtual bool AcceptsConnectionFrom(NodeOutputViewModel output) => true;
    }
}
