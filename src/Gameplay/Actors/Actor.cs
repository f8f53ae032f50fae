/*
 * Base class for clickable actors. It raises OnClicked on mouse-down and OnWillBeDestroyed from
 * OnDestroy, and ActorSpawner and ActorsSystem use these events to track live actors. A violation
 * is a component on the same GameObject, whose type ViolationBehaviour maps from each
 * ViolationType.
 */
using System;
using System.Collections.Generic;
using CyneRen.Configuration;
using CyneRen.Gameplay.Violations;
using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
    public abstract class Actor : MonoBehaviour
    {
        public event Action<Actor> OnClicked;

        protected virtual void OnMouseDown()
        {
            if (OnClicked != null)
            {
                OnClicked(this);
            }
        }

        public event Action<Actor> OnWillBeDestroyed;

        protected virtual void OnDestroy()
        {
            if (OnWillBeDestroyed != null)
            {
                OnWillBeDestroyed(this);
            }
        }

        public bool HasViolation(ViolationType violationType)
        {
            Type violationBehaviourType = ViolationBehaviour.GetViolationBehaviourType(violationType);
            return GetComponent(violationBehaviourType) != null;
        }

        public void RemoveViolation(ViolationType violationType)
        {
            Type violationBehaviourType = ViolationBehaviour.GetViolationBehaviourType(violationType);
            var behaviour = GetComponent(violationBehaviourType);
            if (behaviour != null)
            {
                // Unity applies Destroy at the end of the frame, so HasViolation can still return
                // true for the rest of this frame.
                Destroy(behaviour);
            }
        }

        /// <summary>
        /// A plain actor can receive no violations. Subclasses return their own list.
        /// </summary>
        public virtual List<ViolationType> GetApplicableViolations()
        {
            return new List<ViolationType>();
        }
    }
}
