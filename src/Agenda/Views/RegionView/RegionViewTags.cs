/*
 * Rebuilds the region view's tag list from the selected region's displayable tags and keeps itself
 * subscribed to that region's tag-change event. Each time Setup runs, it moves the subscription to
 * the newly selected region. OnTagsChanged calls Setup again while this object is active. OnEnable
 * caches the list transform that Setup uses, so the component must have been enabled before Setup
 * is called.
 */
using System.Collections.Generic;
using Agenda.Map;
using Agenda.Map.Windows;
using UnityEngine;
using UnityEngine.UI;
using Agenda.Saving;
using Agenda.Gameplay;
using Agenda.Regions;

namespace Agenda.Views.RegionView
{
	public class RegionViewTags : MonoBehaviour
	{
		#region Hierarchy
		[Header("Hierarchy")]
		public VerticalLayoutGroup List;
		public GameObject TagPrefab;
		private Transform _listTransform;
		#endregion

		private Region region;

		private void Awake()
		{
            // The region selected at Awake; Setup moves the subscription to each region it shows,
            // and OnEnable and OnDisable subscribe to the region shown last.
            region = WorldMap.Instance.SelectedRegion;
		}

		private void OnEnable()
		{
			_listTransform = List.transform;

			region.OnTagsChanged.AddListener(OnTagsChanged);
		}

		private void OnDisable()
		{
			region.OnTagsChanged.RemoveListener(OnTagsChanged);
		}

		private void OnDestroy()
		{
            region.OnTagsChanged.RemoveListener(OnTagsChanged);
		}

		public void Setup()
		{
			//Destroy all previously stored tags
			for (int i = 0; i < _listTransform.childCount; i++)
			{
				// Destroy is deferred to the end of the frame, so the children stay in place and
				// counting up by index still reaches each one.
				Destroy(_listTransform.GetChild(i).gameObject);
			}
            // With no selection, the old rows are already gone and the subscription stays on the
            // previous region.
            if(WorldMap.Instance.SelectedRegion==null)
            {
                Debug.LogError("RegionViewTags.Setup() while WorldMap.SelectedRegion==null");
                return;
            }
			region.OnTagsChanged.RemoveListener(OnTagsChanged);
			region = WorldMap.Instance.SelectedRegion;
			region.OnTagsChanged.AddListener(OnTagsChanged);
			//Create new tags
			for (int i = 0; i < WorldMap.Instance.SelectedRegion.Tags.Count; i++)
			{
				//Skip tags that are not displayable
				if(WorldMap.Instance.SelectedRegion.Tags[i].IsDisplayable == false)
				{
					continue;
				}
				GameObject item = Instantiate(TagPrefab);
				item.name = WorldMap.Instance.SelectedRegion.Tags[i].ID;
				item.transform.SetParent(_listTransform, false);
				RegionViewTagItem tag = item.GetComponent<RegionViewTagItem>();
				tag.Setup(WorldMap.Instance.SelectedRegion.Tags[i]);
			}
		}

		private void OnTagsChanged(Region region)
		{
			// activeSelf checks only this object's own flag, not whether its parents are active.
			if(gameObject.activeSelf)
			{
				Setup();
			}
		}
	}
}
