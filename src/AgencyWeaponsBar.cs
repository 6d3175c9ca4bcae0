/*
 * Holds a static Instance set in Awake, and shows or hides, with their timed transitions, every
 * ShowableElement on this object and its active children.
 */
using Advance.Utilities.ShowableElement;
using UnityEngine;

/// <summary>
/// 
/// </summary>
public class AgencyWeaponsBar : MonoBehaviour
{
    /// <summary>
    /// 
    /// </summary>
    public static AgencyWeaponsBar Instance;

    /// <summary>
    /// 
    /// </summary>
	void Awake ()
    {
        Instance = this;
    }

    /// <summary>
    /// 
    /// </summary>
    public void Show()
    {
        // The search runs on each call, so elements added or activated later are included;
        // inactive children are skipped by the default GetComponentsInChildren overload.
        ShowableElement[] showables = gameObject.GetComponentsInChildren<ShowableElement>();
        for (int i = 0; i < showables.Length; i++)
        {
            showables[i].ShowTimed();
        }
    }

    /// <summary>
    /// 
    /// </summary>
    public void Hide()
    {
        ShowableElement[] showables = gameObject.GetComponentsInChildren<ShowableElement>();
        for (int i = 0; i < showables.Length; i++)
        {
            showables[i].HideTimed();
        }
    }
}
