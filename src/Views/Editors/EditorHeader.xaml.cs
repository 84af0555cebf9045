/*
 * Code-behind for the editor header user control only loads its XAML, whose named elements
 * EditorViewBase reads and binds directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Intromat.Nodes.Code;

namespace Intromat.Views.Editors {
    /// <summary>
    /// Interaktionslogik für EditorHeader.xaml
    /// </summary>
    public partial class EditorHeader : UserControl {
        public EditorHeader() {
            InitializeComponent();
        }
    }
}
