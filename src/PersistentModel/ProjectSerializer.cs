/*
 * Converts between the on-disk project tree and its view models. Loading reads the project XML,
 * then walks each module folder recursively. Along the way, .igraph files become documents built
 * from a NetworkModel and .hlsl files become shader files holding their text, while other files
 * are ignored. A network loads in two passes that share a Guid-to-node map. The first pass creates
 * the nodes and, for each group, its subnet and ports; the second adds connections and layout,
 * which need those nodes and ports to exist. Saving runs the other way: the project, then folders
 * depth-first with stale files deleted, then each file, with networks flattened back into
 * NetworkModel.
 */
using Intromat.Helpers;
using Intromat.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using static Intromat.PersistentModel.NodeCollectionModel;
using Formatting = System.Xml.Formatting;

namespace Intromat.PersistentModel;

class ProjectSerializer
{
	public static async Task<ProjectViewModel> LoadProject(MainViewModel mainVm, string fullPath)
	{
		// FileMode.Open throws if the file is missing; the stream stays open until every module
		// has loaded.
		await using var stream = new FileStream(fullPath, FileMode.Open);

		var projectSerializer = new XmlSerializer(typeof(ProjectModel));
		var project = (ProjectModel) projectSerializer.Deserialize(stream);

		var projectVm = new ProjectViewModel(project.Name, Path.GetFullPath(fullPath));

		var directory = Path.GetDirectoryName(projectVm.FullPath)!;
		foreach (var modulePath in project.Modules)
		{
			// Module paths are relative to the project's folder, made absolute by GetFullPath
			// above; e.g. folder C:\p with module "Shaders" gives C:\p\Shaders, and an absolute
			// stored path replaces the folder, as Path.Combine does.
			var moduleFullPath = Path.Combine(directory, modulePath);
			var moduleVm = await LoadModule(mainVm, projectVm, moduleFullPath);
			projectVm.Modules.Add(moduleVm);
		}

		return projectVm;
	}

	public static async Task<ModuleViewModel> LoadModule(MainViewModel mainVm, ProjectViewModel parent,
		string fullPath)
	{
		// The module is its own root folder: it is passed as both parent and target, and its name
		// is the last path segment.
		var moduleVm = new ModuleViewModel(parent, Path.GetFileName(fullPath), fullPath);
		await LoadFolder(mainVm, moduleVm, moduleVm, moduleVm, fullPath);
		return moduleVm;
	}

	private static async Task LoadFolder(MainViewModel mainVm, ModuleViewModel moduleVm, FolderViewModel parent,
		FolderViewModel target, string folderPath)
	{
		foreach (var subFolderPath in Directory.EnumerateDirectories(folderPath))
		{
			// Each sub-folder's whole subtree is loaded before the folder is added to target.
			var subFolderVm = new FolderViewModel(moduleVm, target, Path.GetFileName(subFolderPath));
			await LoadFolder(mainVm, moduleVm, target, subFolderVm, subFolderPath);

			target.Folders.Add(subFolderVm);
		}

		foreach (var filePath in Directory.EnumerateFiles(folderPath))
		{
			// GetExtension keeps the file's case and the switch compares exactly, so e.g. a .HLSL
			// file is skipped.
			switch (Path.GetExtension(filePath))
			{
				case ".igraph":
					target.Files.Add(await LoadDocument(mainVm, moduleVm, target, filePath));
					break;
				case ".hlsl":
					target.Files.Add(await LoadShader(mainVm, moduleVm, target, filePath));
					break;
			}
		}
	}

	private static async Task<DocumentViewModel> LoadDocument(MainViewModel mainVm, ModuleViewModel moduleVm,
		FolderViewModel folderVm, string filePath)
	{
		await using var stream = new FileStream(filePath, FileMode.Open);
		
		var networkSerializer = new XmlSerializer(typeof(NetworkModel));
		var network = (NetworkModel) networkSerializer.Deserialize(stream);

		// The document is named after the file without its extension, and LoadNetwork fills its
		// main network in place.
		var documentVm = new DocumentViewModel(mainVm, moduleVm, folderVm, Path.GetFileNameWithoutExtension(filePath));
		LoadNetwork(documentVm.MainNetwork, network, documentVm);
		return documentVm;
	}

