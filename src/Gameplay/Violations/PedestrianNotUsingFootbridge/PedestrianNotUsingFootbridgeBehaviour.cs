using UnityEngine;
using UnityEngine.AI;

using CyneRen.Gameplay.Actors;
using CyneRen.Gameplay.Traffic;
using CyneRen.Configuration;

namespace CyneRen.Gameplay.Violations.PedestrianNotUsingFootbridge
{
  /// <summary>
  /// Lets the pedestrian walk the illegal crossing area and starts the crossing when the path is
  /// set.
  /// </summary>
  [RequireComponent (typeof(PedestrianNavigator))]
  public class PedestrianNotUsingFootbridgeBehaviour : ViolationBehaviour
  {
    private PedestrianNavigator pedestrianNavigator;
    private NavMeshAgent navMeshAgent;
    private NavigationPath illegalCrossingPath;

    public override ViolationType ViolationType
    {
      get { return ViolationType.PedestrianNotUsingFootbridge; }
    }

    protected override void Awake()
    {
      base.Awake ();

      pedestrianNavigator = GetComponent<PedestrianNavigator>();
      navMeshAgent = GetComponent<NavMeshAgent>();
    }

    public NavigationPath IllegalCrossingPath
    {
      get
      {
        return illegalCrossingPath;
      }

      // Must be set after Awake, which caches the navigator and NavMeshAgent.
      set
      {
        illegalCrossingPath = value;

        // Enable stepping on the illegal crossing area locally
        navMeshAgent.areaMask |= 1 << NavMesh.GetAreaFromName("IllegalCrossing");

        // Called after the mask widens, so the route can cross the illegal area.
        pedestrianNavigator.CrossRoad(illegalCrossingPath);
      }
    }

    protected override void Update()
    {
      base.Update ();

      // If path shifts the character might end up in different path
      // For that reason we destroy this violation in such cirumstances
      if(Navigator.CurrentPath != IllegalCrossingPath)
        Destroy(this);
    }

    protected override void OnDestroy ()
    {
      base.OnDestroy ();

      // Disable illegal crossing stepping on this actor
      // Note: inverts region mask before subtracting
      navMeshAgent.areaMask &= ~(1 << NavMesh.GetAreaFromName("IllegalCrossing"));

      // Actor got away without being caught, destroy it!
      if(Navigator.CurrentPath == IllegalCrossingPath)
        Destroy(gameObject);
    }
  }
}
