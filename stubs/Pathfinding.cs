// Stand-in for the A* Pathfinding Project: AIPath moves straight toward its destination (no routing
// round obstacles) and AstarPath is a grid whose nodes are unwalkable under an obstacle collider.
using System;
using UnityEngine;
using Pathfinding;

namespace Pathfinding
{
    public class AIPath : MonoBehaviour
    {
        public Vector3 destination = Vector3.one * float.PositiveInfinity;
        public float maxSpeed = 1;

        void Update()
        {
            if (float.IsInfinity(destination.x)) return;
            Vector3 toDestination = destination - transform.position;
            float step = maxSpeed * Time.deltaTime;
            transform.position = toDestination.magnitude <= step ? destination : transform.position + toDestination.normalized * step;
        }
    }

    public class GraphNode
    {
        public bool Walkable;
        public Vector3 position;
    }

    public struct NNInfo
    {
        public GraphNode node;
    }

    public class NNConstraint
    {
        public static readonly NNConstraint Default = new NNConstraint();
    }
}

/// <summary>
/// A grid of width × depth square nodes of nodeSize around center.
/// </summary>
public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public float nodeSize = 1;
    public int width = 10;
    public int depth = 10;
    public Vector3 center;
    public LayerMask obstacleMask;

    void Awake() => active = this;

    /// <summary>
    /// The nearest node, walkable or not.
    /// </summary>
    public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
    {
        float x = Index(position.x - center.x, width), y = Index(position.y - center.y, depth);
        var centre = new Vector3(center.x + (x + 0.5f - width / 2f) * nodeSize, center.y + (y + 0.5f - depth / 2f) * nodeSize, 0);
        bool walkable = !Physics2D.Raycast(centre, Vector2.zero, 0, obstacleMask).collider;
        return new NNInfo { node = new GraphNode { Walkable = walkable, position = centre } };
    }

    int Index(float offset, int count) => Math.Clamp((int)Math.Floor(offset / nodeSize + count / 2f), 0, count - 1);
}
