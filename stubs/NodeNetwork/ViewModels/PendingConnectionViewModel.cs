// Stand-in for the NodeNetwork package (not served): the connection being dragged from a port.
using System.Windows;
using ReactiveUI;

namespace NodeNetwork.ViewModels
{
    public class PendingConnectionViewModel : ReactiveObject
    {
        private Point _looseEnd;

        public PendingConnectionViewModel(NetworkViewModel parent)
        {
        }

        /// <summary>
        /// The endpoint whose port the drag started from.
        /// </summary>
        internal Endpoint Origin { get; set; } = null!;

        /// <summary>
        /// The pointer position in network coordinates.
        /// </summary>
        internal Point LooseEnd
        {
            get => _looseEnd;
            set => this.RaiseAndSetIfChanged(ref _looseEnd, value);
        }
    }
}
