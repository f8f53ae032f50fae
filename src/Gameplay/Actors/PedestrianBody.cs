/*
 * Gives each pedestrian a random body at Start by setting the SkinnedMeshRenderer's shared mesh to
 * one of BodyAlternatives. The array must not be empty.
 */
using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
	[RequireComponent(typeof(SkinnedMeshRenderer))]
	public class PedestrianBody : MonoBehaviour
	{
		public Mesh[] BodyAlternatives;

		private void Start()
		{
			SkinnedMeshRenderer skinnedMesh = GetComponent<SkinnedMeshRenderer>();
			skinnedMesh.sharedMesh = BodyAlternatives[UnityEngine.Random.Range(0, BodyAlternatives.Length)];
		}
	}
}
