/*
 * A named scope with the variable definitions added to it; the list starts empty and is changed in
 * place.
 */
using System.Collections.Generic;

namespace Intromat.Model.Compiler
{
    public class ScopeDefinition
    {
        public ScopeDefinition(string identifier)
        {
            Identifier = identifier;
        }

        public string Identifier { get; }
        public List<IVariableDefinition> Variables { get; } = new();
    }
}
