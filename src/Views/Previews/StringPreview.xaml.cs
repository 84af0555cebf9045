/*
 * Shows a string preview's Value in a text block through a two-way binding that exists only while
 * the view is active and is disposed on deactivation.
 */
using System.Reactive.Disposables;
using Intromat.ViewModels.Previews;
using ReactiveUI;

namespace Intromat.Views.Previews
{
    /// <summary>
    ///     Interaction logic for StringPreview.xaml
    /// </summary>
    public partial class StringPreview : IViewFor<StringPreviewViewModel>
    {
        public StringPreview()
        {
            InitializeComponent();
            this.WhenActivated(
                d =>
                {
                    this.Bind(ViewModel, vm => vm.Value, v => v._textBlock.Text)
                        .DisposeWith(d);
                });
        }

        /// <summary>
        /// Non-generic access used by ReactiveUI; the setter's cast throws for any object that is
        /// not a StringPreviewViewModel.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (StringPreviewViewModel) value;
        }

        public StringPreviewViewModel ViewModel { get; set; }
    }
}
