/*
 * Lets the user rename, reorder or delete one group endpoint. A toggle button shows or hides the
 * name text box, and that text box edits the endpoint's name two-way. Three buttons run the view
 * model's move-up, move-down and delete commands. These bindings live only while the view is
 * active.
 */
using System.Diagnostics;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Intromat.ViewModels.Nodes;
using ReactiveUI;

namespace Intromat.Views.Editors
{
    /// <summary>
    /// Interaction logic for GroupEndpointEditorView.xaml
    /// </summary>
    public partial class GroupEndpointEditorView : UserControl, IViewFor<IGroupEndpointEditorViewModel>
    {
        public GroupEndpointEditorView()
        {
            // The visibility link is set up once here and never disposed, since it only ties this
            // view's own children together; an indeterminate (null) check state counts as
            // unchecked and keeps the box collapsed.
            InitializeComponent();

            // Show the name textbox only while the edit button is checked
            this.WhenAnyValue(v => v.editNameButton.IsChecked)
                .Select(isChecked => isChecked.GetValueOrDefault() ? Visibility.Visible : Visibility.Collapsed)
                .BindTo(this, v => v.nameTextBox.Visibility);

            this.WhenActivated(d =>
            {
                // This check runs only in debug builds, and the bindings below all read through
                // ViewModel.
                Debug.Assert(ViewModel != null, $"{nameof(ViewModel)} != null");

                // View model bindings
                this.Bind(ViewModel, vm => vm.Endpoint.Name, v => v.nameTextBox.Text).DisposeWith(d);

                // Command bindings
                this.BindCommand(ViewModel, vm => vm.MoveUp, v => v.upButton).DisposeWith(d);
                this.BindCommand(ViewModel, vm => vm.MoveDown, v => v.downButton).DisposeWith(d);
                this.BindCommand(ViewModel, vm => vm.Delete, v => v.deleteButton).DisposeWith(d);
            });
        }

        #region ViewModel

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            "ViewModel", typeof(IGroupEndpointEditorViewModel), typeof(GroupEndpointEditorView), new PropertyMetadata(null));

        public IGroupEndpointEditorViewModel ViewModel
        {
            get => (IGroupEndpointEditorViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            // A value of another type throws an invalid cast, while null passes through and clears
            // the property.
            set => ViewModel = (IGroupEndpointEditorViewModel)value!;
        }

        #endregion
    }
}
