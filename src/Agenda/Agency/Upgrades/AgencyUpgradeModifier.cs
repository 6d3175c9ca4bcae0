using UnityEngine;


namespace Agenda.Agency.Upgrades
{
    /// <summary>
    /// 
    /// </summary>
    public abstract class AgencyUpgradeModifier : MonoBehaviour
    {
    }
}
