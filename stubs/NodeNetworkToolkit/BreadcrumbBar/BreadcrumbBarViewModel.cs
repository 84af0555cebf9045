// Stand-in for the NodeNetworkToolkit package (not served): own code written from the project's callers.
using System;
using System.Linq;
using DynamicData;
using ReactiveUI;

namespace NodeNetwork.Toolkit.BreadcrumbBar
{
    /// <summary>
    /// A path of crumbs; the last one is the active item.
    /// </summary>
    public class BreadcrumbBarViewModel : ReactiveObject
    {
        private BreadcrumbViewModel? _activeItem;

        public BreadcrumbBarViewModel()
        {
            ActivePath.Connect().Subscribe(_ => ActiveItem = ActivePath.Items.LastOrDefault());
        }

        public ISourceList<BreadcrumbViewModel> ActivePath { get; } = new SourceList<BreadcrumbViewModel>();

        public BreadcrumbViewModel? ActiveItem
        {
            get => _activeItem;
            private set => this.RaiseAndSetIfChanged(ref _activeItem, value);
        }

        /// <summary>
        /// Makes the crumb the active item by dropping the crumbs after it.
        /// </summary>
        internal void SelectCrumb(BreadcrumbViewModel crumb)
        {
            var index = ActivePath.Items.ToList().IndexOf(crumb);
            if (index >= 0 && index < ActivePath.Count - 1) ActivePath.RemoveRange(index + 1, ActivePath.Count - index - 1);
        }
    }
}
