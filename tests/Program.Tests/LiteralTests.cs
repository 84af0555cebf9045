using System.Reactive.Linq;
using Intromat.Nodes.Code;
using Intromat.ViewModels.Editors;
using Xunit;

namespace Program.Tests
{
    public class LiteralTests
    {
        [Theory]
        [InlineData(ERelativeSource.Custom, 1)]
        [InlineData(ERelativeSource.Parent, 2)]
        [InlineData(ERelativeSource.Input, 3)]
        public void EvaluatePicksByRelativeSource(ERelativeSource source, int expected)
        {
            var literal = new IntLiteralValue { Value = 1, ParentValue = 2, InputValue = 3, RelativeSource = source };

            Assert.Equal(expected, literal.Evaluate());
        }

        [Theory]
        [InlineData(ERelativeSource.Parent, 0, 10, 0, 1024)]
        [InlineData(ERelativeSource.Parent, -1, 10, 0, 512)]
        [InlineData(ERelativeSource.Parent, 0, -1, 0, 1)]
        [InlineData(ERelativeSource.Input, 1, 10, 300, 600)]
        [InlineData(ERelativeSource.Input, -2, 10, 300, 75)]
        [InlineData(ERelativeSource.Input, 0, 10, 0, 1)]
        [InlineData(ERelativeSource.Custom, 4, 10, 300, 16)]
        [InlineData(ERelativeSource.Custom, -3, 10, 300, 1)]
        public void EvaluateDimensionGivesPixels(ERelativeSource source, int value, int parentValue, int inputValue, int expected)
        {
            var literal = new IntLiteralValue { Value = value, ParentValue = parentValue, InputValue = inputValue, RelativeSource = source };

            Assert.Equal(expected, literal.EvaluateDimension());
        }

        [Fact]
        public void FloatExpressionEditorWidensItsRange()
        {
            var editor = new FloatExpressionEditorViewModel { MinValue = 0, MaxValue = 1 };

            editor.CustomValue = 3;
            Assert.Equal(6, editor.MaxValue);

            editor.CustomValue = -3;
            Assert.Equal(-12, editor.MinValue);

            // The range follows the evaluated value, here the parent's, not CustomValue.
            editor.ParentValueProvider = Observable.Return(20f);
            editor.RelativeSource = ERelativeSource.Parent;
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
            Assert.Equal(ERelativeSource.Input, ((IntLiteralValue)loaded.Value).RelativeSource);
        }
    }
}