	private static async Task<ShaderFileViewModel> LoadShader(MainViewModel mainVm, ModuleViewModel moduleVm,
		FolderViewModel folderVm, string filePath)
	{
		await using var stream = new FileStream(filePath, FileMode.Open);

		var shaderFileVm = new ShaderFileViewModel(mainVm, moduleVm, folderVm,
			Path.GetFileNameWithoutExtension(filePath));

		// StreamReader reads UTF-8 unless a byte order mark says otherwise, and the whole text
		// becomes Source.
		using var reader = new StreamReader(stream);

		shaderFileVm.Source = await reader.ReadToEndAsync();
		return shaderFileVm;
	}

	/// <summary>
	/// Loads the nodes from a document into a network. 
	/// </summary>
	public static CodeGenNetworkViewModel LoadNetwork(CodeGenNetworkViewModel networkVm, NetworkModel network,
		DocumentViewModel documentVm, ViewModels.Nodes.GroupNodeViewModel? baseGroup = null)
	{
		// PreLoadNetwork must run first, because PostLoadNetwork resolves every connection and
		// metadata Guid through nodeMap and throws KeyNotFoundException for a Guid that is not
		// there.
		PreLoadNetwork(network, documentVm, baseGroup, networkVm, out var nodeMap);
		PostLoadNetwork(network, networkVm, nodeMap);
		
		return networkVm;
	}

	private static void PreLoadNetwork(NetworkModel network, DocumentViewModel documentVm, ViewModels.Nodes.GroupNodeViewModel? baseGroup,
		CodeGenNetworkViewModel networkVm, out Dictionary<Guid, NodeNetwork.ViewModels.NodeViewModel> outNodeMap)
	{
		// Each network level gets its own map, so connections resolve only among nodes of the same
		// network; a duplicate Guid makes Add throw.
		var nodeMap = outNodeMap = new Dictionary<Guid, NodeNetwork.ViewModels.NodeViewModel>();

		ViewModels.Nodes.GroupSubnetIONodeViewModel? entrance = null, exit = null;
		var groups = new List<Intromat.PersistentModel.Nodes.GroupModel>();
		networkVm.Nodes.Edit(nodes =>
		{
			foreach (var nodeModel in network.Nodes.Items)
			{
				var nodeVm = nodeModel.CreateViewModel();
				nodeVm.LoadModel(nodeModel);

				nodes.Add(nodeVm);
				nodeMap.Add(nodeModel.Guid, nodeVm);

				// Entrance and exit nodes belong inside a group's subnet, which the assert checks
				// in debug builds only; if several are present, the last of each kind is kept.
				if (nodeVm is ViewModels.Nodes.GroupSubnetIONodeViewModel groupSubnetIo)
				{
					System.Diagnostics.Debug.Assert(baseGroup != null,"baseGroup != null");
					if (groupSubnetIo.IsEntranceNode)
					{
						entrance = groupSubnetIo;
					}
					else
					{
						exit = groupSubnetIo;
					}
				}
				else if (nodeModel is Intromat.PersistentModel.Nodes.GroupModel groupModel)
				{
					groups.Add(groupModel);
				}
			}
		});

		// A subnet lacking either node leaves every IOBinding untouched; otherwise one shared
		// binding instance goes to the group and both inner nodes.
		if (baseGroup != null && entrance != null && exit != null)
		{
			var ioBinding = new CodeNodeGroupIOBinding(baseGroup, entrance, exit);
			baseGroup.IOBinding = ioBinding;
			entrance.IOBinding = ioBinding;
			exit.IOBinding = ioBinding;
		}

		foreach (var group in groups)
		{
			// Groups are handled after the Edit so their view models are already in nodeMap; the
			// cast throws if the node is not a GroupNodeViewModel.
			var baseGroupVm = (ViewModels.Nodes.GroupNodeViewModel) nodeMap[group.Guid];
			var subnetVm = new CodeGenNetworkViewModel(documentVm, group.Name!);
			
			// The inner pre-load runs first because it sets baseGroupVm.IOBinding, which the port
			// creation below reads. A group stored without a network gets an empty subnet.
			group.Network ??= new NetworkModel();
			// The recursion handles groups nested at any depth, and innerNodeMap holds only this
			// subnet's nodes.
			PreLoadNetwork(group.Network, documentVm, baseGroupVm, subnetVm, out var innerNodeMap);

			var ioBinding = baseGroupVm.IOBinding;

			baseGroupVm.Inputs.Edit(inputs =>
			{
				foreach (var inputModel in group.Inputs)
				{
					// Type.GetType returns null for a name it cannot resolve, and that null is
					// passed to the port factory as is.
					var type = Type.GetType(inputModel.EndpointType!);
					var inputVm = ioBinding.CreateInput(inputModel.PortType, inputModel.Name!, type!);
					inputVm.SortIndex = inputModel.SortIndex;
					inputs.Add(inputVm);
				}
			});

			baseGroupVm.Outputs.Edit(outputs =>
			{
				foreach (var outputModel in group.Outputs)
				{
					var type = Type.GetType(outputModel.EndpointType!);
					// Only outputs carry the List flag.
					var outputVm = ioBinding.CreateOutput(outputModel.PortType, outputModel.Name!, type!, outputModel.List);
					outputVm.SortIndex = outputModel.SortIndex;
					outputs.Add(outputVm);
				}
			});

			baseGroupVm.Subnet = subnetVm;
			// The group's name is copied back from the subnet, which was created with the saved
			// group name.
			baseGroupVm.Name = subnetVm.Name;
			
			// The subnet's connections and layout load last, after the group's ports exist.
			PostLoadNetwork(group.Network, subnetVm, innerNodeMap);
		}
	}

