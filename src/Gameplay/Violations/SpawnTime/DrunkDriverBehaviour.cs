/*
 * Makes a drunk driver's vehicle sway sideways by endlessly tweening its parts container between
 * local X -0.5 and 0.5. The sway speed follows the navigator's current speed, and the sway freezes
 * while the navigator is paused.
 */
using UnityEngine;
using DG.Tweening;
using CyneRen.Gameplay.Actors;
using CyneRen.Gameplay.Traffic;

namespace CyneRen.Gameplay.Violations.SpawnTime
{
  [RequireComponent(typeof(Vehicle))]
  [RequireComponent(typeof(VehicleNavigator))]
  public class DrunkDriverBehaviour : ViolationBehaviour
  {
    private GameObject partsContainer;
    private VehicleNavigator vehicleNavigator;
    private Tweener wobbleTweener;
    private const float WOBBLE_PERIOD = 2.0f;


    public override Configuration.ViolationType ViolationType
    {
      get { return Configuration.ViolationType.DrunkDriver; }
    }


    protected override void Awake()
    {
      base.Awake();

      vehicleNavigator = GetComponent<VehicleNavigator>();
      partsContainer = GetComponent<Vehicle>().PartsContainer;
      if (partsContainer != null)
      {
        partsContainer.transform.localPosition = new Vector3(-0.5f, 0.0f, 0.0f);
        // A loop count of -1 with Yoyo repeats forever, back and forth, with each leg taking
        // WOBBLE_PERIOD seconds at a time scale of 1.
        wobbleTweener = partsContainer.transform.DOLocalMoveX(0.5f, WOBBLE_PERIOD).SetLoops(-1, LoopType.Yoyo);
      }
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();

      // Destroying this behaviour, for example when its timeout runs out, removes the whole
      // vehicle GameObject rather than only the component.
      Destroy(gameObject);
    }

    protected override void Update()
    {
      base.Update();

      if (wobbleTweener != null)
      {
        // For example, at half speed the time scale is 2 × 0.5 = 1, so each leg takes 2 seconds;
        // at full speed it is 2, so each leg takes 1 second.
        wobbleTweener.timeScale = vehicleNavigator.Paused ? 0.0f : WOBBLE_PERIOD * (vehicleNavigator.CurrentSpeed / vehicleNavigator.Speed);
      }
    }
  }
}
