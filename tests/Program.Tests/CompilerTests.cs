/*
 * Tests the Lua text that ForLoopValue and StringLiteralValue write into a StringBuilder, each
 * compiled with a fresh CompilerContext. The loop tests check the emitted text and whether the
 * context still counts each loop index as in scope. They also check the exceptions thrown for an
 * unset bound or for an index read outside its own loop.
 */
using System.Text;
using Intromat.Model.Compiler;
using Intromat.Model.Compiler.Error;
using Intromat.Nodes.Code;
using Xunit;

namespace Program.Tests
{
    // ForLoopNode itself needs the DxHost from the locator (CodeGenNodeViewModel), so the loop is
    // tested through the statement it emits, ForLoopValue.
    public class CompilerTests
    {
        private static IntLiteralValue Int(int value) => new() { Value = value };

        [Fact]
        public void NestedLoopsGetDistinctNamesAndCloseTheirScopes()
        {
            var outer = new ForLoopValue { FirstIndex = Int(1), LastIndex = Int(3) };
            // The inner loop starts at the outer loop's index, so it compiles only while the outer
            // loop's scope is open.
            var inner = new ForLoopValue
            {
                FirstIndex = new VariableReference<int> { LocalVariable = outer.CurrentIndex },
                LastIndex = Int(3)
            };
            outer.LoopBody = inner;
            var context = new CompilerContext();
            var sb = new StringBuilder();

            outer.Compile(context, sb);

            var o = outer.CurrentIndex.VariableName;
            var i = inner.CurrentIndex.VariableName;
            Assert.NotEqual(o, i);
            // The inner loop has no body, so the output is four lines ending in "\n": two
            // for-headers, the second starting at the outer index's name, then two ends.
            Assert.Equal($"for {o} = 1, 3 do\nfor {i} = {o}, 3 do\nend\nend\n", sb.ToString());
            // After Compile returns, both scopes are closed again, so neither index can be
            // referenced.
            Assert.False(context.IsInScope(outer.CurrentIndex));
            Assert.False(context.IsInScope(inner.CurrentIndex));
        }

        [Fact]
        public void LoopIndexUsedAfterItsLoopIsOutOfScope()
        {
            var first = new ForLoopValue { FirstIndex = Int(1), LastIndex = Int(3) };
            // FlowOut makes the second loop follow the first rather than nest in it, so the first
            // loop's index is already out of scope when the second loop reads it.
            first.FlowOut = new ForLoopValue
            {
                FirstIndex = new VariableReference<int> { LocalVariable = first.CurrentIndex },
                LastIndex = Int(3)
            };

            var e = Assert.Throws<VariableOutOfScopeException>(() => first.Compile(new CompilerContext(), new StringBuilder()));

            // The exception carries the name of the variable that was out of scope.
            Assert.Equal(first.CurrentIndex.VariableName, e.VariableName);
        }

        [Fact]
        public void LoopWithAMissingBoundGivesACompilerError()
        {
            // LastIndex is left unset, which Compile reports as a CompilerException whose message
            // mentions the last index.
            var loop = new ForLoopValue { FirstIndex = Int(1) };

            var e = Assert.Throws<CompilerException>(() => loop.Compile(new CompilerContext(), new StringBuilder()));

            Assert.Contains("last index", e.Message);
        }

        [Fact]
        public void IndexOfALoopThatNeverCompiledIsOutOfScope()
        {
            // This loop is never compiled, so its index never enters the context's scope.
            var other = new ForLoopValue { FirstIndex = Int(1), LastIndex = Int(3) };
            var loop = new ForLoopValue
            {
                FirstIndex = Int(1),
                LastIndex = new VariableReference<int> { LocalVariable = other.CurrentIndex }
            };

            Assert.Throws<VariableOutOfScopeException>(() => loop.Compile(new CompilerContext(), new StringBuilder()));
        }

        [Fact]
        public void StringLiteralIsEscapedForLua()
        {
            var sb = new StringBuilder();

            // The input holds quotes, a backslash followed by n, and a CR LF pair.
            new StringLiteralValue { Value = "say \"hi\"\\n\r\nend" }.Compile(new CompilerContext(), sb);

            // Quotes become \", the lone backslash is doubled, CR becomes \r, LF becomes \n, and
            // the whole text is wrapped in double quotes.
            Assert.Equal(@"""say \""hi\""\\n\r\nend""", sb.ToString());
        }
    }
}
