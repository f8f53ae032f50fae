/*
 * Takes the helmet off a motorcycle rider from Start and puts it back when the behaviour is
 * destroyed. The null check covers destruction before Start ran.
 */
using CyneRen.Gameplay.Actors;
using UnityEngine;

namespace CyneRen.Gameplay.Violations.SpawnTime 
{
  [RequireComponent(typeof(Motorcycle))]
  public class NoHelmetRiderBehaviour : ViolationBehaviour
  {
    private Motorcycle motorcycle;


    public override Configuration.ViolationType ViolationType
    {
      get { return Configuration.ViolationType.NoHelmetRider; }
    }


    private void Start()
    {
      motorcycle = gameObject.GetComponent<Motorcycle>();
      motorcycle.RemoveHelmet();
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      if (motorcycle != null)
      {
        motorcycle.PutOnHelmet();
      }
    }
  }
}
