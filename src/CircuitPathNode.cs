using System;

/// <summary>
/// A point of a generated circuit path.
/// </summary>
[Serializable]
public class CircuitPathNode
{
}
