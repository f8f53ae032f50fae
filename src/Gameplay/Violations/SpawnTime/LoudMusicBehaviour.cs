/*
 * Plays loud music from a car from Start until the behaviour is destroyed. The null check covers
 * destruction before Start assigned the car.
 */
using CyneRen.Gameplay.Actors;
using UnityEngine;

namespace CyneRen.Gameplay.Violations.SpawnTime 
{
  [RequireComponent(typeof(Car))]
  public class LoudMusicBehaviour : ViolationBehaviour
  {
    private Car car;


    public override Configuration.ViolationType ViolationType
    {
      get { return Configuration.ViolationType.LoudMusic; }
    }


    private void Start()
    {
      car = gameObject.GetComponent<Car>();
      car.StartLoudMusic();
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      if (car != null)
      {
        car.StopLoudMusic();
      }
    }
  }
}
