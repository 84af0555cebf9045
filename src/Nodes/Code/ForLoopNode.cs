using System.Reactive.Linq;
using System.Text;
using DynamicData;
using Intromat.Model;
using Intromat.Model.Compiler;
using Intromat.Model.Compiler.Error;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using Intromat.ViewModels.Editors;
using Intromat.Views;
using NodeNetwork.Toolkit.ValueNode;
using ReactiveUI;
using Splat;

namespace Intromat.Nodes.Code
{
    /// <summary>
    /// Numeric for loop: runs the loop body for every index from the first to the last, then
    /// continues with the flow.
    /// </summary>
    public class ForLoopNode : ExecutionNodeBase
    {
        static ForLoopNode()
        {
            Locator.CurrentMutable.Register(() => new CodeGenNodeView(), typeof(IViewFor<ForLoopNode>));
        }

        /// <summary>
        /// One definition for the node's lifetime, so "Current index" keeps referring to the loop
        /// variable of every statement the node emits.
        /// </summary>
        private readonly InlineVariableDefinition<int> _currentIndex = new();

        public IntegerExpressionEditorViewModel FirstIndexEditor { get; } = new();
        public IntegerExpressionEditorViewModel LastIndexEditor { get; } = new();

        public ForLoopNode() : base(NodeType.Code)
        {
            Name = "For Loop";

            FirstIndex = new CodeGenInputViewModel<ITypedExpression<int>>(EPortType.Integer)
            {
                Name = "First index",
                Editor = FirstIndexEditor
            };
            Inputs.Add(FirstIndex);

            LastIndex = new CodeGenInputViewModel<ITypedExpression<int>>(EPortType.Integer)
            {
                Name = "Last index",
                Editor = LastIndexEditor
            };
            Inputs.Add(LastIndex);

            LoopBody = new CodeGenInputViewModel<IStatement>(EPortType.Execution)
            {
                Name = "Loop body"
            };
            Inputs.Add(LoopBody);

            CurrentIndex = new CodeGenOutputViewModel<ITypedExpression<int>>(EPortType.Integer)
            {
                Name = "Current index",
                Value = Observable.Return(new VariableReference<int> { LocalVariable = _currentIndex })
            };
            Outputs.Add(CurrentIndex);

            // A fresh statement on every change of the flow, the body or a bound, so the code
            // downstream is rebuilt.
            FlowIn.Value = FlowOutChanged.CombineLatest(LoopBody.ValueChanged, FirstIndex.ValueChanged, LastIndex.ValueChanged,
                (_, body, first, last) => new ForLoopValue
                {
                    FlowOut = FlowOut.Value,
                    LoopBody = body,
                    CurrentIndex = _currentIndex,
                    FirstIndex = first,
                    LastIndex = last
                });
        }

        public ValueNodeInputViewModel<ITypedExpression<int>> FirstIndex { get; }
        public ValueNodeInputViewModel<ITypedExpression<int>> LastIndex { get; }
        public ValueNodeInputViewModel<IStatement> LoopBody { get; }
        public ValueNodeOutputViewModel<ITypedExpression<int>> CurrentIndex { get; }

        public override NodeModelBase CreateModel() => new ForLoopModel();

        public override void SaveModel(NodeModelBase model)
        {
            base.SaveModel(model);
            var m = (ForLoopModel)model;

            m.FirstIndex = FirstIndexEditor.CreateModel();
            m.LastIndex = LastIndexEditor.CreateModel();
        }

        public override void LoadModel(NodeModelBase model)
        {
            base.LoadModel(model);
            var m = (ForLoopModel)model;

            FirstIndexEditor.LoadModel(m.FirstIndex);
            LastIndexEditor.LoadModel(m.LastIndex);
        }
    }

    /// <summary>
    /// The loop statement: "for v = first, last do", the body and "end", in a scope of its own,
    /// then the statement that follows.
    /// </summary>
    public class ForLoopValue : ExecutionValueBase
    {
        /// <summary>
        /// Names the loop variable and puts it in the loop's scope; its Value is the first index.
        /// </summary>
        public InlineVariableDefinition<int> CurrentIndex { get; set; } = new();
        public ITypedExpression<int>? FirstIndex { get; set; }
        public ITypedExpression<int>? LastIndex { get; set; }
        public IStatement? LoopBody { get; set; }

        /// <summary>
        /// A bound left unwired (null) stops the compile with a CompilerException naming it.
        /// </summary>
        public override void Compile(CompilerContext context, StringBuilder sb)
        {
            if (FirstIndex is null || LastIndex is null)
                throw new CompilerException($"The for loop's {(FirstIndex is null ? "first" : "last")} index is missing.");
            context.EnterNewScope("for");
            CurrentIndex.Value = FirstIndex;
            sb.Append("for ");
            CurrentIndex.Compile(context, sb);
            sb.Append(", ");
            LastIndex.Compile(context, sb);
            sb.Append(" do\n");
            LoopBody?.Compile(context, sb);
            sb.Append("end\n");
            context.LeaveScope();

            base.Compile(context, sb);
        }

        public override void CompileHeader(CompilerContext context, StringBuilder sb)
        {
            LoopBody?.CompileHeader(context, sb);
            base.CompileHeader(context, sb);
        }
    }
}
