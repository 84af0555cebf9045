// Stand-in for the ReactiveUI.WPF package (not served): a content control showing the view
// registered for its view model.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://reactiveui.net", "ReactiveUI")]

namespace ReactiveUI
{
    /// <summary>
    /// Shows the view registered for the runtime type of ViewModel, or nothing when it is null.
    /// </summary>
    public class ViewModelViewHost : ContentControl
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            nameof(ViewModel), typeof(object), typeof(ViewModelViewHost),
            new PropertyMetadata(null, (d, e) => ((ViewModelViewHost)d).Show(e.NewValue)));

        public object? ViewModel
        {
            get => GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        private void Show(object? viewModel)
        {
            var view = viewModel == null ? null : ViewLocator.Current.ResolveView(viewModel);
            // The view model is set before the view enters the tree, where it activates.
            if (view != null)
                view.ViewModel = viewModel;
            Content = view;
        }
    }
}
