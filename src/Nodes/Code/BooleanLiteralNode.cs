/*
 * Boolean literal node: a persisted model holding a bool, a view model whose editor drives a typed
 * output expression and a text preview, and an empty value type. Loading copies the model's value
 * into the editor, which then feeds the output, and saving copies the editor's value back into a
 * fresh model from CreateModel.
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
using System.Reactive.Linq;
using System.Xml.Serialization;

namespace Intromat.Nodes.Code
{
    [XmlRoot("BooleanLiteral", Namespace = NodeModelBase.XmlNamespace)]
    public sealed class BooleanLiteralModel : LiteralModelBase<bool>
    {
        public override CodeGenNodeViewModel CreateViewModel() => new BooleanLiteralNode();
    }

    public class BooleanLiteralNode : CodeGenNodeViewModel
    {
        /// <summary>
        /// Runs once before the first instance is built, so the generic node view is registered for
        /// this type before any node can be shown.
        /// </summary>
        static BooleanLiteralNode()
        {
            Splat.Locator.CurrentMutable.Register(() => new Views.CodeGenNodeView(), typeof(IViewFor<BooleanLiteralNode>));
        }

        public BooleanLiteralNode() : base(NodeType.Literal)
        {
            Name = "Boolean";

			// Every editor change produces a new BooleanLiteralValue on the output, so connected
			// nodes see each toggle.
			Output = new CodeGenOutputViewModel<ITypedExpression<bool>>(EPortType.Boolean)
            {
                Name = "Value",
                Editor = ValueEditor,

                Value = ValueEditor.ValueChanged.Select(v => new BooleanLiteralValue
                {
                    Value = v
                })
            };

            Outputs.Add(Output);

            var stringPreview = new StringPreviewViewModel();
            Preview = stringPreview;

            // Null current values are skipped, and when the value's PreviewValue is null the
            // preview shows "False".
            this
                .WhenAnyValue(vm => vm.Output.CurrentValue)
                .Where(v => v is not null)
                .Subscribe(_ => stringPreview.Value = Output.CurrentValue.PreviewValue ?? "False");
        }

        public BooleanValueEditorViewModel ValueEditor { get; }
            = new BooleanValueEditorViewModel();

        public ValueNodeOutputViewModel<ITypedExpression<bool>> Output { get; }

        public override NodeModelBase CreateModel() => new BooleanLiteralModel();

        public override void LoadModel(NodeModelBase model)
        {
            base.LoadModel(model);

            // Throws InvalidCastException if handed another model type.
            var blm = (BooleanLiteralModel)model;
            ValueEditor.Value = blm.Value;
        }
        public override void SaveModel(NodeModelBase model)
        {
            base.SaveModel(model);

            var blm = (BooleanLiteralModel)model;
            blm.Value = ValueEditor.Value;
        }
    }

    public class BooleanLiteralValue : LiteralValueBase<bool>
    {
    }
}
