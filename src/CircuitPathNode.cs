using System;
using UnityEngine;

/// <summary>
/// A point of a generated circuit path.
/// </summary>
[Serializable]
public class CircuitPathNode
{
    public Vector2 Position;
}
