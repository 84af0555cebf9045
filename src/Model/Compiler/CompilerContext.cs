using System.Collections.Generic;
using System.Linq;

namespace Intromat.Model.Compiler
{
    /// <summary>
    /// State of one compile: hands out variable names and tracks the open scopes. A root scope is
    /// open from the start.
    /// </summary>
    public class CompilerContext
    {
        private readonly Stack<ScopeDefinition> _scopes = new();
        private int _variableCount;

        public CompilerContext()
        {
            EnterNewScope("root");
        }

        /// <summary>
        /// Names are counted up and never handed out twice in one compile, not even after their
        /// scope was left.
        /// </summary>
        public string FindFreeVariableName()
        {
            return "v" + _variableCount++;
        }

        public void EnterNewScope(string identifier)
        {
            _scopes.Push(new ScopeDefinition(identifier));
        }

        /// <summary>
        /// The variables of the innermost scope go out of scope with it.
        /// </summary>
        public void LeaveScope()
        {
            _scopes.Pop();
        }

        public void AddVariableToCurrentScope(IVariableDefinition definition)
        {
            _scopes.Peek().Variables.Add(definition);
        }

        /// <summary>
        /// True while a scope holding the definition is open. A definition not compiled in this
        /// context is out of scope.
        /// </summary>
        public bool IsInScope(IVariableDefinition definition)
        {
            return _scopes.Any(scope => scope.Variables.Contains(definition));
        }
    }
}
