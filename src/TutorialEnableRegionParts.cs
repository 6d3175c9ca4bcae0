/*
 * Hides a set of region view parts while this tutorial screen is enabled and shows them again when
 * it is disabled, unless the tutorial sets OverrideDontDisableComponents. On disable, parts that
 * the next sibling tutorial screen also hides are left out, so they stay hidden across the
 * handover to that screen.
 */
using Agenda.Views;
using Agenda.Views.RegionView;
using Advance.Utilities.ShowableElement;
using System.Collections.Generic;
using UnityEngine;

public class TutorialEnableRegionParts : MonoBehaviour
{
	public List<RegionViewPartType> RegionViewPartTypesToDisable = new List<RegionViewPartType>()
	{
		RegionViewPartType.GraphInfluence,
		RegionViewPartType.GraphPower,
		RegionViewPartType.OperationSetup,
		RegionViewPartType.OperationsList
	};

	void OnEnable()
	{
		if (Agenda.Views.Tutorial.Tutorial.Instance.OverrideDontDisableComponents) { return; }
		Interface.Instance.RegionViewScreenInstance.SetPartsActive(RegionViewPartTypesToDisable, false);
	}

	void OnDisable()
	{
		if (Agenda.Views.Tutorial.Tutorial.Instance.OverrideDontDisableComponents) { return; }
		List<RegionViewPartType> partTypes = RegionViewPartTypesToDisable;

		#region This part exist to show these components when the tutorial ends
		//If the currently active tutorial screen is not the last child of Canvas_Tutorial
		Transform parent = this.transform.parent;
		// The last child has no next sibling. For any other child, the sibling at the next index
		// is the next screen; a screen at index 2 checks index 3.
		if (parent.GetChild(parent.childCount - 1).gameObject != this.gameObject)
		{
			//Parts that the next screen disables as well stay disabled
			TutorialEnableRegionParts nextScreenEnableParts = parent.GetChild(this.transform.GetSiblingIndex() + 1).GetComponent<TutorialEnableRegionParts>();
			if (nextScreenEnableParts != null)
			{
				for (int i = 0; i < nextScreenEnableParts.RegionViewPartTypesToDisable.Count; i++)
				{
					RegionViewPartType type = nextScreenEnableParts.RegionViewPartTypesToDisable[i];
					if (partTypes.Contains(type))
					{
						partTypes.Remove(type);
					}
				}
			}
		}
		#endregion
		Interface.Instance.RegionViewScreenInstance.SetPartsActive(partTypes, true);
	}
}
