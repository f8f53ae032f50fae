using CyneRen.Gameplay.Traffic;
using CyneRen.Gameplay.Actors;
using CyneRen.Configuration;
using UnityEngine;

namespace CyneRen.Gameplay.Violations.MotorcycleOnPavement
{
  [RequireComponent(typeof(Motorcycle))]
  public class MotorcycleOnPavementBehaviour : ViolationBehaviour
  {
    private NavigationPath pavementPath;

    public override ViolationType ViolationType
    {
      get { return ViolationType.MotorcycleOnPavement; }
    }

    public NavigationPath PavementPath
    {
      get
      {
        return pavementPath;
      }

      // Queues the pavement as the navigator's next path.
      set
      {
        pavementPath = value;
        Navigator.NextPath = pavementPath;
      }
    }

    protected override void Update()
    {
      base.Update();

      // If Pavement Path turns wrong vehicle might just proceed in wrong way
      // We destroy violation in those cases
      if(Navigator.CurrentPath != PavementPath
        && Navigator.NextPath != PavementPath)
      {
        Destroy(this);
      }
    }

    protected override void OnDestroy ()
    {
      base.OnDestroy();

      // Actor got away without being caught
      if(Navigator.CurrentPath == PavementPath)
        Destroy(gameObject);
    }
  }
}
