/*
 * Raycasts up to maxDistance and returns the first T found on a hit or its parents, in
 * RaycastAll's array order, else default(T).
 */
using UnityEngine;

namespace Obveza
{
    public static class PhysicsUtility
    {
        public static T GetRaycastObjectOfType<T>(Ray ray, float maxDistance)
        {
            RaycastHit[] raycasts = Physics.RaycastAll(ray, maxDistance);
            foreach (RaycastHit hit in raycasts)
            {
                T interactionComponent = hit.transform.GetComponentInParent<T>();
                if (interactionComponent != null)
                    return interactionComponent;
            }

            return default(T);
        }
    }
}
