// Stand-in for the NodeNetwork package (not served): base of the editors shown next to an endpoint.
using ReactiveUI;

namespace NodeNetwork.ViewModels
{
    public class NodeEndpointEditorViewModel : ReactiveObject
    {
        private Endpoint? _parent;

        /// <summary>
        /// The endpoint whose Editor this is; set when the editor is assigned.
        /// </summary>
        public Endpoint Parent
        {
            get => _parent!;
            internal set => this.RaiseAndSetIfChanged(ref _parent, value);
        }
    }
}
