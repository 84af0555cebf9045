/*
 * Preview view model for a node's mesh result. It holds the owning node and an observable stream
 * of MeshValue for the view to subscribe to. Its static constructor registers DxMeshPreview as the
 * view.
 */
using ReactiveUI;
using Splat;
using System;
using NodeNetwork.ViewModels;
using Intromat.Model.Compiler;
using Intromat.Views.Previews;

namespace Intromat.ViewModels.Previews
{
    public class DxMeshPreviewViewModel : NodePreviewViewModelBase
    {
        static DxMeshPreviewViewModel()
        {
            Locator.CurrentMutable.Register(() => new DxMeshPreview(), typeof(IViewFor<DxMeshPreviewViewModel>));
        }
        public DxMeshPreviewViewModel(NodeViewModel parent, IObservable<MeshValue> meshValue)
        {
            MeshValue = meshValue;
            Parent = parent;
        }

        public IObservable<MeshValue> MeshValue { get; }

        public NodeViewModel Parent { get; }
    }
}
