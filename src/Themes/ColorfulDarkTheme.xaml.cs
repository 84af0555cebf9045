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
                    // The theme sits in a ResourceDictionary, so the owning window is found from
                    // the clicked element. A source that is not a FrameworkElement throws, and the
                    // exception is swallowed.
                    CloseWind(Window.GetWindow((FrameworkElement)e.Source));
                }
                catch { }
            }
        }

        private void AutoMinimize_Event(Object sender, RoutedEventArgs e)
        {
            if (e.Source != null)
            {
                try
                {
                    // Despite its name, this toggles between maximize and restore.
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
                    MinimizeWind(Window.GetWindow((FrameworkElement)e.Source));
                }
                catch { }
            }
        }

        public void CloseWind(Window window)
        { 
            window.Close();
        }

        public void MaximizeRestore(Window window)
        {
            // A minimized window is left unchanged.
            if (window.WindowState == WindowState.Maximized)
                window.WindowState = WindowState.Normal;
            else if (window.WindowState == WindowState.Normal)
                window.WindowState = WindowState.Maximized;
        }

        public void MinimizeWind(Window window)
        {
            window.WindowState = WindowState.Minimized;
        }
        #endregion
    }
}