	private static void PostLoadNetwork(NetworkModel network, CodeGenNetworkViewModel networkVm,
		Dictionary<Guid, NodeNetwork.ViewModels.NodeViewModel> nodeMap)
	{
		// A Guid missing from nodeMap throws KeyNotFoundException, and a port name that matches no
		// port or several ports makes Single throw InvalidOperationException.
		networkVm.Connections.Edit(connections =>
		{
			foreach (var connection in network.Connections)
			{
				var inputNodeVm = nodeMap[connection.Input.Node];
				var outputNodeVm = nodeMap[connection.Output.Node];

				var input = inputNodeVm.Inputs.Items
					.Single(i => i.Name == connection.Input.Name);
				var output = outputNodeVm.Outputs.Items
					.Single(o => o.Name == connection.Output.Name);

				((CodeGenPortViewModel)input.Port!).IsPortVisible = true;
				((CodeGenPortViewModel)output.Port!).IsPortVisible = true;

				var connectionVm = new NodeNetwork.ViewModels.ConnectionViewModel(networkVm, input, output);
				connections.Add(connectionVm);
			}
		});

		// Layout is applied after connections; metadata for an unknown Guid throws, and nodes
		// without metadata keep the position their view model started with.
		foreach (var metaData in network.MetaData)
		{
			var nodeVm = nodeMap[metaData.Node];
			nodeVm.Position = new(metaData.Position.X, metaData.Position.Y);
			nodeVm.IsCollapsed = metaData.IsCollapsed;
		}
	}

	public static async Task<ProjectModel> SaveModel(ProjectViewModel projectVm)
	{
		var directoryName = Path.GetDirectoryName(projectVm.FullPath)!;
		Directory.CreateDirectory(directoryName);
		// FileMode.Create truncates the project file at once, but its XML is written only after
		// every module has been saved.
		await using var stream = new FileStream(projectVm.FullPath, FileMode.Create);
		await using var writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8)
			{Formatting = Formatting.Indented};

		var project = new ProjectModel()
		{
			Name = projectVm.Name
		};

		foreach (var moduleVm in projectVm.Modules)
		{
			// The path is stored as IOHelper.GetRelativePath gives it against the project
			// directory, and LoadProject combines it back with that directory.
			project.Modules.Add(IOHelper.GetRelativePath(directoryName, moduleVm.FullPath));

			await SaveModel(moduleVm);
		}

		var projectSerializer = new XmlSerializer(typeof(ProjectModel));
		projectSerializer.Serialize(writer, project, _nameSpaces);
		
