using UnityEngine;

namespace Agenda.Regions
{
    /// <summary>
    /// Marks the border mesh object of a region (Region.Border).
    /// </summary>
    public class RegionBorder : MonoBehaviour
    {
    }
}
