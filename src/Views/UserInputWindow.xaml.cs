using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Intromat.Views
{
    public partial class UserInputWindow
    {
        public UserInputWindow()
        {
            InitializeComponent();
        }

        public string Result { get; set; }

        /// <summary>
        ///     Show a dialog which can be used to input a value
        /// </summary>
        /// <param name="owner">An optional parent window</param>
        /// <param name="header">An title text, for example "Please enter value:"</param>
        /// <param name="title">An optional window title</param>
        /// <param name="defaultValue">Optional initial input value</param>
        /// <returns>The user input value</returns>
        /// <example>
        ///     Showing a dialog with parent:
        ///     <code>UserInputWindow.Show(this, "Please enter name:", "Please inout", "Joe")</code>
        /// </example>
        public static string Show(
            Window owner,
            string header,
            string? title = null,
            string? defaultValue = null)
        {
            var wnd = new UserInputWindow
            {
                Owner = owner,
                Title = title ?? "Intromat",
                Header =
                {
                    Text = header ?? "Enter value:"
                }
            };
            // Result is set directly as well, as it otherwise stays null until the text changes.
            if (defaultValue != null)
                wnd.Input.Text = wnd.Result = defaultValue;

            // Preselects the default text so typing replaces it.
            wnd.Input.SelectAll();
            wnd.Input.Focus();
            return wnd.ShowDialog() == true ? wnd.Result : null;
        }

        private void Input_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            Result = Input.Text;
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
        /// Any close other than OK, including the title-bar close button, clears Result.
        /// </summary>
        private void UserInputWindow_OnClosing(object? sender, CancelEventArgs e)
        {
            if (DialogResult != true)
                Result = null;
        }
    }
}
