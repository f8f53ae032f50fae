using CyneRen.Gameplay.Traffic;
using CyneRen.Gameplay.Actors;
using CyneRen.Configuration;
using UnityEngine;

namespace CyneRen.Gameplay.Violations.MotorcycleWrongDirection
{
  [RequireComponent(typeof(Motorcycle))]
  public class MotorcycleWrongDirectionBehaviour : ViolationBehaviour
  {
    private NavigationPath wrongDirectionPath;

    public override ViolationType ViolationType
    {
      get { return ViolationType.MotorcycleWrongDirection; }
    }

    public NavigationPath WrongDirectionPath
    {
      get
      {
        return wrongDirectionPath;
      }

      set
      {
        wrongDirectionPath = value;
        // Queues the wrong-way path as the navigator's next one.
        Navigator.NextPath = wrongDirectionPath;
      }
    }

    protected override void Update()
    {
      base.Update();

      // If wrong path turns right vehicle might just proceed in wrong way
      // We destroy violation in those cases
      if(Navigator.CurrentPath != WrongDirectionPath
        && Navigator.NextPath != WrongDirectionPath)
      {
        Destroy(this);
      }
    }

    protected override void OnDestroy ()
    {
      base.OnDestroy();

      // Actor got away without being caught
      if(Navigator.CurrentPath == WrongDirectionPath)
        Destroy(gameObject);
    }
  }
}
