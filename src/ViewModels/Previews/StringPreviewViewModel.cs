/*
 * Preview of a single string Value that raises a change notification on assignment. Its static
 * constructor registers StringPreview as the view.
 */
using ReactiveUI;
using Splat;
using Intromat.Views.Previews;

namespace Intromat.ViewModels.Previews
{
    public class StringPreviewViewModel : NodePreviewViewModelBase
    {
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string _value = string.Empty;

        static StringPreviewViewModel()
        {
            Locator.CurrentMutable.Register(() => new StringPreview(), typeof(IViewFor<StringPreviewViewModel>));
        }

        public string Value
        {
            get { return _value; }
            set { this.RaiseAndSetIfChanged(ref _value, value); }
        }
    }
}
