using System.Linq;
using CyneRen.Gameplay.Actors;
using CyneRen.Gameplay.Traffic;
using CyneRen.Configuration;

namespace CyneRen.Gameplay.Violations.PedestrianNotUsingFootbridge
{
  public class PedestrianNotUsingFootbridgeViolationSystem : ViolationSystem
  {
    public NavigationPath IllegalCrossingPath;

    private ActorDetector[] roadDetectors;

    private void Awake()
    {
      // Only a RoadCrossDetector under the crossing path triggers this system.
      var detector = IllegalCrossingPath.GetComponentInChildren<RoadCrossDetector> ();
      if (detector != null)
      {
        detector.OnPedestrianDetected += OnPedestrianAtIllegalCrossing;
      }

      // Bit hackish way... gets all actor detectors in that gameobject & its childs
      roadDetectors = GetComponentsInChildren<ActorDetector> ();
    }

    private void OnPedestrianAtIllegalCrossing(Pedestrian pedestrian)
    {
      // Only let pedestrians cross illegally while the road detectors are clear
      if(roadDetectors.All(d => !d.IsOccupied))
      {
        if(TryApplyBreach(pedestrian, ViolationType.PedestrianNotUsingFootbridge))
        {
          var behaviour = pedestrian.GetComponent<PedestrianNotUsingFootbridgeBehaviour>();
          // Assigning the path widens the area mask and starts the crossing.
          behaviour.IllegalCrossingPath = IllegalCrossingPath;
        }
      }
    }
  }
}
