// Stand-in for the Unity engine's navigation and the NavMeshPlus surface (not a path finder): the
// walkable area is the rectangle the host gives the surface; agents walk straight to their goal and
// keep their radii apart.
using System;
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public float distance;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        internal static NavMeshPlus.Components.NavMeshSurface Surface;

        static bool Area(out Vector2 min, out Vector2 max)
        {
            var s = Surface;
            bool built = s != null && s.gameObject.Live;
            min = built ? s.center - s.size / 2 : Vector2.zero;
            max = built ? s.center + s.size / 2 : Vector2.zero;
            return built;
        }

        internal static Vector3 Clamp(Vector3 p) =>
            Area(out var min, out var max) ? new Vector3(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), p.z) : p;

        /// <summary>
        /// areaMask is ignored, and the nearest point inside the rectangle is taken.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            if (!Area(out _, out _))
            {
                return false;
            }
            hit.position = Clamp(sourcePosition);
            hit.distance = Vector3.Distance(hit.position, sourcePosition);
            return hit.distance <= maxDistance;
        }

        /// <summary>
        /// areaMask is ignored, and only the rectangle's four sides count as edges.
        /// </summary>
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = default;
            if (!Area(out var min, out var max))
            {
                return false;
            }
            Vector3 p = Clamp(sourcePosition);
            var edges = new[]
            {
                (p.x - min.x, new Vector3(min.x, p.y)), (max.x - p.x, new Vector3(max.x, p.y)),
                (p.y - min.y, new Vector3(p.x, min.y)), (max.y - p.y, new Vector3(p.x, max.y))
            };
            var closest = edges.OrderBy(e => e.Item1).First();
            hit.distance = closest.Item1;
            hit.position = closest.Item2;
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool updateRotation = true;
        public bool updateUpAxis = true;
        Vector3 _destination;
        bool _hasPath;

        /// <summary>With no path this reads as the agent's own position.</summary>
        public Vector3 destination
        {
            get => _hasPath ? _destination : transform.position;
            set
            {
                _destination = NavMesh.Clamp(value);
                _hasPath = true;
            }
        }

        public void ResetPath() => _hasPath = false;

        /// <summary>Two agents' centres stay this far apart: each has the engine's default radius, 0.5.</summary>
        const float Gap = 1f;

        /// <summary>Walks each agent toward its goal; it stops rather than step into another agent's radius.</summary>
        internal static void MoveAll(float dt)
        {
            var agents = Engine.ActiveComponents<NavMeshAgent>().Where(a => a.enabled).ToList();
            foreach (var agent in agents)
            {
                Vector3 position = agent.transform.position;
                if (agent._hasPath)
                {
                    Vector2 toGoal = agent._destination - position;
                    float step = agent.speed * dt;
                    Vector3 next = toGoal.magnitude <= step ? new Vector3(agent._destination.x, agent._destination.y, position.z) : position + (Vector3)(toGoal.normalized * step);
                    if (!agents.Any(o => o != agent && Closer(next, position, o.transform.position)))
                    {
                        position = next;
                    }
                }
                agent.transform.position = NavMesh.Clamp(position);
            }
        }

        static bool Closer(Vector2 next, Vector2 now, Vector2 other) =>
            Vector2.Distance(next, other) < Gap && Vector2.Distance(next, other) < Vector2.Distance(now, other);
    }
}

namespace NavMeshPlus.Components
{
    using UnityEngine;

    public class NavMeshSurface : Behaviour
    {
        /// <summary>Host side: the walkable rectangle.</summary>
        public Vector2 center;
        public Vector2 size = new Vector2(20, 20);

        public AsyncOperation BuildNavMeshAsync()
        {
            // The build is done at once and the returned operation is already complete, unlike
            // NavMeshPlus, whose build finishes over later frames.
            NavMesh.Surface = this;
            return new AsyncOperation { isDone = true };
        }
    }
}
