/*
 * Builds the application's top-level state: it loads or creates a project, fills the node
 * catalogue from concrete node view models in the assembly, configures how selected nodes are
 * grouped into subnetworks, and defines the load and save commands. Reactive subscriptions keep
 * the explorer's first root entry in step with Project and point PropertiesContext at the active
 * file's current view model. Project loading works with UndoRedo so that history from the previous
 * file is purged and recording is paused while loading.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DynamicData;
using Intromat.Nodes;
using Intromat.PersistentModel;
using Intromat.ViewModels.Nodes;
using Intromat.ViewModels.Previews;
using MoreLinq;
using NodeNetwork.Toolkit.Group;
using NodeNetwork.Toolkit.NodeList;
using NodeNetwork.ViewModels;
using ReactiveUI;

namespace Intromat.ViewModels
{
    public class MainViewModel : ReactiveObject
    {
        private ProjectViewModel _project;
        private FileViewModel _activeFile;
        private object _propertiesContext;
        private DxTexturePreviewViewModel _preview2dContext;
        private DxMeshPreviewViewModel _preview3dContext;
        
        public AppStateViewModel AppState { get; }
        public ExplorerViewModel Explorer { get; }
        public NodeListViewModel NodeList { get; } = new();
        public UndoRedoViewModel UndoRedo { get; } = new();

        public ReactiveCommand<Unit, ProjectViewModel> LoadProject { get; }
        public ReactiveCommand<Unit, Unit> SaveProject { get; }
        public ReactiveCommand<Unit, Unit> SaveProjectAs { get; }

        public NodeGrouper Grouper { get; }

        public Interaction<bool, string> OpenProjectFile { get; } = new();
        public Interaction<Unit, Func<FileViewModel>> SelectTypeAndFileName { get; } = new();
        public Interaction<string, string> SelectName { get; } = new();

        public ObservableCollection<FileViewModel> Files { get; } = new();

        public ProjectViewModel Project { get => _project; set => this.RaiseAndSetIfChanged(ref _project, value); }
        public FileViewModel ActiveFile { get => _activeFile; set => this.RaiseAndSetIfChanged(ref _activeFile, value); }
        public object PropertiesContext { get => _propertiesContext; set => this.RaiseAndSetIfChanged(ref _propertiesContext, value); }
        public DxTexturePreviewViewModel Preview2dContext { get => _preview2dContext; set => this.RaiseAndSetIfChanged(ref _preview2dContext, value); }
        public DxMeshPreviewViewModel Preview3dContext { get => _preview3dContext; set => this.RaiseAndSetIfChanged(ref _preview3dContext, value); }

        public MainViewModel()
        {
            // The suspension host's state must already be an AppStateViewModel, or this cast
            // throws.
            AppState = (AppStateViewModel)RxApp.SuspensionHost.AppState;
            Explorer = new ExplorerViewModel(this);

            string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var initialProjectPath = Path.Combine(desktopPath, "Project1", "Project1.iproj");
            // Loads a Project1 folder on the desktop if present, blocking the constructor until
            // the load finishes; otherwise a default project is created in memory with that path.
            if (File.Exists(initialProjectPath)) _project = Task.Run(() => ProjectSerializer.LoadProject(this, initialProjectPath)).GetAwaiter().GetResult();
            else _project = ProjectViewModel.CreateDefault(this, initialProjectPath, "Project1");

            // Create a node in the node list for each viewmodel in the current assembly
            var assembly = typeof(CodeGenNodeViewModel).Assembly;
            // Each factory later calls Activator.CreateInstance, which needs a public
            // parameterless constructor when the node list creates an instance.
            var nodeTypes = assembly.ExportedTypes.Where((t) => typeof(CodeGenNodeViewModel).IsAssignableFrom(t) && !t.IsAbstract);
            foreach (var nodeType in nodeTypes)
            {
                // Types in the Intromat.Nodes namespace, and the group nodes (they need a subnet), are left out of the catalogue.
                if (nodeType.Namespace == "Intromat.Nodes" || nodeType.Namespace == "Intromat.ViewModels.Nodes") continue;
                NodeList.AddNodeType(() => (CodeGenNodeViewModel)Activator.CreateInstance(nodeType));
            }

            // Set up grouper
            Grouper = new NodeGrouper()
            {
                GroupNodeFactory = (subnet) => new GroupNodeViewModel(){ Name = "Group", Subnet = (CodeGenNetworkViewModel)subnet },
                EntranceNodeFactory = () => new GroupSubnetIONodeViewModel(){IsEntranceNode = true},
                ExitNodeFactory = () => new GroupSubnetIONodeViewModel(){IsEntranceNode = false},
                SubNetworkFactory = (parentNet) => new CodeGenNetworkViewModel(((CodeGenNetworkViewModel)parentNet).Document, "Group") { ParentNetwork = (CodeGenNetworkViewModel)parentNet },
                IOBindingFactory = (groupNode, entranceNode, exitNode) => new CodeNodeGroupIOBinding(groupNode, entranceNode, exitNode),
            };

            // Returns null when the dialog is cancelled or loading throws; the finally clears the
            // active file and open files and resumes recording whether loading succeeded or not,
            // but a cancel returns before any of that.
            LoadProject = ReactiveCommand.CreateFromTask(async () =>
            {
                string fileName = await OpenProjectFile.Handle(true);
                if (fileName is null) return null;

                var activeFile = ActiveFile;
                if (activeFile is not null) UndoRedo.Purge(activeFile);
                // Recording is paused so changes made while building the loaded project do not
                // enter the undo history.
                UndoRedo.Recording = false;
                try { return await ProjectSerializer.LoadProject(this, fileName); }
                catch (Exception) { }
                finally { ActiveFile = null; Files.Clear(); UndoRedo.Recording = true; }
                return null;
            });

            // Only a successfully loaded project replaces Project, so a cancel or failure keeps
            // the current one.
            LoadProject.Where((n) => n is not null).Subscribe((project) => Project = project);

            SaveProject = ReactiveCommand.CreateFromTask(async () =>
            {
                await ProjectSerializer.SaveModel(Project);
            });

            SaveProjectAs = ReactiveCommand.CreateFromTask(() =>
            {
                return Task.CompletedTask;
            });

            this.WhenAnyValue(vm => vm.Project).Subscribe((_) =>
            {
                // WhenAnyValue emits the current value on subscription, so the constructor's
                // initial project fills the empty root; later projects replace slot 0 rather than
                // adding entries.
                if (Explorer.TreeRoot.Count == 0) Explorer.TreeRoot.Add(Project);
                else Explorer.TreeRoot[0] = Project;
            });

            // Switch drops the previous file's subscription whenever ActiveFile changes; with no
            // active file the context becomes null.
            this.WhenAnyValue(vm => vm.ActiveFile).Select(f => f?.WhenAnyValue(x => x.CurrentViewModel) ?? Observable.Return<ReactiveObject>(null!)).Switch().Subscribe((n) => PropertiesContext = n);

            // Recording starts only once construction is done, matching the state LoadProject
            // restores in its finally.
            UndoRedo.Recording = true;
        }
    }
}
