/*
 * Float literal node, built like the boolean one: the model persists a float, the editor's changes
 * become FloatLiteralValue expressions on the single output, and a string preview shows the
 * current value. LoadModel pushes the stored value into the editor and SaveModel reads it back,
 * each after the base class handles shared state.
 */
using Intromat.Model.Compiler;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using Intromat.ViewModels.Editors;
using Intromat.ViewModels.Previews;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.ViewModels;
using ReactiveUI;
using System;
using System.Globalization;
using System.Reactive.Linq;
using System.Xml.Serialization;

namespace Intromat.Nodes.Code
{
    [XmlRoot("FloatLiteral", Namespace = NodeModelBase.XmlNamespace)]
    public sealed class FloatLiteralModel : LiteralModelBase<float>
    {
        public override CodeGenNodeViewModel CreateViewModel() => new FloatLiteralNode();
    }

    public class FloatLiteralNode : CodeGenNodeViewModel
    {
        static FloatLiteralNode()
        {
            Splat.Locator.CurrentMutable.Register(() => new Views.CodeGenNodeView(), typeof(IViewFor<FloatLiteralNode>));
        }

        public FloatLiteralNode() : base(NodeType.Literal)
        {
            Name = "Float";

            // Each value the editor emits is wrapped in a new FloatLiteralValue, so downstream
            // inputs receive an expression object rather than a raw float.
            Output = new CodeGenOutputViewModel<ITypedExpression<float>>(EPortType.Float)
            {
                Name = "Value",
                Editor = ValueEditor,

                Value = ValueEditor.ValueChanged.Select(v => new FloatLiteralValue
                {
                    Value = v
                })
            };

            Outputs.Add(Output);

            var stringPreview = new StringPreviewViewModel();
            Preview = stringPreview;

            // The preview falls back to "0.0" when the current value has no preview text.
            this
                .WhenAnyValue(vm => vm.Output.CurrentValue)
                .Where(v => v is not null)
                .Subscribe(_ => stringPreview.Value = Output.CurrentValue.PreviewValue ?? "0.0");
        }

        public FloatValueEditorViewModel ValueEditor { get; }
            = new FloatValueEditorViewModel(0, 1);

        public ValueNodeOutputViewModel<ITypedExpression<float>> Output { get; }

        public override NodeModelBase CreateModel() => new FloatLiteralModel();

        public override void LoadModel(NodeModelBase model)
        {
            base.LoadModel(model);

            var flm = (FloatLiteralModel)model;
            ValueEditor.Value = flm.Value;
        }
        public override void SaveModel(NodeModelBase model)
        {
            base.SaveModel(model);

            // The cast throws if the model is not a FloatLiteralModel.
            var flm = (FloatLiteralModel)model;
            flm.Value = ValueEditor.Value;
        }
    }

    public class FloatLiteralValue : LiteralValueBase<float>
    {
        /// <summary>
        /// Invariant culture keeps the preview the same across locales: 0.5 renders as "0.5" even
        /// where the decimal separator is a comma.
        /// </summary>
        public override string PreviewValue => Value.ToString(CultureInfo.InvariantCulture);
    }
}
