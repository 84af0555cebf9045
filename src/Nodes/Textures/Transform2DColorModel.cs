/*
 * Holds the saved settings of the 2D colour transform texture node: a clamp flag, X and Y scale
 * and offset, and a rotation, each a nullable literal model that stays null until set.
 * CreateViewModel builds the matching Transform2DColorNode.
 */
using Intromat.Model.Compiler;
using Intromat.Nodes.Code;
using Intromat.PersistentModel;
using Intromat.ViewModels;
using System.Xml.Serialization;

namespace Intromat.Nodes.Textures
{
    [XmlRoot("Transform2DColor", Namespace="http://torraro.org/intromat")]
    public sealed class Transform2DColorModel : DxTextureModelBase
    {
        /// <summary>
        /// Clamp is stored as a boolean literal, while every other setting here is a float literal.
        /// </summary>
        public BooleanLiteralModel? Clamp { get; set; } = null;
        public FloatLiteralModel? ScaleX { get; set; } = null;
        public FloatLiteralModel? ScaleY { get; set; } = null;
        public FloatLiteralModel? OffsetX { get; set; } = null;
        public FloatLiteralModel? OffsetY { get; set; } = null;
        public FloatLiteralModel? Rotate { get; set; } = null;

        /// <summary>
        /// Returns a new, unloaded node. The values in this model reach it only when a separate
        /// load step passes the model to it.
        /// </summary>
        public override CodeGenNodeViewModel CreateViewModel()
        {
            return new Transform2DColorNode();
        }
    }
}
