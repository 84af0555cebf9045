/*
 * Handles the theme's window buttons for close, maximize or restore, and minimize. Each
 * routed-event handler finds the Window containing the element that raised the event and passes it
 * to the matching public method. Any exception from the cast or the window lookup is swallowed, so
 * the click then does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Intromat.Themes
{
    public partial class ColorfulDarkTheme : ResourceDictionary
    {
        #region MainWindow

        private void CloseWindow_Event(Object sender, RoutedEventArgs e)
        {
            if (e.Source != null)
            {
                try
                {
                    // Source must be a FrameworkElement for the cast; otherwise the exception is
                    // caught below and ignored.
                    CloseWindow(Window.GetWindow((FrameworkElement)e.Source));
                }
                catch { }
            }
        }

        private void MaximizeRestore_Event(Object sender, RoutedEventArgs e)
        {
            if (e.Source != null)
            {
                try
                {
                    MaximizeRestore(Window.GetWindow((FrameworkElement)e.Source));
                }
                catch { }
            }
        }

        private void Minimize_Event(Object sender, RoutedEventArgs e)
        {
            if (e.Source != null)
            {
                try
                {
                    MinimizeWindow(Window.GetWindow((FrameworkElement)e.Source));
                }
                catch { }
            }
        }

        public void CloseWindow(Window window)
        { 
            window.Close();
        }

        public void MaximizeRestore(Window window)
        {
            // Toggles between Maximized and Normal only; a Minimized window is left unchanged.
            if (window.WindowState == WindowState.Maximized)
                window.WindowState = WindowState.Normal;
            else if (window.WindowState == WindowState.Normal)
                window.WindowState = WindowState.Maximized;
        }

        public void MinimizeWindow(Window window)
        {
            window.WindowState = WindowState.Minimized;
        }
        #endregion
    }
}
