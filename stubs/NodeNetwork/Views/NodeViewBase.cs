// Stand-in for the NodeNetwork package (not served): base of custom node views, which NetworkView hosts and drags.
using System.Windows.Controls;

namespace NodeNetwork.Views
{
    public class NodeViewBase : Control
    {
    }
}
