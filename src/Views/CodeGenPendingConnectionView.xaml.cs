/*
 * A UserControl for the connection being dragged: on activation it forwards its own view model to
 * the PendingConnectionView element from its XAML, and on deactivation it sets that element's view
 * model back to null.
 */
using System.Windows;
using System.Windows.Controls;
using NodeNetwork.Utilities;
using NodeNetwork.ViewModels;
using ReactiveUI;
using Intromat.ViewModels;

namespace Intromat.Views
{
    /// <summary>
    /// Interaction logic for CodeGenPendingConnectionView.xaml
    /// </summary>
    public partial class CodeGenPendingConnectionView : UserControl, IViewFor<CodeGenPendingConnectionViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(CodeGenPendingConnectionViewModel), typeof(CodeGenPendingConnectionView), new PropertyMetadata(null));

        public CodeGenPendingConnectionView()
        {
            InitializeComponent();
            
            // Only the view model present at activation is forwarded; the disposable added to d
            // clears the inner view's view model when the view deactivates.
            this.WhenActivated(d =>
            {
                PendingConnectionView.ViewModel = ViewModel;
                d(System.Reactive.Disposables.Disposable.Create(() => PendingConnectionView.ViewModel = null));
            });
        }
        
        /// <summary>
        /// Typed wrapper over ViewModelProperty; the untyped IViewFor property below casts through
        /// it.
        /// </summary>
        public CodeGenPendingConnectionViewModel ViewModel
        {
            get { return (CodeGenPendingConnectionViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (CodeGenPendingConnectionViewModel?)value;
        }
    }
}
