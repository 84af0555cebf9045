/*
 * Saved width and height of texture nodes, held as the dimension editors' models. They stay null
 * unless SaveModel assigns them.
 */
using Intromat.Model.Compiler;
using Intromat.Nodes.Code;
using Intromat.PersistentModel;
using System.Xml.Serialization;

namespace Intromat.Nodes.Textures
{
    public abstract class DxTextureModelBase : NodeModelBase
    {
        public IntLiteralModel? Width { get; set; } = null;
        public IntLiteralModel? Height { get; set; } = null;
    }
}
