using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using Intromat.ViewModels;
using Intromat.ViewModels.Editors;
using ReactiveUI;


#nullable enable
namespace Intromat.Views.Editors
{
    [TemplatePart(Name = "_comboBoxValue", Type = typeof(ComboBox))]
    public class EnumEditorView : EditorViewBase<EnumEditorViewModel> {

        ComboBox _comboBoxValue = null!;
        
        public EnumEditorView() {
            DefaultStyleKey = typeof(EnumEditorView);
            
            // Items are cleared and added again on each activation, so a repeated activation
            // shows each name once.
            this.WhenActivated(d => {
                // Names are added in declaration order, so an item's position matches the order of
                // the enum's names.
                _comboBoxValue.Items.Clear();
                foreach (var name in Enum.GetNames(ViewModel.EnumType)) {
                    _comboBoxValue.Items.Add(name);
                }
                
                // Both ways: picking an item writes its index back to the view model.
                this.Bind(ViewModel, vm => vm.Value, v => v._comboBoxValue.SelectedIndex).DisposeWith(d);
            });
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            _comboBoxValue = (ComboBox)GetTemplateChild("_comboBoxValue");
        }
    }
}