		return project;
	}

	/// <summary>
	/// Sub-folders are saved before files, depth-first. First the folder's .igraph and .hlsl files
	/// and sub-folders that the tree no longer holds (deleted or renamed) are removed from disk;
	/// names compare ignoring case, as Windows file names do.
	/// </summary>
	public static async Task SaveModel(FolderViewModel folderVm)
	{
		Directory.CreateDirectory(folderVm.FullPath);
		foreach (var subFolderPath in Directory.GetDirectories(folderVm.FullPath))
		{
			// Matching compares whole path strings, so FullPath must be formatted like
			// GetDirectories output; an unmatched sub-folder is deleted recursively, with files of
			// every type inside it.
			if (!folderVm.Folders.Items.Any(f => string.Equals(f.FullPath, subFolderPath, StringComparison.OrdinalIgnoreCase)))
				Directory.Delete(subFolderPath, true);
		}

		foreach (var filePath in Directory.GetFiles(folderVm.FullPath))
		{
			// The extension test is case-sensitive, so e.g. a stale .HLSL file stays on disk.
			if (Path.GetExtension(filePath) is ".igraph" or ".hlsl"
			    && !folderVm.Files.Items.Any(f => string.Equals(f.FullPath, filePath, StringComparison.OrdinalIgnoreCase)))
				File.Delete(filePath);
		}

		foreach (var subFolderVm in folderVm.Folders.Items)
		{
			await SaveModel(subFolderVm);
		}

		foreach (var fileVm in folderVm.Files.Items)
		{
			await SaveModel(fileVm);
		}
	}

	private static async Task SaveModel(FileViewModel fileVm)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(fileVm.FullPath)!);

		// The file is created or truncated before the type switch, so an unsupported type throws
		// NotSupportedException after leaving an empty file.
		await using var stream = new FileStream(fileVm.FullPath, FileMode.Create);

		switch (fileVm)
		{
			case DocumentViewModel documentVm:
				var network = SaveModel(documentVm.MainNetwork);
				// Disposing the writer at the end of this block flushes the XML into the stream.
				await using (var writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8)
					{Formatting = Formatting.Indented})
				{
					var networkSerializer = new XmlSerializer(typeof(NetworkModel));
					networkSerializer.Serialize(writer, network, _nameSpaces);
				}
				break;
			case ShaderFileViewModel shaderVm:
				var shader = shaderVm.Source;
				// StreamWriter writes UTF-8 without a byte order mark, which LoadShader reads back
				// as UTF-8.
				await using (var writer = new StreamWriter(stream))
				{
					await writer.WriteAsync(shader);
				}

				break;
			default:
				throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Flattens a network in three passes: nodes, then connections, then one metadata entry per
	/// node in the same order. Each node must be a CodeGenNodeViewModel or a cast throws
	/// InvalidCastException.
	/// </summary>
	public static NetworkModel SaveModel(CodeGenNetworkViewModel networkVm)
	{
		System.Diagnostics.Debug.Assert(networkVm.Name != null, "networkVm.Name != null");

		var networkModel = new NetworkModel();

		foreach (var nodeVm in networkVm.Nodes.Items)
		{
			var cgNodeVm = (CodeGenNodeViewModel) nodeVm;
			// CreateModel supplies the node's persistent type and SaveModel fills it, the reverse
			// of CreateViewModel followed by LoadModel on load.
			var nodeModel = cgNodeVm.CreateModel();
			cgNodeVm.SaveModel(nodeModel);
			networkModel.Nodes.Items.Add(nodeModel);
		}

		foreach (var connectionVm in networkVm.Connections.Items)
		{
			// Each end stores its parent node's Guid and its port name, which PostLoadNetwork
			// resolves with Single, so port names must be unique on each side of a node.
			var connection = new ConnectionModel()
			{
				Input = new()
				{
					Name = connectionVm.Input.Name,
					Node = ((CodeGenNodeViewModel) connectionVm.Input.Parent).Guid
				},
				Output = new()
				{
					Name = connectionVm.Output.Name,
					Node = ((CodeGenNodeViewModel) connectionVm.Output.Parent).Guid
				}
			};
			networkModel.Connections.Add(connection);
		}

		foreach (var nodeVm in networkVm.Nodes.Items)
		{
			var metaData = new NodeMetaData
			{
				Position = new()
				{
					X = nodeVm.Position.X,
					Y = nodeVm.Position.Y
				},
				IsCollapsed = nodeVm.IsCollapsed,
				Node = ((CodeGenNodeViewModel) nodeVm).Guid
			};

			networkModel.MetaData.Add(metaData);
		}

		return networkModel;
	}
}
