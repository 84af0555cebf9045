/*
 * A templated WPF node control that shows a CodeGenNodeViewModel: OnApplyTemplate looks up the
 * named template parts, and while the view is activated it binds name, endpoint lists, icon,
 * background and preview, and drives the visual states from the view model's IsSelected and
 * IsCollapsed. Size runs in a loop: the rendered size is written into ViewModel.Size, and
 * ViewModel.Size is written back as MinWidth/MinHeight. Resize thumbs change MinWidth/MinHeight
 * during a drag, and the whole drag is recorded as one undo step. A left click selects the node
 * and clears other selections unless Ctrl is held.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using NodeNetwork.Utilities;
using NodeNetwork.ViewModels;
using NodeNetwork.Views;
using ReactiveUI;
using Splat;
using Intromat.ViewModels;
using Intromat.ViewModels.Previews;

namespace Intromat.Views
{
    /// <summary>
    /// OnApplyTemplate casts each named part directly and subscribes to all three thumbs, so the
    /// template is expected to contain these parts with these types.
    /// </summary>
    [TemplatePart(Name = "NameLabel", Type = typeof(TextBlock))]
    [TemplatePart(Name = "HeaderIcon", Type = typeof(Image))]
    [TemplatePart(Name = "LeftList", Type = typeof(ItemsControl))]
    [TemplatePart(Name = "RightList", Type = typeof(ItemsControl))]
    [TemplatePart(Name = "ResizeVerticalThumb", Type = typeof(Thumb))]
    [TemplatePart(Name = "ResizeHorizontalThumb", Type = typeof(Thumb))]
    [TemplatePart(Name = "ResizeDiagonalThumb", Type = typeof(Thumb))]
    [TemplatePart(Name = "Preview", Type = typeof(ViewModelViewHost))]
    [TemplateVisualState(Name = CodeGenNodeView.SelectedState, GroupName = CodeGenNodeView.SelectedVisualStatesGroup)]
    [TemplateVisualState(Name = CodeGenNodeView.UnselectedState, GroupName = CodeGenNodeView.SelectedVisualStatesGroup)]
    [TemplateVisualState(Name = CodeGenNodeView.CollapsedState, GroupName = CodeGenNodeView.CollapsedVisualStatesGroup)]
    [TemplateVisualState(Name = CodeGenNodeView.ExpandedState, GroupName = CodeGenNodeView.CollapsedVisualStatesGroup)]
    public class CodeGenNodeView : NodeViewBase, IViewFor<CodeGenNodeViewModel>
    {
        #region Dependency Properties
        
        /// <summary>
        /// Backs the ViewModel wrapper below; the default is null, so the activation-time bindings
        /// read whatever view model has been assigned by the time the view is activated.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(CodeGenNodeViewModel), typeof(CodeGenNodeView), new PropertyMetadata(null));

        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(CodeGenNodeView));

        public static readonly DependencyProperty ArrowSizeProperty = DependencyProperty.Register("ArrowSize", typeof(double), typeof(CodeGenNodeView));

        public static readonly DependencyProperty TitleFontFamilyProperty = DependencyProperty.Register("TitleFontFamily", typeof(FontFamily), typeof(CodeGenNodeView));

        public static readonly DependencyProperty TitleFontSizeProperty = DependencyProperty.Register("TitleFontSize", typeof(double), typeof(CodeGenNodeView));

        public static readonly DependencyProperty EndpointsStackingOrientationProperty = DependencyProperty.Register("EndpointsStackingOrientation", typeof(Orientation), typeof(CodeGenNodeView));

        public static readonly DependencyProperty TrailingControlPresenterStyleProperty = DependencyProperty.Register("TrailingControlPresenterStyle", typeof(Style), typeof(CodeGenNodeView));
        #endregion

        private TextBlock? NameLabel { get; set; } = null;
        private Image? HeaderIcon { get; set; } = null;
        private ItemsControl? LeftList { get; set; } = null;
        private ItemsControl? RightList { get; set; } = null;

        private Thumb? ResizeVerticalThumb { get; set; } = null;
        private Thumb? ResizeHorizontalThumb { get; set; } = null;
        private Thumb? ResizeDiagonalThumb { get; set; } = null;

        private ViewModelViewHost? Preview { get; set; } = null;

        /// <summary>
        /// These names must match the VisualStateGroups in the control template; GoToState silently
        /// has no effect for a state the template does not define.
        /// </summary>
        public const string SelectedVisualStatesGroup = "SelectedStates";
        public const string SelectedState = "Selected";
        public const string UnselectedState = "Unselected";

        public const string CollapsedVisualStatesGroup = "CollapsedStates";
        public const string CollapsedState = "Collapsed";
        public const string ExpandedState = "Expanded";

        /// <summary>
        /// DefaultStyleKey makes WPF look up the default style keyed by this type, which supplies
        /// the template; the setup methods only register handlers and WhenActivated callbacks, so
        /// no view model is needed yet.
        /// </summary>
        public CodeGenNodeView()
        {
            DefaultStyleKey = typeof(CodeGenNodeView);
            SetupBindings();
            SetupEvents();
            SetupVisualStateBindings();
        }

        /// <summary>
        /// Runs after the template is built, so the template parts exist here; the initial states
        /// are set without transitions, and later changes come from the subscriptions in
        /// SetupVisualStateBindings.
        /// </summary>
        public override void OnApplyTemplate()
        {
            ResizeHorizontalThumb = (Thumb)GetTemplateChild("ResizeHorizontalThumb");
            ResizeVerticalThumb = (Thumb)GetTemplateChild("ResizeVerticalThumb");
            LeftList = (ItemsControl)GetTemplateChild("LeftList");
            RightList = (ItemsControl)GetTemplateChild("RightList");
            HeaderIcon = (Image)GetTemplateChild("HeaderIcon");
            NameLabel = (TextBlock)GetTemplateChild("NameLabel");
            ResizeDiagonalThumb = (Thumb)GetTemplateChild("ResizeDiagonalThumb");
            Preview = (ViewModelViewHost)GetTemplateChild("Preview");

            //Resizing
            ResizeVerticalThumb.DragStarted += BeginResize;
            ResizeHorizontalThumb.DragStarted += BeginResize;
            ResizeDiagonalThumb.DragStarted += BeginResize;
            ResizeVerticalThumb.DragCompleted += EndResize;
            ResizeHorizontalThumb.DragCompleted += EndResize;
            ResizeDiagonalThumb.DragCompleted += EndResize;
            // Each thumb resizes only along its own axis; the diagonal thumb resizes along both.
            ResizeVerticalThumb.DragDelta += (_, e) => ApplyResize(e, horizontal: false, vertical: true);
            ResizeHorizontalThumb.DragDelta += (_, e) => ApplyResize(e, horizontal: true, vertical: false);
            ResizeDiagonalThumb.DragDelta += (_, e) => ApplyResize(e, horizontal: true, vertical: true);

            //Visual States
            VisualStateManager.GoToState(this, ExpandedState, false);
            VisualStateManager.GoToState(this, UnselectedState, false);
        }

        /// <summary>
        /// Size of the node when a resize drag starts, kept as the "before" value of the undo item
        /// that EndResize records.
        /// </summary>
        private Size _previousSize;
        private void BeginResize(object? sender, DragStartedEventArgs e) => _previousSize = ViewModel.Size;

        /// <summary>
        /// Records one undo item per drag rather than one per DragDelta; it reaches the undo stack
        /// through ViewModel.Parent cast to CodeGenNetworkViewModel, and the vm =&gt; vm.Size
        /// selector tells the item which property to restore.
        /// </summary>
        private void EndResize(object? sender, DragCompletedEventArgs e)
        {
            DocumentViewModel document = ((CodeGenNetworkViewModel)ViewModel.Parent).Document;
            UndoRedoViewModel undoRedo = document.MainViewModel.UndoRedo;

            undoRedo.Record(new UndoItem<NodeViewModel, Size>(document, ViewModel, vm => vm.Size, _previousSize, ViewModel.Size));
        }

        /// <summary>
        /// Adds the drag offset to the minimum size, clamped to 20; e.g. MinWidth 30 with a
        /// HorizontalChange of -15 gives Math.Max(20, 15) = 20. The new minimum changes the layout,
        /// and the resulting ActualWidth/ActualHeight reach ViewModel.Size through the binding in
        /// SetupBindings.
        /// </summary>
        private void ApplyResize(DragDeltaEventArgs e, bool horizontal, bool vertical)
        {
            if (horizontal)
                MinWidth = Math.Max(20d, MinWidth + e.HorizontalChange);
            if (vertical)
                MinHeight = Math.Max(20d, MinHeight + e.VerticalChange);
        }

        /// <summary>
        /// All bindings live only while the view is activated and are disposed with d; the mouse
        /// handlers write to the view model instance captured here at activation.
        /// </summary>
        private void SetupBindings()
        {
            this.WhenActivated(d =>
            {
                var viewModel = this.ViewModel;

                //Track mouse over state
                this.Events().MouseEnter.Subscribe(_ => { viewModel.IsMouseOver = true; }).DisposeWith(d);
                this.Events().MouseLeave.Subscribe(_ => { viewModel.IsMouseOver = false; }).DisposeWith(d);

                //Node name / Title bar
                this.OneWayBind(viewModel, n => n.Name, v => v.NameLabel.Text).DisposeWith(d);
                
                this.BindList(viewModel, vm => vm.LeftEndpoints, v => v.LeftList.ItemsSource).DisposeWith(d);
                this.BindList(viewModel, vm => vm.RightEndpoints, v => v.RightList.ItemsSource).DisposeWith(d);

                // Pushes the rendered size into the view model; together with the next
                // subscription this forms a loop that settles once the layout returns the same
                // size and no new value is emitted.
                this.WhenAnyValue(v => v.ActualWidth, v => v.ActualHeight, (width, height) => new Size(width, height))
                    .BindTo(this, v => v.ViewModel.Size)
                    .DisposeWith(d);
                // Writing the stored size back as the minimum lets a size set on the view model,
                // such as one restored by undo, take effect on screen.
                this.WhenAnyValue(v => v.ViewModel.Size).Subscribe(size =>
                {
                    MinWidth = size.Width;
                    MinHeight = size.Height;
                }).DisposeWith(d);

                // Converts the Splat IBitmap to a WPF image source; a null icon stays null,
                // leaving the image empty.
                this.OneWayBind(viewModel, vm => vm.HeaderIcon, v => v.HeaderIcon.Source, 
                    (IBitmap img) => img?.ToNative())
                    .DisposeWith(d);

                this.OneWayBind(viewModel, vm => vm.NodeType, v => v.Background, 
                    ConvertNodeTypeToBrush)
                    .DisposeWith(d);
                
                // The ViewModelViewHost resolves and shows a view for whatever preview view model
                // is bound here.
                this.OneWayBind(viewModel, vm => vm.Preview, v => v.Preview.ViewModel)
                    .DisposeWith(d);
            });
        }

        /// <summary>
        /// Focus is taken on every click; an already selected node returns early, so clicking one
        /// node of a multi-selection keeps the others selected, and Ctrl-click adds to the
        /// selection instead of replacing it.
        /// </summary>
        private void SetupEvents()
        {
            MouseLeftButtonDown += (_, e) =>
            {
                Focus();
                if (ViewModel is null)
                    return;

                if (ViewModel.IsSelected)
                    return;

                if (ViewModel.Parent is not null)
                {
                    if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                        ViewModel.Parent.ClearSelection();
                }

                ViewModel.IsSelected = true;
            };
        }
        
        /// <summary>
        /// Unlike OnApplyTemplate, these transitions are animated (useTransitions true), and each
        /// flag change maps to exactly one state of its group.
        /// </summary>
        private void SetupVisualStateBindings()
        {
            this.WhenActivated(d =>
            {
                this.WhenAnyValue(v => v.ViewModel.IsCollapsed).Subscribe(isCollapsed =>
                {
                    VisualStateManager.GoToState(this, isCollapsed ? CollapsedState : ExpandedState, true);
                }).DisposeWith(d);

                this.WhenAnyValue(v => v.ViewModel.IsSelected).Subscribe(isSelected =>
                {
                    VisualStateManager.GoToState(this, isSelected ? SelectedState : UnselectedState, true);
                }).DisposeWith(d);
            });
        }

        /// <summary>
        /// Creates a new brush on each call; a NodeType value outside the four listed cases throws.
        /// </summary>
        public static Brush ConvertNodeTypeToBrush(NodeType type) =>
            type switch
            {
                NodeType.Special => new SolidColorBrush(Color.FromRgb(155, 0, 0)),
                NodeType.Literal => new SolidColorBrush(Color.FromRgb(73, 73, 73)),
                NodeType.Code => new SolidColorBrush(Color.FromRgb(0, 96, 15)),
                NodeType.Group => new SolidColorBrush(Color.FromRgb(123, 31, 162)),
                _ => throw new Exception("Unsupported node type")
            };

        #region ViewModel Handling

        /// <summary>
        /// Typed wrapper over ViewModelProperty; returns null until a view model is assigned.
        /// </summary>
        public CodeGenNodeViewModel ViewModel
        {
            get { return (CodeGenNodeViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// ReactiveUI assigns the view model through this untyped property; a value that is not a
        /// CodeGenNodeViewModel makes the cast throw.
        /// </summary>
        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (CodeGenNodeViewModel?)value;
        }

        #endregion

        #region Dependency Property Wrappers

        /// <summary>
        /// Plain wrappers over the registered dependency properties; no code in this class reads
        /// them, so they take effect only through styles and templates that bind to them.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public double ArrowSize
        {
            get { return (double)GetValue(ArrowSizeProperty); }
            set { SetValue(ArrowSizeProperty, value); }
        }

        public FontFamily TitleFontFamily
        {
            get { return (FontFamily)GetValue(TitleFontFamilyProperty); }
            set { SetValue(TitleFontFamilyProperty, value); }
        }

        public double TitleFontSize
        {
            get { return (double)GetValue(TitleFontSizeProperty); }
            set { SetValue(TitleFontSizeProperty, value); }
        }

        public Orientation EndpointsStackingOrientation
        {
            get { return (Orientation)GetValue(EndpointsStackingOrientationProperty); }
            set { SetValue(EndpointsStackingOrientationProperty, value); }
        }

        public Style TrailingControlPresenterStyle
        {
            get { return (Style)GetValue(TrailingControlPresenterStyleProperty); }
            set { SetValue(TrailingControlPresenterStyleProperty, value); }
        }

        #endregion
    }
}
