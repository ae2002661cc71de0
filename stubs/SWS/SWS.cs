// Stand-in for Simple Waypoint System (no asset store plug-in here): paths are the child transforms of a PathManager, and splineMove walks them in straight lines at its speed.
using System.Collections.Generic;
using UnityEngine;

namespace SWS
{
    public class WaypointManager : MonoBehaviour
    {
        public static readonly Dictionary<string, PathManager> Paths = new Dictionary<string, PathManager>();
    }

    public class PathManager : MonoBehaviour
    {
        // Registered under its object's name while it exists.
        void Awake()
        {
            WaypointManager.Paths[gameObject.name] = this;
        }

        void OnDestroy()
        {
            PathManager registered;
            if (WaypointManager.Paths.TryGetValue(gameObject.name, out registered) && registered == this)
                WaypointManager.Paths.Remove(gameObject.name);
        }

        // The waypoints in order: the children of the path object.
        internal List<Transform> Waypoints()
        {
            var points = new List<Transform>();
            foreach (Transform child in transform)
                points.Add(child);
            return points;
        }
    }

    public class splineMove : MonoBehaviour
    {
        public PathManager pathContainer;
        public float speed = 5f;
        public bool closeLoop;

        bool moving;
        int target;

        void Start()
        {
            if (!moving)
                StartMove();
        }

        public void SetPath(PathManager newPath)
        {
            pathContainer = newPath;
            StartMove();
        }

        // Places the object on the first waypoint and heads for the next one.
        void StartMove()
        {
            if (pathContainer == null)
                return;

            List<Transform> points = pathContainer.Waypoints();
            if (points.Count == 0)
                return;

            transform.position = points[0].position;
            target = 1;
            moving = true;
        }

        void Update()
        {
            if (!moving || pathContainer == null)
                return;

            List<Transform> points = pathContainer.Waypoints();
            if (target >= points.Count)
            {
                if (!closeLoop || points.Count == 0)
                {
                    moving = false;
                    return;
                }
                target = 0;
            }

            Vector3 position = transform.position;
            Vector3 goal = points[target].position;
            float distance = Vector3.Distance(position, goal);
            float step = speed * Time.deltaTime;

            if (step >= distance)
            {
                transform.position = goal;
                target++;
            }
            else
            {
                transform.position = Vector3.Lerp(position, goal, step / distance);
            }
        }
    }
}
