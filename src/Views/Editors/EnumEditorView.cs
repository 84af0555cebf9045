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
            
            // Items are added on each activation without clearing, so a repeated activation adds
            // the names again.
            this.WhenActivated(d => {
                // Names are added in declaration order, so an item's position matches the order of
                // the enum's names.
                foreach (var name in Enum.GetNames(ViewModel.EnumType)) {
                    _comboBoxValue.Items.Add(name);
                }
                
                // One-way only: picking an item does not write back to the view model.
                this.OneWayBind(ViewModel, vm => vm.Value, v => v._comboBoxValue.SelectedIndex).DisposeWith(d);
            });
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            _comboBoxValue = (ComboBox)GetTemplateChild("_comboBoxValue");
        }
    }
}
