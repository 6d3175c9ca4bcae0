using System;
using System.Collections.Generic;

/// <summary>
/// The nodes of a circuit path, in drawing order.
/// </summary>
[Serializable]
public class CircuitPath
{
    public List<CircuitPathNode> Nodes = new List<CircuitPathNode>();
}
