// Stand-in for the A* Pathfinding Project (Pathfinding): every path is the straight line, AILerp walks it.
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        internal Vector3 start, end;

        public float GetTotalLength() => Vector3.Distance(start, end);
    }

    public class ABPath : Path
    {
        /// <summary>
        /// The callback is dropped; in the library it runs once the path is computed.
        /// </summary>
        public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null) => new ABPath { start = start, end = end };
    }

    public class Seeker : MonoBehaviour
    {
    }

    public class AILerp : MonoBehaviour
    {
        const float Reach = 0.05f;
        Vector3 end;

        public float speed = 3;
        public bool canMove = true;
        public Vector3 destination { get; set; }
        /// <summary>
        /// Always false, as SearchPath completes at once; the library reports true while a search
        /// runs.
        /// </summary>
        public bool pathPending => false;
        public bool hasPath { get; private set; }
        public bool reachedEndOfPath { get; private set; }
        public bool reachedDestination => hasPath && Vector3.Distance(transform.position, destination) <= Reach;

        public void SearchPath()
        {
            end = destination;
            hasPath = true;
            reachedEndOfPath = Vector3.Distance(transform.position, end) <= Reach;
        }

        void Update()
        {
            if (!canMove || !hasPath)
            {
                return;
            }
            Vector3 way = end - transform.position;
            float distance = way.magnitude;
            if (distance > 0)
            {
                transform.position += way * (Mathf.Min(speed * Time.deltaTime, distance) / distance);
                if (way.x != 0 || way.y != 0)
                {
                    transform.up = way;
                }
            }
            reachedEndOfPath = Vector3.Distance(transform.position, end) <= Reach;
        }
    }
}
