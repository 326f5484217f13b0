/*
 * Points this object at, or moves it onto, the closest object carrying any of the target tags,
 * with no range limit. Distance is measured from referencePoint when set, otherwise from this
 * object; with no target the object keeps its last pose.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShootPoint : MonoBehaviour
{
    public enum BehaviorType
    {
        Rotate,
        Move
    }
    public BehaviorType behavior;
    public List<string> targetTags = new List<string> { "Enemy" };

    public Transform referencePoint; // punkt od którego liczymy dystans (np. SoldierPoint)

    void Update()
    {
        Transform target = FindClosestTarget();

        if (target == null)
            return;

        switch (behavior)
        {
            case BehaviorType.Rotate:
            {
                Vector2 direction = (target.position - transform.position).normalized;
                float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                // Rotates around z so the local right axis faces the target.
                transform.rotation = Quaternion.Euler(0, 0, angle);
                break;
            }
            case BehaviorType.Move:
                transform.position = target.position;
                break;
        }
    }

    Transform FindClosestTarget()
    {
        Transform closest = null;
        float shortestDist = Mathf.Infinity;
        Vector3 origin = referencePoint != null ? referencePoint.position : transform.position;


        foreach (var tag in targetTags)
        {
            foreach (var obj in GameObject.FindGameObjectsWithTag(tag))
            {
                // Squared 2D distance keeps the same order as true distance without a square root;
                // z is ignored.
                float dist = ((Vector2)(obj.transform.position - origin)).sqrMagnitude;
                if (dist < shortestDist)
                {
                    shortestDist = dist;
                    closest = obj.transform;
                }
            }
        }

        return closest;
    }
}
