/*
 * Models a folder node in a module's tree, keeping child folders and files in two source lists
 * whose changes are merged, sorted and bound into one observable collection for display. Full
 * paths are built by walking up the parents until a module, which stores its own path. Every
 * folder remembers its owning module, which is itself when the folder is the module.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Aggregation;
using DynamicData.Alias;
using DynamicData.Binding;
using Intromat.Interfaces;
using MoreLinq;
using ReactiveUI;

namespace Intromat.ViewModels
{
    public class FolderViewModel : ReactiveObject, ITreeItem
    {
        protected string _name;
        protected bool _isExpanded;
        protected bool _isSelected;
        protected ITreeItem _parent;

        protected readonly ModuleViewModel _module;
        protected readonly ObservableCollectionExtended<ITreeItem> _treeChildren = new();

        /// <summary>
        /// Folders sort before files, then ties fall to ordinal name order, so folder "b" precedes
        /// file "a", and "B" precedes "a" because uppercase letters have lower codes.
        /// </summary>
        public IComparer<ITreeItem> TreeChildrenComparer { get; } = Comparer<ITreeItem>.Create((i1, i2) => 
        {
            if (i1 is FolderViewModel && i2 is not FolderViewModel) return -1;
            if (i1 is not FolderViewModel && i2 is FolderViewModel) return 1;
            return string.Compare(i1.Name, i2.Name, StringComparison.Ordinal);
        });

        public ISourceList<FolderViewModel> Folders { get; } = new SourceList<FolderViewModel>();
        public ISourceList<FileViewModel> Files { get; } = new SourceList<FileViewModel>();

        public FolderViewModel(ModuleViewModel module, ITreeItem parent, string name)
        {
            // A null module is allowed only when this object is itself a ModuleViewModel;
            // otherwise the cast throws.
            _module = module ?? (ModuleViewModel)this;
            _parent = parent;
            _name = name;

            IObservable<IChangeSet<FolderViewModel>> folderTreeChange = Folders.Connect();
            IObservable<IChangeSet<FileViewModel>> fileTreeChange = Files.Connect();
            IObservable<IChangeSet<ITreeItem>> treeChange = fileTreeChange.Cast((d) => (ITreeItem)d)
                                                                          .Merge(folderTreeChange.Cast((f) => (ITreeItem)f));

            // Batches above 25 changes reset the bound collection instead of raising one event per
            // item, and DisposeMany disposes children when they leave either list.
            treeChange.Sort(TreeChildrenComparer)
                      .Bind(_treeChildren, resetThreshold: 25)
                      .DisposeMany()
                      .Subscribe();
        }

        public string Name
        {
            get => _name;
            set
            {
                this.RaiseAndSetIfChanged(ref _name, value);
            }
        }

        /// <summary>
        /// Recurses through parent folders until a ModuleViewModel, whose override returns its
        /// stored path; e.g. folder Shaders under a module at D:\Work\Project1\Module1 yields
        /// D:\Work\Project1\Module1\Shaders.
        /// </summary>
        public virtual string FullPath { get => Path.Combine(((FolderViewModel)_parent).FullPath, _name); }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => this.RaiseAndSetIfChanged(ref _isExpanded, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => this.RaiseAndSetIfChanged(ref _isSelected, value);
        }
        
        public ITreeItem Parent 
        {
            get => _parent;
            set => this.RaiseAndSetIfChanged(ref _parent, value);
        }

        public ModuleViewModel Module { get => _module; }

        public ObservableCollection<ITreeItem> TreeChildren { get => _treeChildren; }
    }
}
