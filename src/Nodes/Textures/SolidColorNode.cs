/*
 * Fills the node's output texture with one opaque colour taken from three integer inputs. Each
 * input is paired with an editor that supplies its value and converts to and from SolidColorModel
 * in SaveModel and LoadModel. No shader is used: every frame, UpdateFrame clears the output's
 * unordered access view to the colour.
 */
using Intromat.Model.Compiler;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using Intromat.ViewModels.Editors;
using Intromat.Views;
using NodeNetwork.Toolkit.ValueNode;
using NodeNetwork.ViewModels;
using ReactiveUI;
using SharpDX.Direct3D11;
using SharpDX.Mathematics.Interop;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Intromat.Nodes.Textures
{
    [CategoryOrder("Solid Color", 1)]
    public class SolidColorNode : DxTextureNodeBase
    {
        /// <summary>
        /// Registers CodeGenNodeView with Splat as the view for this node type, once, when the
        /// class is first used.
        /// </summary>
        static SolidColorNode()
        {
            Splat.Locator.CurrentMutable.Register(() => new CodeGenNodeView(), typeof(IViewFor<SolidColorNode>));
        }

        /// <summary>
        /// The channel editors use limits of 0 and 255, which matches the division by 255 in
        /// UpdateFrame.
        /// </summary>
        public IntegerExpressionEditorViewModel RedEditor { get; } = new() { MinValue = 0, MaxValue = 255 };
        public IntegerExpressionEditorViewModel GreenEditor { get; } = new() { MinValue = 0, MaxValue = 255 };
        public IntegerExpressionEditorViewModel BlueEditor { get; } = new() { MinValue = 0, MaxValue = 255 };

        public SolidColorNode()
        {
            Name = "Solid Color";
            // All three channel inputs share a single endpoint group.
            var group = new EndpointGroup("SolidColor");
            Inputs.Add(Red = new CodeGenInputViewModel<ITypedExpression<int>>(EPortType.Integer) { Name = "Red", Group = group, Editor = RedEditor });
            Inputs.Add(Green = new CodeGenInputViewModel<ITypedExpression<int>>(EPortType.Integer) { Name = "Green", Group = group, Editor = GreenEditor });
            Inputs.Add(Blue = new CodeGenInputViewModel<ITypedExpression<int>>(EPortType.Integer) { Name = "Blue", Group = group, Editor = BlueEditor });
        }

        public override NodeModelBase CreateModel() => new SolidColorModel();
        public override void SaveModel(NodeModelBase model)
        {
            base.SaveModel(model);
            var m = (SolidColorModel)model;

            m.Red = RedEditor.CreateModel();
            m.Green = GreenEditor.CreateModel();
            m.Blue = BlueEditor.CreateModel();
        }
        public override void LoadModel(NodeModelBase model)
        {
            base.LoadModel(model);
            var m = (SolidColorModel)model;

            RedEditor.LoadModel(m.Red);
            GreenEditor.LoadModel(m.Green);
            BlueEditor.LoadModel(m.Blue);
        }

        protected override void UpdateFrame(SharpDX.Direct3D11.Device device, SharpDX.Direct3D11.DeviceContext context)
        {
            base.UpdateFrame(device, context);

            // Converts each 0..255 channel to a 0..1 float, so 128 gives about 0.502.
            var r = Red.Value.Evaluate() / 255f;
            var g = Green.Value.Evaluate() / 255f;
            var b = Blue.Value.Evaluate() / 255f;
            // The clear sets every texel of the output to this vector, whatever the texture's
            // size. Alpha is always 1, so the colour is opaque.
            context.ClearUnorderedAccessView(_output.UnorderedAccessView, new RawVector4(r, g, b, 1));
        }

        public ValueNodeInputViewModel<ITypedExpression<int>> Red { get; }
        public ValueNodeInputViewModel<ITypedExpression<int>> Green { get; }
        public ValueNodeInputViewModel<ITypedExpression<int>> Blue { get; }
    }
}
