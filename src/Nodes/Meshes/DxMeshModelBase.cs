/*
 * Abstract persisted base for mesh nodes, adding no data of its own.
 */
using Intromat.PersistentModel;
using System.Xml.Serialization;

namespace Intromat.Nodes.Meshes
{
    public abstract class DxMeshModelBase : NodeModelBase
    {
        protected DxMeshModelBase() { }
    }
}
