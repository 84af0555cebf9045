/*
 * A graph node that outputs the text typed into its editor as a string literal expression. Each
 * editor change becomes a new StringLiteralValue on the Value output. The preview follows the
 * output's current value and shows empty text for a null string. Loading and saving copy the
 * editor's value to and from a StringLiteralModel.
 */
using System;
using System.Reactive.Linq;
using DynamicData;
using Intromat.Model.Compiler;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using Intromat.ViewModels.Editors;
using Intromat.ViewModels.Previews;
using Intromat.Views;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.Utilities;
using ReactiveUI;
using Splat;

namespace Intromat.Nodes.Code
{
    /// <inheritdoc />
    /// <summary>
    ///     Creates an string from a literal.
    /// </summary>
    public class StringLiteralNode : CodeGenNodeViewModel
    {
        static StringLiteralNode()
        {
            // Registers the shared node view for this type when the class is first used.
            Locator.CurrentMutable.Register(() => new CodeGenNodeView(), typeof(IViewFor<StringLiteralNode>));
        }

        public StringValueEditorViewModel ValueEditor { get; } = new();
        public ValueNodeOutputViewModel<ITypedExpression<string>> Output { get; }

        public StringLiteralNode() : base(NodeType.Literal)
        {
            Name = "String";

            // The output's only source is the editor, and each editor change is wrapped in a new
            // literal.
            Output = new CodeGenOutputViewModel<ITypedExpression<string>>(EPortType.String)
            {
                Name = "Value",
                Editor = ValueEditor,
                Value = ValueEditor.ValueChanged.Select(v => new StringLiteralValue
                {
                    Value = v
                })
            };
            Outputs.Add(Output);

            var stringPreviewViewModel = new StringPreviewViewModel();
            Preview = stringPreviewViewModel;

            // Nulls are skipped so the cast below has a value. The cast holds because this output
            // emits only StringLiteralValue objects.
            this.WhenAnyValue(vm => vm.Output.CurrentValue)
                .Where(v => v != null)
                .Subscribe(_ => stringPreviewViewModel.Value = ((StringLiteralValue) Output.CurrentValue!).Value ??
                                                               string.Empty);
        }

        public override NodeModelBase? CreateModel()
        {
            return new StringLiteralModel();
        }

        public override void LoadModel(NodeModelBase model)
        {
            base.LoadModel(model);
            var literal = (StringLiteralModel) model;

            ValueEditor.Value = literal.Value;
        }

        public override void SaveModel(NodeModelBase model)
        {
            base.SaveModel(model);
            var literal = (StringLiteralModel) model;

            literal.Value = ValueEditor.Value;
        }
    }
}
