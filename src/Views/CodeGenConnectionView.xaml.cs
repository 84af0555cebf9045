/*
 * Wraps NodeNetwork's connection view in a control bound to a CodeGenConnectionViewModel. The view
 * model is stored in a WPF dependency property. On each activation it is passed to the inner
 * ConnectionView, and on deactivation it is cleared so the inner view drops its reference.
 */
using Intromat.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;

namespace Intromat.Views
{
    /// <summary>
    /// Interaction logic for CodeGenConnectionView.xaml
    /// </summary>
    public partial class CodeGenConnectionView : UserControl, IViewFor<CodeGenConnectionViewModel>
    {
        #region ViewModel

        public CodeGenConnectionViewModel ViewModel
        {
            get => (CodeGenConnectionViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
          nameof(ViewModel),
          typeof(CodeGenConnectionViewModel),
          typeof(CodeGenConnectionView),
          new PropertyMetadata(null));

        /// <summary>
        /// Explicit interface member: setting an object of another type throws
        /// InvalidCastException.
        /// </summary>
        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (CodeGenConnectionViewModel?)value;
        }

        #endregion

        public CodeGenConnectionView()
        {
            InitializeComponent();
            this.WhenActivated(d => 
            {
                // ViewModel is read at activation time, so a later change is not forwarded until
                // the next activation.
                ConnectionView.ViewModel = ViewModel;
                d(Disposable.Create(() => ConnectionView.ViewModel = null));
            });
        }
    }
}
