/*
 * Integer value editor tied to an enum type and exposed as an IExpressionEditor whose source is
 * fixed to Custom, with no parent or input source. Its static constructor registers EnumEditorView
 * as its view.
 */
using System;
using ReactiveUI;
using NodeNetwork.Toolkit.ValueNode;
using Intromat.Interfaces;
using Intromat.Nodes.Code;
using Intromat.Views.Editors;
using Splat;

namespace Intromat.ViewModels.Editors
{
    public class EnumEditorViewModel : ValueEditorViewModel<int>, IExpressionEditor
    {
        static EnumEditorViewModel()
        {
            Locator.CurrentMutable.Register(() => new EnumEditorView(), typeof(IViewFor<EnumEditorViewModel>));
        }

        public EnumEditorViewModel(Type enumType)
        {
            EnumType = enumType;
        }

        public Type EnumType { get; }

        public ERelativeSource RelativeSource
        {
            get => ERelativeSource.Custom;
            // The source cannot change, so any assignment throws NotSupportedException.
            set => throw new NotSupportedException();
        }

        public bool HasParentSource => false;

        public bool HasInputSource => false;

        /// <summary>
        /// This is a direct cast, so a port of any other type throws InvalidCastException.
        /// </summary>
        public CodeGenPortViewModel? CodeGenPort => (CodeGenPortViewModel)Parent.Port;
    }
}
