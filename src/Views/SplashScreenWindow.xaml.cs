/*
 * Splash window whose code only loads its XAML-defined content.
 */
namespace Intromat.Views
{
    public partial class SplashScreenWindow
    {
        public SplashScreenWindow()
        {
            InitializeComponent();
        }
    }
}
