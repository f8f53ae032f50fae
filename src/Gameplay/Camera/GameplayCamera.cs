/*
 * Moves an RtsCamera by setting its LookAt, Distance and bounds, and turns touch movement on or
 * off through RtsCameraTouch. Init stores the camera's starting bounds as the gameplay bounds.
 * Focusing on a point widens the bounds to include it, saves the current LookAt and jumps to the
 * point. ReturnToGameplayFocus restores the saved LookAt, the gameplay distance and the stored
 * bounds. MoveToGameplayDistance tweens distance and look-at with DOTween and blocks touch
 * movement until the look-at tween ends. Init must run before any other member, since each of them
 * uses the components it caches.
 */
using DG.Tweening;
using CyneRen.Gameplay.Actors;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace CyneRen.Gameplay.Camera
{
    [RequireComponent(typeof(RtsCamera))]
    [RequireComponent(typeof(RtsCameraTouch))]
    public class GameplayCamera : View
    {
        public Vector3 InitialLookAt;
        public float GameplayDistance = 70;
        public float ActorFocusDistance = 30;

        private RtsCamera rtsCamera;
        private RtsCameraTouch cameraTouchControl;
        private Vector3 lookAtBackup;
        private Vector3 gameplayBoundsMin;
        private Vector3 gameplayBoundsMax;

        public override void Init()
        {
            rtsCamera = GetComponent<RtsCamera>();
            cameraTouchControl = GetComponent<RtsCameraTouch>();

            // The bounds are stored before AdjustBounds can widen them, so ReturnToGameplayFocus
            // can undo every widening.
            gameplayBoundsMin = rtsCamera.MinBounds;
            gameplayBoundsMax = rtsCamera.MaxBounds;
        }

        public bool CanMove
        {
            get { return cameraTouchControl.AllowMove; }
            set { cameraTouchControl.AllowMove = value; }
        }

        public void MoveToGameplayDistance(float duration)
        {
            CanMove = false;

            // Both tweens start together with the same duration, and only the look-at tween turns
            // movement back on when it completes.
            DOTween.To(
                    () => rtsCamera.Distance,
                    distance => rtsCamera.Distance = distance,
                    GameplayDistance,
                    duration);

            DOTween.To(
                    () => rtsCamera.LookAt,
                    lookAt => rtsCamera.LookAt = lookAt,
                    InitialLookAt,
                    duration).OnComplete(() => CanMove = true);
        }

        public void FocusCamera(Vector3 lookAt, float distance)
        {
            AdjustPosition(lookAt, distance);
        }

        public void FocusCameraOnActor(Actor actor)
        {
            FocusCamera(actor.transform.position, ActorFocusDistance);
        }

        public void ReturnToGameplayFocus()
        {
            // The distance is how the code tells that a focus is active: when it already equals
            // GameplayDistance, the LookAt and bounds are left as they are.
            if (rtsCamera.Distance != GameplayDistance)
            {
                rtsCamera.LookAt = lookAtBackup;
                rtsCamera.Distance = GameplayDistance;
                rtsCamera.MinBounds = gameplayBoundsMin;
                rtsCamera.MaxBounds = gameplayBoundsMax;
            }
        }

        /// <summary>
        /// Grows the bounds on each axis so they contain the point and never shrinks them. With min
        /// (0,0,0), max (100,10,100) and point (120,5,-20), min becomes (0,0,-20) and max becomes
        /// (120,10,100).
        /// </summary>
        private void AdjustBounds(Vector3 pointToInclude)
        {
            Vector3 adjustedMinBounds = new Vector3();

            adjustedMinBounds.x = pointToInclude.x < rtsCamera.MinBounds.x ? pointToInclude.x : rtsCamera.MinBounds.x;
            adjustedMinBounds.y = pointToInclude.y < rtsCamera.MinBounds.y ? pointToInclude.y : rtsCamera.MinBounds.y;
            adjustedMinBounds.z = pointToInclude.z < rtsCamera.MinBounds.z ? pointToInclude.z : rtsCamera.MinBounds.z;

            rtsCamera.MinBounds = adjustedMinBounds;

            Vector3 adjustedMaxBounds = new Vector3();

            adjustedMaxBounds.x = pointToInclude.x > rtsCamera.MaxBounds.x ? pointToInclude.x : rtsCamera.MaxBounds.x;
            adjustedMaxBounds.y = pointToInclude.y > rtsCamera.MaxBounds.y ? pointToInclude.y : rtsCamera.MaxBounds.y;
            adjustedMaxBounds.z = pointToInclude.z > rtsCamera.MaxBounds.z ? pointToInclude.z : rtsCamera.MaxBounds.z;

            rtsCamera.MaxBounds = adjustedMaxBounds;
        }

        private void AdjustPosition(Vector3 lookAt, float distance)
        {
            // Widening first lets the new LookAt sit outside the gameplay bounds without the
            // camera limiting it.
            AdjustBounds(lookAt);

            // Each call overwrites the backup, so after two focuses in a row the backup holds the
            // first focus point.
            lookAtBackup = rtsCamera.LookAt;
            rtsCamera.LookAt = lookAt;
            rtsCamera.Distance = distance;
        }
    }
}
