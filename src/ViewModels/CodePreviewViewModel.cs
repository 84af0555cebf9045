/*
 * Compiles each statement that an observable delivers into Lua text and exposes the result or the
 * compiler error as change-notifying properties. Header code and body code go into one buffer,
 * header first. A success clears the error and a CompilerException clears the code, so at most one
 * of the two is non-empty.
 */
using System;
using System.Text;
using Intromat.Model.Compiler;
using Intromat.Model.Compiler.Error;
using Intromat.ViewModels.Previews;
using Intromat.Views;
using ReactiveUI;
using Splat;

namespace Intromat.ViewModels
{
    /// <summary>
    /// Shows the Lua code compiled from the statement the stream delivers, or the compiler's error.
    /// </summary>
    public class CodePreviewViewModel : NodePreviewViewModelBase
    {
        static CodePreviewViewModel()
        {
            // Runs once, before the type is first used, so Splat can resolve the view.
            Locator.CurrentMutable.Register(() => new CodePreviewView(), typeof(IViewFor<CodePreviewViewModel>));
        }

        private string _compiledCode = string.Empty;
        private string _compilerError = string.Empty;

        /// <summary>
        /// Each statement is compiled with a fresh CompilerContext, so names start over every time.
        /// </summary>
        public CodePreviewViewModel(IObservable<IStatement?> statement)
        {
            // Every value the stream pushes, null included, triggers a full recompile.
            statement.Subscribe(Compile);
        }

        public string CompiledCode
        {
            get => _compiledCode;
            private set => this.RaiseAndSetIfChanged(ref _compiledCode, value);
        }

        public string CompilerError
        {
            get => _compilerError;
            private set => this.RaiseAndSetIfChanged(ref _compilerError, value);
        }

        private void Compile(IStatement? statement)
        {
            var context = new CompilerContext();
            var sb = new StringBuilder();
            try
            {
                // A null statement writes nothing, so CompiledCode becomes empty and the error
                // clears.
                statement?.CompileHeader(context, sb);
                statement?.Compile(context, sb);
                CompiledCode = sb.ToString();
                CompilerError = string.Empty;
            }
            catch (CompilerException e)
            {
                // Only CompilerException is caught here; other exceptions pass out of the
                // subscriber.
                CompiledCode = string.Empty;
                CompilerError = e.Message;
            }
        }
    }
}
