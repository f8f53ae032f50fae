/*
 * Abstract spawn point. Subclasses fill a weighted prefab list from their spawn items. Spawn then
 * instantiates a random entry at this position under a container, puts it on InitialPath and
 * counts it against MaxNumberOfActors until its destroy event removes it.
 */
using System;
using System.Collections.Generic;
using CyneRen.Gameplay.Traffic;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
	public abstract class ActorSpawner : View
	{
		public NavigationPath InitialPath;
		/// <summary>
		/// A plain delegate field, called after the navigator has been given InitialPath.
		/// </summary>
		public Action<Actor> OnSpawnedActor;

		[Range(0, 10)]
		public int ProbabilityWeight = 1;
		/// <summary>
		/// A negative value means no cap. Zero blocks all spawning from this point.
		/// </summary>
		public int MaxNumberOfActors = -1;

		private readonly List<Actor> actorPrefabs = new List<Actor>();
		private readonly List<Actor> spawnedActors = new List<Actor>();

		private void OnDrawGizmos()
		{
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(gameObject.transform.position, 0.5f);

			if (InitialPath != null)
			{
				Gizmos.DrawLine(gameObject.transform.position, InitialPath.Waypoints[0].position);
			}
		}

		/// <summary>
		/// Each item is added as many times as its weight, so a uniform pick becomes a weighted
		/// one. Weights 1 and 3 give 25% and 75%, and a weight of 0 leaves the item out.
		/// </summary>
		protected void InitActorPrefabs(ISpawnItem[] spawnItems)
		{
			actorPrefabs.Clear();
			foreach (ISpawnItem spawnItem in spawnItems)
			{
				for (int i = spawnItem.GetProbabilityWeight(); i > 0; i--)
				{
					actorPrefabs.Add(spawnItem.GetPrefab());
				}
			}
		}

		public virtual Actor Spawn(GameObject container)
		{
			if (MaxNumberOfActors < 0 || spawnedActors.Count < MaxNumberOfActors)
			{
				// Integer Random.Range excludes the upper bound, so the index is always in range,
				// but the list must hold at least one prefab.
				Actor spawned = Instantiate(actorPrefabs[UnityEngine.Random.Range(0, actorPrefabs.Count)], transform.position, Quaternion.identity, container.transform);

				if (spawned != null)
				{
					Navigator navigator = spawned.GetComponent<Navigator>();
					if (navigator != null)
					{
						navigator.SwitchPath(InitialPath);
					}

					if (OnSpawnedActor != null)
					{
						OnSpawnedActor(spawned);
					}

					spawned.OnWillBeDestroyed += OnActorWillBeDestroyed;
					spawnedActors.Add(spawned);
				}

				return spawned;
			}

			return null;
		}

		private void OnActorWillBeDestroyed(Actor actor)
		{
			spawnedActors.Remove(actor);
		}
	}
}
