/*
 * Drives an Xceed property grid from the network view model's selected object. The grid's
 * SelectedObject follows the selection, and its property definitions are rebuilt from the
 * selection's observable list of property descriptors. Each descriptor becomes one definition
 * carrying its category, description, browsability and display name, and it targets the property
 * by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData;
using Intromat.Interfaces;
using Intromat.ViewModels;
using ReactiveUI;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace Intromat.Views
{
    public partial class PropertiesView : IViewFor<CodeGenNetworkViewModel>
    {
        public PropertiesView()
        {
            InitializeComponent();
            this.WhenActivated(
                d =>
                {
                    // Rebuilds the grid definitions whenever the selected object changes or its
                    // descriptor list adds or removes items; Switch drops the previous object's
                    // list subscription so only the current list drives the grid, and an object
                    // without a list clears the definitions.
                    this.WhenAnyValue(v => v.ViewModel.SelectedObject.PropertyDescriptors)
                        .Select(l => l == null ? Observable.Return(l) : l.Connect().Select(_ => l))
                        .Switch()
                        .Subscribe(
                            l => PropertyGrid.PropertyDefinitions =
                                CreatePropertyDefinitions(l))
                        .DisposeWith(d);
                    this.OneWayBind(
                            ViewModel,
                            vm => vm.SelectedObject,
                            v => v.PropertyGrid.SelectedObject)
                        .DisposeWith(d);
                });
        }

        /// <summary>
        /// Builds a fresh collection on every change rather than editing the previous one; a null
        /// list gives an empty collection, so the grid's definitions are cleared.
        /// </summary>
        private PropertyDefinitionCollection CreatePropertyDefinitions(
            DynamicData.IObservableList<PropertyDescriptor> propertyDescriptors)
        {
            var collection = new PropertyDefinitionCollection();
            if (propertyDescriptors != null)
            {
                // Reads the list's current snapshot through Items, in list order.
                collection.AddRange(
                    propertyDescriptors.Items.Select(
                        PropertySelector));
            }

            return collection;
        }

        /// <summary>
        /// Maps one descriptor to a grid definition; TargetProperties holds only the descriptor's
        /// Name, so each definition targets exactly one property.
        /// </summary>
        private PropertyDefinition PropertySelector(PropertyDescriptor descriptor)
        {
            var definition = new PropertyDefinition();
            definition.Category = descriptor.Category;
            definition.Description = descriptor.Description;
            definition.IsBrowsable = descriptor.IsBrowsable;
            definition.DisplayName = descriptor.DisplayName;
            definition.TargetProperties = new List<string> {descriptor.Name};
            return definition;
        }

        #region Static registration

        /// <summary>
        /// Registering ViewModel as a dependency property lets XAML bindings set it; the CLR
        /// property below only wraps GetValue and SetValue.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ViewModelProperty =
            System.Windows.DependencyProperty.Register(
                nameof(ViewModel),
                typeof(CodeGenNetworkViewModel),
                typeof(PropertiesView));

        /// <summary>
        /// Non-generic access used by ReactiveUI; the setter's cast throws for any object that is
        /// not a CodeGenNetworkViewModel.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (CodeGenNetworkViewModel) value;
        }

        public CodeGenNetworkViewModel ViewModel
        {
            get => (CodeGenNetworkViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        #endregion
    }
}
