/*
 * Shows the project tree of modules, folders and files and wires its context menus to the explorer
 * view model. The constructor finds each menu item by name in the four context menus kept in
 * Resources. On each activation, the view model's TreeRoot becomes the tree source, each menu's
 * DataContext is recorded as the view model's current item, and the items are bound to commands.
 * Double-clicking a file node opens it in the main view model. ViewModel must be set before
 * activation, because the activation block dereferences it.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ReactiveUI;
using Intromat.ViewModels;

namespace Intromat.Views
{
    public partial class ExplorerView : IViewFor<ExplorerViewModel>
	{
		#region Dependency properties

		/// <summary>
		/// Backs ViewModel as a dependency property, so bindings and ReactiveUI activation see when
		/// it is replaced. The default value is null.
		/// </summary>
		public static readonly DependencyProperty ViewModelProperty =
			DependencyProperty.Register(nameof(ViewModel), typeof(ExplorerViewModel), typeof(ExplorerView), new PropertyMetadata(default(ExplorerViewModel)));

		#endregion // Dependency properties

		#region Fields

		/// <summary>
		/// These items live in the context menus held in Resources. The constructor looks them up
		/// by Name and sets them only there.
		/// </summary>
		private readonly MenuItem _newModuleButton;
		private readonly MenuItem _renameModuleButton;
		private readonly MenuItem _deleteModuleButton;

		private readonly MenuItem _createModuleFolderButton;
		private readonly MenuItem _renameFolderButton;
		private readonly MenuItem _deleteFolderButton;
		private readonly MenuItem _createSubFolderButton;

		private readonly MenuItem _createModuleFileButton;
		private readonly MenuItem _createSubFileButton;
		private readonly MenuItem _renameFileButton;
		private readonly MenuItem _deleteFileButton;

		#endregion // Fields

		#region Properties

		/// <summary>
		/// The explicit interface setter casts to ExplorerViewModel. Null passes through, and an
		/// object of another type throws.
		/// </summary>
		object? IViewFor.ViewModel
		{
			get => ViewModel;
			set => ViewModel = (ExplorerViewModel?)value;
		}
		public ExplorerViewModel? ViewModel
		{
			get => (ExplorerViewModel?)GetValue(ViewModelProperty);
			set => SetValue(ViewModelProperty, value);
		}

		#endregion // Properties

		#region Constructors

		public ExplorerView()
		{
			InitializeComponent();

			// If a resource key or an item name is missing, the constructor fails, because First
			// throws when nothing matches.
			var projectMenu = (ContextMenu)Resources["projectMenu"];
			// OfType keeps only MenuItem entries, so separators or other menu content are skipped
			// before the Name search.
			var projectButtons = projectMenu.Items.OfType<MenuItem>().ToList();

			_newModuleButton = projectButtons.First(c => c.Name == "_newModuleButton");

			var moduleMenu = (ContextMenu)Resources["moduleMenu"];
			var moduleButtons = moduleMenu.Items.OfType<MenuItem>().ToList();

			_renameModuleButton = moduleButtons.First(c => c.Name == "_renameModuleButton");
			_deleteModuleButton = moduleButtons.First(c => c.Name == "_deleteModuleButton");
			_createModuleFolderButton = moduleButtons.First(c => c.Name == "_createModuleFolderButton");
			_createModuleFileButton = moduleButtons.First(c => c.Name == "_createModuleFileButton");

			var folderMenu = (ContextMenu)Resources["folderMenu"];
			var folderButtons = folderMenu.Items.OfType<MenuItem>().ToList();

			_renameFolderButton = folderButtons.First(c => c.Name == "_renameFolderButton");
			_deleteFolderButton = folderButtons.First(c => c.Name == "_deleteFolderButton");
			_createSubFolderButton = folderButtons.First(c => c.Name == "_createSubFolderButton");
			_createSubFileButton = folderButtons.First(c => c.Name == "_createSubFileButton");

			var documentMenu = (ContextMenu)Resources["documentMenu"];
			var documentButtons = documentMenu.Items.OfType<MenuItem>().ToList();

			_renameFileButton = documentButtons.First(c => c.Name == "_renameFileButton");
			_deleteFileButton = documentButtons.First(c => c.Name == "_deleteFileButton");

			// Runs on every activation. Everything added to d is disposed on deactivation, so
			// activating again rebinds without doubling subscriptions.
			this.WhenActivated(d =>
			{
				// The tree takes the TreeRoot collection held at activation time. A ViewModel
				// replaced while the view is active is not picked up until the next activation.
				_treeView.ItemsSource = ViewModel!.TreeRoot;
				// This subscription and the DataContextChanged ones below are disposed with d,
				// like the command bindings.
				_treeView.Events().MouseDoubleClick.Subscribe(OnTreeViewDoubleClicked).DisposeWith(d);

				// select the right things to dig into menu bindings
				projectMenu.Events().DataContextChanged.Where(args => args.NewValue != null).Subscribe(args => ViewModel!.CurrentProject = (ProjectViewModel)args.NewValue).DisposeWith(d);
				// A context menu takes the DataContext of the tree item it opened on; recording it
				// here gives the commands the item to act on, and the cast throws if a menu is
				// attached to an item of another type. A closed menu's DataContext goes null while
				// the command's dialog is open, so null is ignored and the last item is kept; the
				// next opening sets the new item.
				moduleMenu.Events().DataContextChanged.Where(args => args.NewValue != null).Subscribe(args => ViewModel!.CurrentModule = (ModuleViewModel)args.NewValue).DisposeWith(d);
				folderMenu.Events().DataContextChanged.Where(args => args.NewValue != null).Subscribe(args => ViewModel!.CurrentFolder = (FolderViewModel)args.NewValue).DisposeWith(d);
				documentMenu.Events().DataContextChanged.Where(args => args.NewValue != null).Subscribe(args => ViewModel!.CurrentFile = (FileViewModel)args.NewValue).DisposeWith(d);

				// apply command bindings to menu buttons
				this.BindCommand(ViewModel,	vm => vm.NewModule,		v => v._newModuleButton		).DisposeWith(d);

				this.BindCommand(ViewModel,	vm => vm.RenameModule,	v => v._renameModuleButton	).DisposeWith(d);
				this.BindCommand(ViewModel, vm => vm.DeleteModule,	v => v._deleteModuleButton	).DisposeWith(d);

				this.BindCommand(ViewModel, vm => vm.NewModuleFolder, v => v._createModuleFolderButton	).DisposeWith(d);
				this.BindCommand(ViewModel, vm => vm.NewSubFolder,	v => v._createSubFolderButton	).DisposeWith(d);
				this.BindCommand(ViewModel, vm => vm.RenameFolder,	v => v._renameFolderButton		).DisposeWith(d);
				this.BindCommand(ViewModel, vm => vm.DeleteFolder,	v => v._deleteFolderButton		).DisposeWith(d);

				// The module menu item and the folder menu item both invoke the same NewFile
				// command.
				this.BindCommand(ViewModel, vm => vm.NewFile,		v => v._createModuleFileButton	).DisposeWith(d);
				this.BindCommand(ViewModel, vm => vm.NewFile,		v => v._createSubFileButton		).DisposeWith(d);
				this.BindCommand(ViewModel, vm => vm.RenameFile,	v => v._renameFileButton		).DisposeWith(d);
				this.BindCommand(ViewModel, vm => vm.DeleteFile,	v => v._deleteFileButton		).DisposeWith(d);
			});
		}

		/// <summary>
		/// OriginalSource is the innermost element under the pointer, and its DataContext is
		/// inherited from the tree item it sits in. A double-click on a module or folder node
		/// therefore does nothing here.
		/// </summary>
		private void OnTreeViewDoubleClicked(MouseButtonEventArgs args)
		{
			var item = (FrameworkElement)args.OriginalSource;
			var data = item.DataContext;

			if (data is FileViewModel fileVm)
			{
				// opens file
				var mainVm = ViewModel!.MainViewModel!;
				// Adds the file only when Files does not already hold it. For example,
				// double-clicking the same file twice leaves one entry and simply makes it active
				// again.
				if (mainVm.Files.All(d => d != fileVm))
					mainVm.Files.Add(fileVm);

				// Runs for a newly added file and for an already open one alike.
				mainVm.ActiveFile = fileVm;
			}
		}
		
        #endregion
    }
}
