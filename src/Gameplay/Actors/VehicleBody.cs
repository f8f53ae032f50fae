/*
 * Picks a random body mesh from BodyAlternatives at Start and assigns it through MeshFilter.mesh.
 * The array must not be empty.
 */
using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
	[RequireComponent(typeof(MeshFilter))]
	public class VehicleBody : MonoBehaviour
	{
		public Mesh[] BodyAlternatives;

		private void Start()
		{
			MeshFilter meshFilter = GetComponent<MeshFilter>();
			meshFilter.mesh = BodyAlternatives[UnityEngine.Random.Range(0, BodyAlternatives.Length)];
		}
	}
}
