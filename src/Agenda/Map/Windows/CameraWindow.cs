using System;
using Advance.Unity.Utilities;
using UnityEngine;

namespace Agenda.Map.Windows
{
    /// <summary>
    /// One camera window: the world rectangle the view is kept in, where the camera starts and the
    /// zoom (camera z) it may use. A class, since WorldCamera writes the last position back into
    /// the list entry when it switches windows.
    /// </summary>
    [Serializable]
    public class CameraWindow
    {
        public CameraWindowType Type;
        public Rect WorldBounds;
        public Vector2 WorldStartingPosition;
        public float StartingZoom;
        public RangeFloat ZoomRange = new RangeFloat();
        /// <summary>
        /// Pan speed scale from ZoomRange.Min to ZoomRange.Max.
        /// </summary>
        public RangeFloat PanScaleByZoomRange = new RangeFloat();
    }
}
