// Stand-in for the NodeNetworkToolkit package (not served): own code written from the project's callers.
using System;
using NodeNetwork.ViewModels;

namespace NodeNetwork.Toolkit
{
    /// <summary>
    /// One entry of the node library: the factory and a sample node that gives the entry its name.
    /// </summary>
    public class NodeTemplate
    {
        internal NodeTemplate(Func<NodeViewModel> factory)
        {
            Factory = factory;
            Instance = factory();
        }

        internal Func<NodeViewModel> Factory { get; }

        internal NodeViewModel Instance { get; }
    }
}
