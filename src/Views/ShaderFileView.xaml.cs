/*
 * Edits a shader file's source in an AvalonEdit text editor, two-way bound to the view model's
 * Source while the view is active.
 */
using System;
using System.IO;
using System.Reactive.Disposables;
using System.Windows;
using System.Xml;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using Intromat.ViewModels;
using ReactiveUI;

namespace Intromat.Views
{
    public partial class ShaderFileView : IViewFor<ShaderFileViewModel>
    {
        /// <summary>
        /// Runs once, before the first instance is created: it loads the HLSL syntax definition
        /// from the application resource and registers it under the name HLSL with no file
        /// extensions, so editors can select it by that name.
        /// </summary>
        static ShaderFileView()
        {
            using var stream = Application.GetResourceStream(
                    new Uri("Resources/HLSL-Mode.xshd", UriKind.Relative))
                .Stream;
            using XmlReader reader = new XmlTextReader(stream);
            HighlightingManager.Instance.RegisterHighlighting(
                "HLSL",
                new string[0],
                HighlightingLoader.Load(reader, HighlightingManager.Instance));
        }

        public ShaderFileView()
        {
            InitializeComponent();
            this.WhenActivated(
                d =>
                {
                    var viewModel = ViewModel;
                    this.Bind(viewModel, vm => vm.Source, v => v._textEditor.Text)
                        .DisposeWith(d);
                });
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (ShaderFileViewModel) value;
        }

        public ShaderFileViewModel ViewModel { get; set; }
    }
}
