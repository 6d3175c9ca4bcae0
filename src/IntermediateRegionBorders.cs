using UnityEngine;
using System.Collections.Generic;
using Agenda.Regions;

/// <summary>
/// Storage class that holdes points created for a region
/// </summary>
[System.Serializable]
public class RegionBorderStorage
{
	/// <summary>
	/// The list of points vectors
	/// </summary>
	public List<Vector2> Points = new List<Vector2>();

	/// <summary>
	/// Keeps the caller's list itself, so later changes to that list show up here.
	/// </summary>
	public RegionBorderStorage( List<Vector2> points )
	{
		Points = points;
	}

}

/// <summary>
/// This class is create for each region being generated and stores the points it
/// creates in a bi-dimensional list of vectors2. It's temporary and will be sealed
/// at the end of the intermediate step
/// </summary>
public class IntermediateRegionBorders : MonoBehaviour
{
	/// <summary>
	/// Region Name
	/// </summary>
	public RegionName RegionName;

	/// <summary>
	/// List of list of points
	/// </summary>
	public List<RegionBorderStorage> Borders = new List<RegionBorderStorage>();

	/// <summary>
	/// Adds the border.
	/// </summary>
	/// <param name="borders">Borders.</param>
	/// <param name="regionName">Region name.</param>
	public static void AddBorder( List<List<Vector2>> borders, RegionName regionName )
	{
		// Check destination flag
		if ( !RegionBordersContainer.Instance.ShouldStoreBorders ) {
			// When the container is not storing borders, no object is created and nothing is
			// registered.
			return;
		}

		// One GameObject per call, named after the region.
		GameObject go = new GameObject( "Borders_" + regionName.ToString() );
		IntermediateRegionBorders component = go.AddComponent<IntermediateRegionBorders>();

		// Points
		component.RegionName = regionName;
		// Replaces the list from the field initializer.
		component.Borders = new List<RegionBorderStorage>();
		for ( int c = 0; c < borders.Count; c++ ) {
			// Each inner list becomes one storage entry, in the same order; an empty outer list
			// leaves the component with no borders.
			component.Borders.Add( new RegionBorderStorage( borders[c] ) );
		}

		go.transform.SetParent( RegionBordersContainer.Instance.transform );
		RegionBordersContainer.Instance.RegionBorders.Add( regionName, component );
	}
}
