using System;
using UnityEngine;

namespace Agenda.Map
{
    /// <summary>
    /// The colours a region is drawn with in one state (branch, visible, selected, ...).
    /// </summary>
    [Serializable]
    public class RegionColor
    {
        public Color FillColor = Color.white;
        public Color BorderColor = Color.white;
        public Color BreakdownColor = Color.red;

        public void CopyFrom(RegionColor other)
        {
            FillColor = other.FillColor;
            BorderColor = other.BorderColor;
            BreakdownColor = other.BreakdownColor;
        }
    }
}
