/*
 * Holds the saved settings of the 2D grayscale shape texture node for XML serialization: the
 * chosen pattern plus one literal model per numeric or boolean input, each null until the node
 * saves into it. CreateViewModel builds the matching editable node, which reads these values back
 * through its LoadModel.
 */
using Intromat.Model.Compiler;
using Intromat.Nodes.Code;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using System.Xml.Serialization;

namespace Intromat.Nodes.Textures
{
    [XmlRoot("Shape2DGrayscale", Namespace="http://torraro.org/intromat")]
    public class Shape2DGrayscaleModel : DxTextureModelBase
    {
        /// <summary>
        /// Square is the only pattern, and its value 0 is the case the compute shader's switch
        /// turns into the square mask.
        /// </summary>
        public enum EPattern
        {
            Square
        }

        public EPattern Pattern { get; set; }

        public IntLiteralModel? Tiling { get; set; } = null;
        public FloatLiteralModel? Scale { get; set; } = null;
        public FloatLiteralModel? SizeX { get; set; } = null;
        public FloatLiteralModel? SizeY { get; set; } = null;
        public FloatLiteralModel? Angle { get; set; } = null;
        public BooleanLiteralModel? Rotate45 { get; set; } = null;


        public override CodeGenNodeViewModel CreateViewModel()
        {
            return new Shape2DGrayscaleNode();
        }
    }
}
