using System.ComponentModel;
using DynamicData;

namespace Intromat.Interfaces
{
    /// <summary>
    /// An object whose property-grid rows follow a changing list of descriptors; null means none.
    /// </summary>
    public interface IRefreshProperties
    {
        IObservableList<PropertyDescriptor>? PropertyDescriptors { get; }
    }
}
