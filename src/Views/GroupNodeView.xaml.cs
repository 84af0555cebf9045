/*
 * Shows a group node by handing its view model to the inner NodeView while active and colouring
 * that NodeView by node type. Both the hand-over and the binding are undone on deactivation.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using Intromat.ViewModels;
using Intromat.ViewModels.Nodes;

namespace Intromat.Views
{
    public partial class GroupNodeView : IViewFor<GroupNodeViewModel>
	{
		#region Dependency properties

		/// <summary>
		/// The default value is null until a view model is assigned.
		/// </summary>
		public static readonly DependencyProperty ViewModelProperty =
			DependencyProperty.Register(nameof(ViewModel), typeof(GroupNodeViewModel), typeof(GroupNodeView), new PropertyMetadata(default(GroupNodeViewModel)));

		#endregion // Dependency properties

		#region Properties

		public GroupNodeViewModel ViewModel
		{
			get => (GroupNodeViewModel) GetValue(ViewModelProperty);
			set => SetValue(ViewModelProperty, value);
		}
		
		object IViewFor.ViewModel
		{
			get => ViewModel;
			// Casts whatever the interface receives to GroupNodeViewModel. Any other type throws.
			set => ViewModel = (GroupNodeViewModel) value;
		}

		#endregion // Properties

		#region Constructors

		public GroupNodeView()
		{
			InitializeComponent();

			this.WhenActivated(d =>
			{
				NodeView.ViewModel = ViewModel;
				// Clears the inner view's model when d is disposed, so a deactivated view stops
				// holding the node.
				Disposable.Create(() => NodeView.ViewModel = null).DisposeWith(d);

				// Reuses CodeGenNodeView's converter, so group nodes are coloured by the same
				// node-type mapping.
				this.OneWayBind(ViewModel, vm => vm.NodeType,
					v => v.NodeView.Background,
					CodeGenNodeView.ConvertNodeTypeToBrush)
					.DisposeWith(d);
			});
		}
        #endregion
    }
}
