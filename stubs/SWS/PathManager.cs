// Stand-in for Simple Waypoint System (SWS): a path given by its waypoints, in order.
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints = new Transform[0];
    }
}
