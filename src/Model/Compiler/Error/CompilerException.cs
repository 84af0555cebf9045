/*
 * Exception type for compile errors, carrying a message and optionally the exception that caused
 * it.
 */
using System;

namespace Intromat.Model.Compiler.Error
{
    public class CompilerException : Exception
    {
        public CompilerException(string msg) : base(msg)
        {
        }

        public CompilerException(string msg, Exception inner) : base(msg, inner)
        {
        }
    }
}
