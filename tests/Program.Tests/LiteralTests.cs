/*
 * Tests how IntLiteralValue picks a value by ERelativeSource and turns it into a texture
 * dimension. It also tests how the expression editor view models widen their range and carry their
 * settings through CreateModel and LoadModel. Literal gives each of the three candidate values a
 * distinct number, so each assert shows which candidate was used.
 */
using System.Reactive.Linq;
using Intromat.Nodes.Code;
using Intromat.ViewModels.Editors;
using Xunit;

namespace Program.Tests
{
    public class LiteralTests
    {
        // xunit drops theories whose data are enums of the program's assembly, so these are facts.
        private static IntLiteralValue Literal(ERelativeSource source, int value, int parentValue, int inputValue) =>
            new() { Value = value, ParentValue = parentValue, InputValue = inputValue, RelativeSource = source };

        [Fact]
        public void EvaluatePicksByRelativeSource()
        {
            // Custom uses Value, Parent uses ParentValue and Input uses InputValue.
            Assert.Equal(1, Literal(ERelativeSource.Custom, 1, 2, 3).Evaluate());
            Assert.Equal(2, Literal(ERelativeSource.Parent, 1, 2, 3).Evaluate());
            Assert.Equal(3, Literal(ERelativeSource.Input, 1, 2, 3).Evaluate());
        }

        [Fact]
        public void ParentDimensionIsTwoToTheParentPlusValue()
        {
            // The Parent source gives 2 to the power ParentValue plus Value: 2^(10+0) is 1024 and
            // 2^(10−1) is 512.
            Assert.Equal(1024, Literal(ERelativeSource.Parent, 0, 10, 300).EvaluateDimension());
            Assert.Equal(512, Literal(ERelativeSource.Parent, -1, 10, 300).EvaluateDimension());
            // No parent network gives ParentValue -1: still one pixel.
            Assert.Equal(1, Literal(ERelativeSource.Parent, 0, -1, 300).EvaluateDimension());
            // The slider's top, 2^26, is kept to the largest texture side.
            Assert.Equal(4096, Literal(ERelativeSource.Parent, 16, 10, 300).EvaluateDimension());
        }

        [Fact]
        public void InputDimensionScalesTheInputWidth()
        {
            // The Input source scales InputValue by 2 to the power Value: 300·2^1 is 600 and
            // 300·2^−2 is 75.
            Assert.Equal(600, Literal(ERelativeSource.Input, 1, 10, 300).EvaluateDimension());
            Assert.Equal(75, Literal(ERelativeSource.Input, -2, 10, 300).EvaluateDimension());
            // Nothing connected gives InputValue 0: still one pixel.
            Assert.Equal(1, Literal(ERelativeSource.Input, 0, 10, 0).EvaluateDimension());
        }

        [Fact]
        public void CustomDimensionIsTwoToTheValue()
        {
            Assert.Equal(16, Literal(ERelativeSource.Custom, 4, 10, 300).EvaluateDimension());
            // 2^−3 is an eighth, which is raised to at least one pixel.
            Assert.Equal(1, Literal(ERelativeSource.Custom, -3, 10, 300).EvaluateDimension());
        }

        [Fact]
        public void FloatExpressionEditorWidensItsRange()
        {
            var editor = new FloatExpressionEditorViewModel { MinValue = 0, MaxValue = 1 };

            editor.CustomValue = 3;
            // The value 3 passes the maximum of 1, so the maximum is widened.
            Assert.Equal(6, editor.MaxValue);

            editor.CustomValue = -3;
            Assert.Equal(-12, editor.MinValue);

            // The range follows the evaluated value, here the parent's, not CustomValue.
            editor.ParentValueProvider = Observable.Return(20f);
            editor.RelativeSource = ERelativeSource.Parent;
            // Each expected bound equals twice the value minus the opposite bound, which puts the
            // value in the middle of the new range: 2·3−0 is 6, 2·(−3)−6 is −12, and 2·20−(−12) is
            // 52.
            Assert.Equal(52, editor.MaxValue);
        }

        [Fact]
        public void ExpressionEditorModelRoundTrips()
        {
            var editor = new IntegerExpressionEditorViewModel { CustomValue = 7, RelativeSource = ERelativeSource.Input };
            var loaded = new IntegerExpressionEditorViewModel();

            loaded.LoadModel(editor.CreateModel());

            Assert.Equal(7, loaded.CustomValue);
            Assert.Equal(ERelativeSource.Input, loaded.RelativeSource);
            // LoadModel also sets the relative source on the editor's Value, not only on the
            // editor's own properties.
            Assert.Equal(ERelativeSource.Input, ((IntLiteralValue)loaded.Value).RelativeSource);
        }
    }
}
