/*
 * Fills one tag row from a region tag, appending the tag's additional text when it has an
 * additional text key.
 */
using Agenda.Regions;
using UnityEngine;
using UnityEngine.UI;
using Agenda.Sound;
using Agenda.Views.WorldView;
using System;

namespace Agenda.Views.RegionView
{
	public class RegionViewTagItem : MonoBehaviour
	{
		#region Hierarchy
		[Header("Hierarchy")]
		public Text Name;
		public Text Description;
		#endregion
		
		public void Setup(RegionTag tag)
		{
			Name.text = tag.Name;
			Description.text = tag.Description;
			if(!string.IsNullOrEmpty(tag.AdditionalTextKey))
			{
				// A line break separates the two texts only when a description exists, so an empty
				// description shows just the additional text.
				if(!string.IsNullOrEmpty(tag.Description))
				{
					Description.text += Environment.NewLine;
				}
                Description.text += tag.AdditionalText;
            }
		}
	}
}
