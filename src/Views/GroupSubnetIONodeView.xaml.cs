/*
 * Shows the input or output node of a group's subnet by passing its view model to the inner
 * NodeView during activation. NodeView's background follows NodeType through CodeGenNodeView's
 * converter. Both the view model hand-over and the binding are undone when the view deactivates.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using Intromat.ViewModels;
using Intromat.ViewModels.Nodes;

namespace Intromat.Views
{
    public partial class GroupSubnetIONodeView : IViewFor<GroupSubnetIONodeViewModel>
	{
		#region Dependency properties

		/// <summary>
		/// The default value is null until a view model is assigned.
		/// </summary>
		public static readonly DependencyProperty ViewModelProperty =
			DependencyProperty.Register(nameof(ViewModel), typeof(GroupSubnetIONodeViewModel), typeof(GroupSubnetIONodeView), new PropertyMetadata(default(GroupSubnetIONodeViewModel)));

		#endregion // Dependency properties

		#region Properties

		public GroupSubnetIONodeViewModel ViewModel
		{
			get => (GroupSubnetIONodeViewModel) GetValue(ViewModelProperty);
			set => SetValue(ViewModelProperty, value);
		}
		
		object IViewFor.ViewModel
		{
			get => ViewModel;
			// Casts whatever the interface receives to GroupSubnetIONodeViewModel. Any other type
			// throws.
			set => ViewModel = (GroupSubnetIONodeViewModel) value;
		}

		#endregion // Properties

		#region Constructors

		public GroupSubnetIONodeView()
		{
			InitializeComponent();

			this.WhenActivated(d =>
			{
				NodeView.ViewModel = ViewModel;
				// Resets the inner view's model to null when d is disposed on deactivation.
				Disposable.Create(() => NodeView.ViewModel = null).DisposeWith(d);

				// Uses the same NodeType-to-brush converter as the other node views, so these
				// nodes are coloured consistently with them.
				this.OneWayBind(ViewModel, vm => vm.NodeType,
					v => v.NodeView.Background,
					CodeGenNodeView.ConvertNodeTypeToBrush)
					.DisposeWith(d);
			});
		}
        #endregion
    }
}
