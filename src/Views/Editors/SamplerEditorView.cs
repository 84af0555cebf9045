/*
 * Templated editor that lets the user pick a Direct3D 11 texture address mode and filter for a
 * sampler view model from two combo boxes. On activation each box is filled with every value of
 * its enum and its selection is two-way bound to the view model; the boxes come from the template
 * in OnApplyTemplate.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using SharpDX.Direct3D11;

namespace Intromat.Views.Editors
{
    [TemplatePart(Name = "_comboBoxFilter", Type = typeof(ComboBox))]
    [TemplatePart(Name = "_comboBoxAddress", Type = typeof(ComboBox))]
    public class SamplerEditorView : EditorViewBase<ViewModels.Editors.SamplerEditorViewModel>
    {
        private ComboBox _comboBoxFilter = null;
        private ComboBox _comboBoxAddress = null;

        public SamplerEditorView()
        {
            DefaultStyleKey = typeof(SamplerEditorView);
            this.WhenActivated(d =>
            {

                // The combo box fields are read here, so the template must already be applied when
                // the view activates.
                var addressModes = Enum.GetValues<TextureAddressMode>();

                _comboBoxAddress.ItemsSource = addressModes;

                var filterTypes = Enum.GetValues<Filter>();

                _comboBoxFilter.ItemsSource = filterTypes;
                this.Bind(ViewModel, vm => vm.Address, v => v._comboBoxAddress.SelectedItem).DisposeWith(d);
                this.Bind(ViewModel, vm => vm.Filter, v => v._comboBoxFilter.SelectedItem).DisposeWith(d);

            });


        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _comboBoxFilter = GetTemplateChild("_comboBoxFilter") as ComboBox;
            _comboBoxAddress = GetTemplateChild("_comboBoxAddress") as ComboBox;
        }
    }
}
