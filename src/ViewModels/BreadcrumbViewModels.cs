/*
 * Breadcrumb entries holding a change-notifying reactive view model; the generic subclass shows
 * the same stored value as a typed property.
 */
using NodeNetwork.ViewModels;
using NodeNetwork.Toolkit.BreadcrumbBar;
using ReactiveUI;

namespace Intromat.ViewModels
{
    class CodeGenBreadcrumbViewModel : BreadcrumbViewModel
    {
        private ReactiveObject _vm;

        public ReactiveObject ViewModel { get => _vm; set => this.RaiseAndSetIfChanged(ref _vm, value); }
    }

    class CodeGenBreadcrumbViewModel<T> : CodeGenBreadcrumbViewModel where T : ReactiveObject
    {
        /// <summary>
        /// An object of another type set through the base property makes this cast throw.
        /// </summary>
        public new T ViewModel { get => (T)base.ViewModel; set => base.ViewModel = value; }
    }

    class NetworkBreadcrumbViewModel : CodeGenBreadcrumbViewModel<NetworkViewModel>
    {
    }

    class SourceBreadcrumbViewModel : CodeGenBreadcrumbViewModel<CodeGenNodeViewModel>
    {
    }
}
