using Intromat.Nodes.Code;
using Intromat.ViewModels;

namespace Intromat.Interfaces
{
    /// <summary>
    /// An editor whose value can come from a custom value, the parent or the input.
    /// </summary>
    public interface IExpressionEditor
    {
        ERelativeSource RelativeSource { get; set; }
        bool HasParentSource { get; }
        bool HasInputSource { get; }
        CodeGenPortViewModel? CodeGenPort { get; }
    }
}
