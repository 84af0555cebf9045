/*
 * Exposes one endpoint of a code-gen node as a property that a property grid can show and edit.
 * Create builds the category, order and editor attributes. Get, set and reset then reach the
 * endpoint's value editor through dynamic dispatch, and every write raises a change notification
 * on the node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using NodeNetwork.ViewModels;
using NodeNetwork.Toolkit.ValueNode;
using ReactiveUI;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Intromat.ViewModels
{
    /// <summary>
    /// Resembles a property of the node. It connects the node endpoint editor with the PropertyGrid syntax.
    /// </summary>
    public class EndpointPropertyDescriptor : PropertyDescriptor
    {
        public EndpointPropertyDescriptor(CodeGenNodeViewModel node, Endpoint endpoint, Attribute[] attrs) 
            : base(endpoint.Name, attrs)
        {
            Node = node;
            Endpoint = endpoint;
            ComponentType = typeof(CodeGenNodeViewModel);
            // The grid sees the editor's runtime type here, not the type of the value it holds.
            PropertyType = endpoint.Editor.GetType();
            IsReadOnly = false;
        }

        public static EndpointPropertyDescriptor Create(CodeGenNodeViewModel node, Endpoint endpoint, int index)
        {
            var attrs = new List<Attribute>();

            if (endpoint.Group != null)
            {
                attrs.Add(new CategoryAttribute(endpoint.Group.Name));
            }
            else
            {
                // No group; just add it under the node category.
                attrs.Add(new CategoryAttribute(node.Name));
            }

            // The caller's index fixes where this endpoint appears among the grid's properties.
            attrs.Add(new PropertyOrderAttribute(index));

            attrs.Add(new EditorAttribute(typeof(EndpointEditor), typeof(EndpointEditor)));

            return new EndpointPropertyDescriptor(node, endpoint, attrs.ToArray());
        }


        public override bool CanResetValue(object component)
        {
            return true;
        }

        public override object GetValue(object component)
        {
            // The dynamic cast binds at runtime to the generic helper, inferring T from the
            // editor's actual ValueEditorViewModel<T>. An editor of any other type fails at that
            // binding.
            return GetEditorValue((dynamic) Endpoint.Editor);
        }

        public override void ResetValue(object component)
        {
            ResetEditorValue((dynamic) Endpoint.Editor);
        }

        public override void SetValue(object component, object value)
        {
            // Both arguments are dynamic, so T must fit the editor and the value at once. For
            // example, a ValueEditorViewModel<int> with an int binds T to int.
            SetEditorValue((dynamic) Endpoint.Editor, (dynamic) value);
        }

        private void SetEditorValue<T>(ValueEditorViewModel<T> editor, T value)
        {
            editor.Value = value;
            // Name is the endpoint name passed to the base constructor, so node listeners see the
            // change under that property name.
            Node.RaisePropertyChanged(Name);
        }

        private void ResetEditorValue<T>(ValueEditorViewModel<T> editor)
        {
            // Resetting stores default(T), such as 0 for int or null for reference types, and
            // notifies like any other set.
            SetEditorValue(editor, default(T));
        }

        private static T GetEditorValue<T>(ValueEditorViewModel<T> editor)
        {
            return editor.Value;
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public override Type ComponentType { get; }

        public override bool IsReadOnly { get; }

        public override Type PropertyType { get; }

        public CodeGenNodeViewModel Node { get; }

        public Endpoint Endpoint { get; }
    }
}
