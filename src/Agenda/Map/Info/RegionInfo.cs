using UnityEngine;

namespace Agenda.Map.Info
{
	/// <summary>
	/// Manages information of a region.
	/// </summary>
	public class RegionInfo : MonoBehaviour
	{

		/// <summary>
		/// The Header attribute only groups this field in the Inspector.
		/// </summary>
		[Header( "Hierarchy" )]
		public GameObject Aspects;

		// Use this for initialization
		void Start()
		{

		}
	}
}
