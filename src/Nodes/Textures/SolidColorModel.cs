/*
 * Holds the saved settings of the solid colour texture node: red, green and blue literal models,
 * each null until saved. CreateViewModel builds the matching SolidColorNode.
 */
using Intromat.Model.Compiler;
using Intromat.Nodes.Code;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using System.Xml.Serialization;

namespace Intromat.Nodes.Textures
{
    [XmlRoot("SolidColor", Namespace="http://torraro.org/intromat")]
    public sealed class SolidColorModel : DxTextureModelBase
    {
        public IntLiteralModel? Red { get; set; } = null;
        public IntLiteralModel? Green { get; set; } = null;
        public IntLiteralModel? Blue { get; set; } = null;

        public override CodeGenNodeViewModel CreateViewModel()
        {
            return new SolidColorNode();
        }
    }
}
