using Intromat.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;

namespace Intromat.Views
{
    /// <summary>
    /// Interaction logic for CodeGenPortView.xaml
    /// </summary>
    public partial class CodeGenPortView : UserControl, IViewFor<CodeGenPortViewModel>
    {
        #region ViewModel

        public CodeGenPortViewModel ViewModel
        {
            get => (CodeGenPortViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
          nameof(ViewModel),
          typeof(CodeGenPortViewModel),
          typeof(CodeGenPortView),
          new PropertyMetadata(null));

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (CodeGenPortViewModel?)value;
        }

        #endregion

        /// <summary>
        /// The inner NodeNetwork port does the drag and drop (OnDragFromPort/OnDropOnPort) and keeps
        /// the connection anchor up to date; this view only hands it the view model and hides it
        /// while the port is switched off.
        /// </summary>
        public CodeGenPortView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                PortView.ViewModel = ViewModel;
                Disposable.Create(() => PortView.ViewModel = null).DisposeWith(d);

                this.OneWayBind(ViewModel, vm => vm.IsPortVisible, v => v.Visibility,
                    visible => visible ? Visibility.Visible : Visibility.Hidden).DisposeWith(d);
            });
        }
    }
}
