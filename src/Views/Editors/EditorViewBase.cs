/*
 * Serves as the base for the endpoint editor views: a templated ContentControl whose ViewModel
 * lives in a dependency property and is exposed to ReactiveUI through IViewFor. OnApplyTemplate
 * fetches the header and the content panel, and subclasses call it first before fetching their own
 * parts. On activation the header shows the parent's name, and for expression editors it offers
 * the available relative sources and a toggle for the code-generation port.
 */
using System;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Intromat.Interfaces;
using Intromat.Nodes.Code;
using Intromat.ViewModels;
using Intromat.ViewModels.Editors;
using NodeNetwork.ViewModels;
using NodeNetwork.Views;
using ReactiveUI;
#nullable enable
namespace Intromat.Views.Editors
{
    [TemplatePart(Name = "_header", Type=typeof(EditorHeader))]
    [TemplatePart(Name = "_content", Type = typeof(Panel))]
    public abstract class EditorViewBase<T> : ContentControl, IViewFor<T> where T : NodeEndpointEditorViewModel
    {
        protected EditorHeader _header = null!;
        protected Panel _content = null!;

        protected EditorViewBase()
        {
            this.WhenActivated(d =>
            {
                // The binding runs both ways, so a Text change on the header's name block would be
                // written to Parent.Name.
                this.Bind(ViewModel, vm => vm.Parent.Name, v => v._header._textBlockName.Text).DisposeWith(d);
            
                if (ViewModel is IExpressionEditor editor) {
                    // Cleared first, so a repeated activation does not add the sources again.
                    _header._comboBoxRelativeSource.Items.Clear();
                    if(editor.HasParentSource)
                        _header._comboBoxRelativeSource.Items.Add(ERelativeSource.Parent);
                    
                    if (editor.HasInputSource)
                        _header._comboBoxRelativeSource.Items.Add(ERelativeSource.Input);

                    // Custom is added only when a real source exists, so parent alone gives
                    // [Parent, Custom]. With neither source the picker is hidden, but it still
                    // keeps its layout space.
                    if(_header._comboBoxRelativeSource.Items.Count > 0)
                        _header._comboBoxRelativeSource.Items.Add(ERelativeSource.Custom);
                    else
                        _header._comboBoxRelativeSource.Visibility = Visibility.Hidden;

                    this.Bind(editor, vm => vm.RelativeSource, v => v._header._comboBoxRelativeSource.SelectedItem).DisposeWith(d);
                    
                    // With no port type there is nothing to toggle, so the check box is hidden and
                    // the content panel stays visible.
                    if (editor.CodeGenPort.PortType == EPortType.None) {
                        _header._checkBoxPortVisible.Visibility = Visibility.Hidden;
                    }
                    else {
                        this.Bind(editor, vm => vm.CodeGenPort.IsPortVisible, v => v._header._checkBoxPortVisible.IsChecked).DisposeWith(d);
                    
                        // While the port is shown, the inline editor panel is hidden, and
                        // unchecking the port shows it again.
                        this.OneWayBind(
                            editor, 
                            vm => vm.CodeGenPort.IsPortVisible, 
                            v => v._content.Visibility,
                            portVisible => (portVisible ? Visibility.Hidden : Visibility.Visible)
                        ).DisposeWith(d);
                    }
                }
                else {
                    _header._comboBoxRelativeSource.Visibility = Visibility.Hidden;
                }
                
            });
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            _header = (EditorHeader)GetTemplateChild("_header");
            _content = (Panel)GetTemplateChild("_content");
        }


        public T ViewModel {
            get => (T)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Gives ReactiveUI non-generic access. Assigning an object that is not a T throws
        /// InvalidCastException, while null passes through.
        /// </summary>
        object? IViewFor.ViewModel {
            get => ViewModel;
            set => ViewModel = (T) value!;
        }

        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(
                nameof(ViewModel), 
                typeof(T), 
                typeof(EditorViewBase<T>),  
                new PropertyMetadata(null)
            );
        
    }
}
