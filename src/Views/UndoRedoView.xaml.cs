/*
 * Wires the undo and redo buttons to the view model's commands while the view is active, so each
 * button invokes its command and follows that command's can-execute state. The view model is held
 * in a dependency property.
 */
using System.Diagnostics;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using Intromat.ViewModels;
using ReactiveUI;

namespace Intromat.Views
{
    /// <summary>
    /// Interaction logic for UndoRedoView.xaml
    /// </summary>
    public partial class UndoRedoView : IViewFor<UndoRedoViewModel>
    {
        public UndoRedoView()
        {
            InitializeComponent();
            this.WhenActivated(
                d =>
                {
                    // Debug builds stop here if activation happens before a view model is set;
                    // release builds skip this check.
                    Debug.Assert(ViewModel != null, nameof(ViewModel) + " != null");
                    this.BindCommand(
                            ViewModel,
                            vm => vm.UndoCommand,
                            v => v.undoButton)
                        .DisposeWith(d);
                    this.BindCommand(
                            ViewModel,
                            vm => vm.RedoCommand,
                            v => v.redoButton)
                        .DisposeWith(d);
                });
        }

        public UndoRedoViewModel ViewModel
        {
            get => (UndoRedoViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (UndoRedoViewModel) value;
        }

        /// <summary>
        /// Dependency property backing ViewModel, so XAML bindings can set it.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ViewModelProperty =
            System.Windows.DependencyProperty.Register(
                nameof(ViewModel),
                typeof(UndoRedoViewModel),
                typeof(UndoRedoView));
    }
}
