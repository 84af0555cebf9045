using System.Reactive.Disposables;
using System.Windows;
using Intromat.ViewModels;
using ReactiveUI;

namespace Intromat.Views
{
    /// <summary>
    /// Interaction logic for CodePreviewView.xaml
    /// </summary>
    public partial class CodePreviewView : IViewFor<CodePreviewViewModel>
    {
        /// <summary>
        /// Shows the view model's generated code with its compiler error above it; both text
        /// blocks only follow the view model and never write back.
        /// </summary>
        public CodePreviewView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                // Bindings are made on activation and disposed with it, so a deactivated view
                // stops tracking the view model.
                this.OneWayBind(ViewModel, vm => vm.CompiledCode, v => v.codeTextBlock.Text).DisposeWith(d);
                this.OneWayBind(ViewModel, vm => vm.CompilerError, v => v.errorTextBlock.Text).DisposeWith(d);
            });
        }


        /// <summary>
        /// A dependency property so the view model can be set from XAML or data binding as well as
        /// from ReactiveUI.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(CodePreviewViewModel), typeof(CodePreviewView));

        public CodePreviewViewModel ViewModel
        {
            get => (CodePreviewViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (CodePreviewViewModel)value;
        }
    }
}
