using UnityEngine;

/// <summary>
/// One point of a closed circuit; the order is set in the scene, the last leading back to the first.
/// </summary>
public class Waypoint : MonoBehaviour {
    public Waypoint m_nextWaypoint;
    public Waypoint m_firstWaypoint;

    public Vector3 Position {
        get { return transform.position; }
    }

    public Waypoint NextWaypoint {
        get { return m_nextWaypoint; }
    }

    public Waypoint FirstWaypoint {
        get { return m_firstWaypoint; }
    }
}
