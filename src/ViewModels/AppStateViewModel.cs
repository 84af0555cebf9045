/*
 * Empty view model that holds no state and does no work.
 */
using DynamicData;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace Intromat.ViewModels
{
    public class AppStateViewModel
    {
        public AppStateViewModel()
        {
        }
    }
}
