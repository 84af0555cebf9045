using Intromat.Views;
using ReactiveUI;
using Splat;

namespace Intromat.ViewModels
{
    /// <summary>
    /// An HLSL source file of a module, edited as text.
    /// </summary>
    public sealed class ShaderFileViewModel : FileViewModel
    {
        static ShaderFileViewModel()
        {
            Locator.CurrentMutable.Register(() => new ShaderFileView(), typeof(IViewFor<ShaderFileViewModel>));
        }

        /// <summary>
        /// Adds nothing beyond the constructor: a new shader file starts empty.
        /// </summary>
        public static ShaderFileViewModel CreateDefault(MainViewModel mainVm, ModuleViewModel module, FolderViewModel parent, string name)
        {
            return new ShaderFileViewModel(mainVm, module, parent, name);
        }

        private string _source = string.Empty;

        public ShaderFileViewModel(MainViewModel mainVm, ModuleViewModel module, FolderViewModel parent, string name) : base(module, parent, name, "hlsl")
        {
            MainViewModel = mainVm;
        }

        public MainViewModel MainViewModel { get; }

        public string Source
        {
            get => _source;
            set => this.RaiseAndSetIfChanged(ref _source, value);
        }

        /// <summary>
        /// Null: a shader file has no graph to show in Parameters.
        /// </summary>
        public override ReactiveObject CurrentViewModel => null!;
    }
}
