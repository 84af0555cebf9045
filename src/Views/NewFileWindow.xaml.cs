/*
 * Dialog that lets the user pick a file type and name and returns a factory that creates the
 * matching file view model. Every change to the type or the name rebuilds Result, and Show hands
 * it back only when the dialog is confirmed. The factory takes the module and folder from the
 * explorer at the last update, but reads the name box text only when it is invoked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Intromat.ViewModels;

namespace Intromat.Views
{
    /// <summary>
    /// Interaction logic for NewFileWindow.xaml
    /// </summary>
    public partial class NewFileWindow : Window
    {
        public NewFileWindow()
        {
            InitializeComponent();
            // While MainViewModel is still unset, UpdateResult returns early, so this selection
            // builds no factory yet.
            Type.SelectedItem = ESupportedFileTypes.Network;
        }

        public Func<FileViewModel> Result { get; set; }
        /// <summary>
        /// Shows the new file dialog.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="mainVm">The main view model.</param>
        /// <param name="defaultValue">The default input text value. Can be null.</param>
        /// <returns>A factory for the new file, or null if the dialog was cancelled.</returns>
        public static Func<FileViewModel> Show(
            Window owner,
            MainViewModel mainVm,
            string? defaultValue = null
        )
        {
            // MainViewModel is set through the initializer, after the constructor has already run.
            var w = new NewFileWindow {MainViewModel = mainVm, Owner = owner};

            if (defaultValue != null)
                w.FileName.Text = defaultValue;

            w.FileName.SelectAll();
            w.FileName.Focus();

            // This call builds the initial factory from the default type and any default text, now
            // that MainViewModel is set.
            w.UpdateResult();
            return w.ShowDialog() == true
                       ? w.Result
                       : null;
        }

        public MainViewModel MainViewModel { get; set; }

        private void Type_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateResult();
        }

        private void Name_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateResult();
        }

        private void UpdateResult()
        {
            if (MainViewModel == null)
                return;

            // Captured at update time, so the factory uses the folder that was current at the last
            // type or name change.
            var module = MainViewModel.Explorer.CurrentFolder.Module;
            var parent = MainViewModel.Explorer.CurrentFolder;
            // The lambdas read FileName.Text when they are invoked, not when they are built. A
            // type without a case here throws as soon as it is selected.
            Result = (ESupportedFileTypes) Type.SelectedItem switch
                     {
                         ESupportedFileTypes.Network =>
                             () => new DocumentViewModel(MainViewModel, module, parent, FileName.Text),
                         ESupportedFileTypes.Shader =>
                             () => new ShaderFileViewModel(MainViewModel, module, parent, FileName.Text),
                         _ => throw new NotImplementedException()
                     };
        }

        private void ButtonOK_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// This also covers closing through the title bar, which leaves DialogResult null, so
        /// Result is cleared unless OK was pressed.
        /// </summary>
        private void NewFileWindow_OnClosing(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            if (DialogResult != true )
                Result = null;
        }
    }
}
