/*
 * Hosts the main view model and wires the application's main window to it. Activation loads the
 * shared DxHost with this window, binds each child view and toolbar command to the matching
 * view-model member, and registers handlers that answer the view model's interactions with file
 * dialogs and the two input windows. Everything added to the activation disposable is released on
 * deactivation, while the Unloaded subscription ends itself after one call. The constructor sets
 * ViewModel only after activation is wired up, and activation relies on it being set by then.
 */
using System;
using System.Diagnostics;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Intromat.Graphics;
using Intromat.ViewModels;
using Microsoft.Win32;
using ReactiveUI;

namespace Intromat.Views
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IViewFor<MainViewModel>
    {
        public MainWindow()
        {
            InitializeComponent();

            // Resolved once per window and shared by every later activation, so each Load and
            // Unload goes to the same host instance.
            var dxHost = Splat.Locator.Current.GetService<DxHost>();
            
            // Runs each time the window is activated, so every binding and handler below is
            // created anew and added to d.
            this.WhenActivated(d =>
                               {
                                   dxHost.Load(this);

                                   // Deactivation runs on the same Unloaded event and would drop a
                                   // subscription added to d before it fires, so this one ends
                                   // itself after calling Unload once.
                                   this.Events().Unloaded.Take(1).Subscribe(_ => dxHost.Unload());

                                   this.OneWayBind(ViewModel, vm => vm.PropertiesContext, v => v._propertiesView.ViewModel)
                                       .DisposeWith(d);

                                   this.OneWayBind(ViewModel, vm => vm.Preview2dContext, v => v._preview2dView.ViewModel)
                                       .DisposeWith(d);

                                   this.OneWayBind(ViewModel, vm => vm.Preview3dContext, v => v._preview3dView.ViewModel)
                                       .DisposeWith(d);

                                   Debug.Assert(ViewModel != null, nameof(ViewModel) + " != null");
                                   // Input true asks for a file to open and false for a file to
                                   // save; the output is the chosen path, or null when the dialog
                                   // is cancelled.
                                   ViewModel.OpenProjectFile.RegisterHandler(interaction =>
                                                                             {
                                                                                 FileDialog dlg
                                                                                     = interaction.Input
                                                                                           ? new OpenFileDialog()
                                                                                           : new SaveFileDialog();

                                                                                 // The suggested name already has an extension, so
                                                                                 // AddExtension with DefaultExt only appends ".json"
                                                                                 // when the user types a name without one.
                                                                                 dlg.FileName = "network.xml";
                                                                                 dlg.AddExtension = true;
                                                                                 dlg.DereferenceLinks = true;
                                                                                 dlg.DefaultExt = "json";

                                                                                 // ShowDialog returns a nullable bool, so both false
                                                                                 // and null count as cancelled.
                                                                                 interaction.SetOutput(
                                                                                     dlg.ShowDialog() == true
                                                                                         ? dlg.FileName
                                                                                         : null);
                                                                             }).DisposeWith(d);
                                   
                                   // The interaction's input goes straight to
                                   // UserInputWindow.Show, and whatever that returns becomes the
                                   // output.
                                   ViewModel.SelectName.RegisterHandler(interaction =>
                                                                        {
                                                                            interaction.SetOutput(UserInputWindow.Show(
                                                                                this, interaction.Input));
                                                                        }).DisposeWith(d);
                                   
                                   // The input is ignored and the main view model is passed
                                   // instead; the output is NewFileWindow's factory, or null when
                                   // that dialog is cancelled.
                                   ViewModel.SelectTypeAndFileName.RegisterHandler(interaction =>
                                                                                   {
                                                                                       interaction.SetOutput(
                                                                                           NewFileWindow.Show(
                                                                                               this, ViewModel));
                                                                                   }).DisposeWith(d);

                                   // Assigned, not bound, so it holds whichever Files instance
                                   // exists at activation time.
                                   _dockingManager.DocumentsSource = ViewModel.Files;

                                   this.OneWayBind(ViewModel, vm => vm.Explorer, v => v._explorerView.ViewModel)
                                       .DisposeWith(d);

                                   // Two-way, so picking a tab in the docking manager updates
                                   // ActiveFile, and setting ActiveFile in code changes the
                                   // visible tab.
                                   this.Bind(ViewModel, vm => vm.ActiveFile, v => v._dockingManager.ActiveContent)
                                       .DisposeWith(d);

                                   this.OneWayBind(ViewModel, vm => vm.NodeList, v => v._nodeList.ViewModel)
                                       .DisposeWith(d);

                                   this.OneWayBind(ViewModel, vm => vm.UndoRedo, v => v._undoRedoView.ViewModel)
                                       .DisposeWith(d);

                                   this.OneWayBind(ViewModel, vm => vm.LoadProject, v => v._openButton.Command)
                                       .DisposeWith(d);
                                   
                                   this.OneWayBind(ViewModel, vm => vm.SaveProject, v => v._saveButton.Command)
                                       .DisposeWith(d);

                               });
            
            // Set after WhenActivated is wired but before the window loads, so the Debug.Assert
            // and the ViewModel accesses in the activation block see a value.
            ViewModel = new MainViewModel();
        }


        public MainViewModel ViewModel
        {
            get => (MainViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Lets ReactiveUI set the view model without knowing its type; a value of any other type
        /// throws InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (MainViewModel) value;
        }



        /// <summary>
        /// The default of null means ViewModel stays empty until the constructor assigns it.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            "ViewModel",
            typeof(MainViewModel),
            typeof(MainWindow),
            new PropertyMetadata(null));
    }
}
