/*
 * Preview view model for a node's texture result. It holds the owning node and an observable
 * stream of TextureValue for the view to subscribe to. Its static constructor registers
 * DxTexturePreview as the view.
 */
using ReactiveUI;
using Splat;
using System;
using NodeNetwork.ViewModels;
using Intromat.Model.Compiler;
using Intromat.Views.Previews;

namespace Intromat.ViewModels.Previews
{
    public class DxTexturePreviewViewModel : NodePreviewViewModelBase
    {
        static DxTexturePreviewViewModel()
        {
            Locator.CurrentMutable.Register(() => new DxTexturePreview(), typeof(IViewFor<DxTexturePreviewViewModel>));
        }
        public DxTexturePreviewViewModel(NodeViewModel parent, IObservable<TextureValue> textureValue)
        {
            TextureValue = textureValue;
            Parent = parent;
        }

        public IObservable<TextureValue> TextureValue { get; }

        public NodeViewModel Parent { get; }
    }
}
