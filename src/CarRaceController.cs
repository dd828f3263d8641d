/*
 * Drives one race car along the scene's waypoints and tracks how far it has got, which is used for
 * ranking. Start collects every Waypoint and the "WheelsMiddle" child, which serves as the car's
 * reference point. FixedUpdate does nothing until StartRacing has run. Each physics step measures
 * the distance to the target waypoint. For AI cars it also steers toward that waypoint with a
 * random sideways offset, swerves from obstacles seen by two diagonal rays, and sets steering,
 * motor and brake on CarControl. Passed waypoints build Lap, and stalled AI cars respawn at the
 * nearest waypoint.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CarControl))]
public class CarRaceController : MonoBehaviour {
    public bool m_isUserControlled;
    public bool m_allowRespawn;
    public bool m_useBrakingTriggers;
    public bool m_predictBrakingFromDot;
    public LayerMask m_obstaclesLayer;
    /// <summary>
    /// Bounds of the random world-x offset added to each target waypoint, so AI cars do not all aim
    /// at the same point.
    /// </summary>
    public float m_minRandomOffset = -3f;
    public float m_maxRandomOffset = 3f;
    /// <summary>
    /// An AI car this close to its target counts the waypoint as passed without touching its
    /// trigger.
    /// </summary>
    public float m_minWaypointDistance = 6f;
    
    private bool m_update;
    private CarControl m_controller;
    private Transform m_wheelTransform;
    /// <summary>
    /// Running total across all laps; it is never reset, so it keeps growing from lap to lap.
    /// </summary>
    private int m_waypointsPassed;
    private Waypoint[] m_waypoints;
    private Waypoint m_nextWaypoint;
    /// <summary>
    /// Seconds of slow movement left before CheckNeedsRespawn moves the car; refilled to 10
    /// whenever the car moves fast enough.
    /// </summary>
    private float m_respawnTimer;
    private float m_rndWaypointOffset;
    private float m_distanceToNextWaypoint;
    private float m_steeringValue = 0f;
    /// <summary>
    /// Sideways correction from the obstacle rays, added to the steering computed on the next step.
    /// </summary>
    private float m_extraSteer = 0f;
    /// <summary>
    /// Brake requested through BrakeSmall; it is applied only when nothing is directly ahead.
    /// </summary>
    private float m_brakeValue;
    private float m_torqueValue;

    #region public vars

    public float DistanceToWaypoint
    {
        get { return m_distanceToNextWaypoint; }
    }

    public int WaypointsPassed
    {
        get { return m_waypointsPassed; }
    }
        
    public int Lap
    {
        get
        {
            if(m_waypoints == null || m_waypoints.Length == 0) {
                return 0;
            }
            // Integer division gives a 0-based lap. Example: with 8 waypoints, 17 passed gives lap
            // 2.
            return m_waypointsPassed/m_waypoints.Length;
        }
    }

    public bool UserControlled {
        get { return m_isUserControlled; }
    }

#endregion

    // -------------------------------------------------------------------------
    void Start () {
        m_controller = GetComponent<CarControl>();
        m_waypoints = FindObjectsOfType<Waypoint>();
        // At least two waypoints are needed; otherwise only a warning is logged and no target is
        // set.
        if(m_waypoints.Length > 1) {
            m_nextWaypoint = m_waypoints[0];
        }
        else {
            Debug.LogWarning("Couldn't find waypoints in the scene");
        }

        m_wheelTransform = transform.FindChild("WheelsMiddle");
        if (m_wheelTransform == null) {
            Debug.LogWarning("Couldn't find WheelsMiddle transform for" + gameObject.name);
        }
    }

    // -------------------------------------------------------------------------
    public void StartRacing()
    {
        m_respawnTimer = 10f;
        m_controller.brakeInput = 0f;
        m_rndWaypointOffset = UnityEngine.Random.Range(m_minRandomOffset, m_maxRandomOffset);
        // Begins from the waypoint that the current target names as FirstWaypoint, whatever order
        // FindObjectsOfType returned.
        m_nextWaypoint = m_nextWaypoint.FirstWaypoint;
        m_update = true;
    }

    // -------------------------------------------------------------------------
    void FixedUpdate() {
        if(!m_update)
            return;

        // Measured from the wheel centre, not the car root; InGameGUI also ranks cars by this
        // value.
        m_distanceToNextWaypoint = Vector3.Distance(m_wheelTransform.position, m_nextWaypoint.Position);

        if(m_allowRespawn && !m_isUserControlled) {
            CheckNeedsRespawn();
        }
        if (!m_isUserControlled)
        {
            // Within 5 units the previous steering and torque are reused instead of being
            // recomputed.
            if (m_distanceToNextWaypoint > 5.0f) {
                SteerTowardsNextWaypoint();
            }

            m_controller.steerInput = m_steeringValue;
            m_controller.motorInput = m_torqueValue;
        }
    }

    // -------------------------------------------------------------------------
    void OnTriggerEnter(Collider collider)
    {
        // Only the current target counts, so touching waypoints out of order does not advance
        // progress.
        if(collider.gameObject == m_nextWaypoint.gameObject) {
            m_waypointsPassed++;
            m_nextWaypoint = m_nextWaypoint.NextWaypoint;
            m_rndWaypointOffset = UnityEngine.Random.Range(m_minRandomOffset,m_maxRandomOffset);
        }
        else if(collider.name == "RespawnCollider"){
            Respawn();
        }
    }

    // -------------------------------------------------------------------------
    public void Respawn() {
        Waypoint closest = GetClosestWaypoint();
        // Placed one unit above the waypoint, facing the waypoint's direction, with all velocity
        // removed.
        transform.root.position = closest.Position + Vector3.up; 
        transform.root.rotation = closest.transform.rotation;
        transform.root.rigidbody.velocity = Vector3.zero;
    }

    // -------------------------------------------------------------------------
    public void StopRacing()
    {
        // Takes control away from the player's input and holds brake and handbrake at 25.
        m_controller.readUserInput = false;
        m_controller.brakeInput = 25;
        m_controller.handbrakeInput = 25;
    }

    // -------------------------------------------------------------------------
    void CheckNeedsRespawn() {
        // Below 2 units per second the timer drains by the physics step, and faster motion refills
        // it. A car therefore respawns after about 9.5 seconds of being stuck.
        if(transform.root.rigidbody.velocity.magnitude < 2.0f) {
            m_respawnTimer -= Time.deltaTime;
        }
        else {
            m_respawnTimer = 10f;
        }
        if(m_respawnTimer < 0.5) {
            Respawn();
            m_respawnTimer = 10f;
        }
    }

    // -------------------------------------------------------------------------
    Waypoint GetClosestWaypoint () {
        // Linear scan from the wheel centre; on a tie the first waypoint found is kept. Returns
        // null if there are no waypoints.
        Waypoint closest = null;
        float minDist = Mathf.Infinity;
        Vector3 position = m_wheelTransform.position;
        foreach(Waypoint w in m_waypoints) {
            float dist = Vector3.Distance(w.Position, position);
            if(dist < minDist) {
                closest = w;
                minDist = dist;
            }
        }
        return closest;
    }

    // -------------------------------------------------------------------------
    public void BrakeSmall(float brakePower) {
        if(m_useBrakingTriggers) {
            m_brakeValue = brakePower;
        }
    }

    // -------------------------------------------------------------------------
    public void ExitBrakeSmall() {
        if (m_useBrakingTriggers) { 
            m_brakeValue = 0;
        }
    }

    // -------------------------------------------------------------------------
    void SteerTowardsNextWaypoint() 
    {
        // Passing by proximity advances the target and draws a new offset, as OnTriggerEnter does.
        if (m_distanceToNextWaypoint < m_minWaypointDistance) {
            m_waypointsPassed++;
            m_nextWaypoint = m_nextWaypoint.NextWaypoint;
            m_rndWaypointOffset = UnityEngine.Random.Range(m_minRandomOffset,m_maxRandomOffset);
        }
        float waypointX = m_nextWaypoint.Position.x + m_rndWaypointOffset;
        // Uses the wheel's own height, so only the horizontal offset affects steering.
        Vector3 waypointWithOffset = new Vector3(waypointX, m_wheelTransform.position.y, m_nextWaypoint.Position.z);
        Vector3 localPos = m_wheelTransform.InverseTransformPoint(waypointWithOffset);
        // localPos.x/magnitude is the sine of the angle to the target in the car's frame, and
        // halving it limits the base steering to ±0.5. Example: a target 45° to the right gives
        // 0.71 × 0.5 ≈ 0.35.
        m_steeringValue = ((localPos.x/localPos.magnitude) * 0.5f) + m_extraSteer;
        m_controller.gearInput = 1;
        // For gentle turns, torque is the forward share minus the steering amount. Straight ahead
        // gives 1, and 45° right gives 0.71 − 0.35 ≈ 0.36. Sharper turns use a fixed 0.8.
        if(Mathf.Abs(m_steeringValue) < 0.5f) {
            m_torqueValue = (localPos.z/localPos.magnitude) - Mathf.Abs(m_steeringValue);
        }
        else {  
            m_torqueValue = 0.8f;
        }

		RaycastHit rightRayCastHit;

        var rightray = m_wheelTransform.forward + m_wheelTransform.right;
        // Forward-right ray limited to 5 units; scaling the direction does not change the range.
        if(Physics.Raycast(m_wheelTransform.position, rightray * 6, out rightRayCastHit, 5, m_obstaclesLayer))
        {            
            Debug.DrawRay(m_wheelTransform.position, rightray * 5, Color.yellow, 0.1f);
        }   
        else
        {
            // A miss is stored as distance 0, which counts as clear.
            rightRayCastHit.distance = 0f;
		}

        RaycastHit leftRayCastHit;
                       
        var leftray = m_wheelTransform.forward - m_wheelTransform.right;
        if(Physics.Raycast(m_wheelTransform.position, leftray * 6, out leftRayCastHit, 5, m_obstaclesLayer))
        {            
            Debug.DrawRay(m_wheelTransform.position, leftray * 5, Color.yellow, 0.1f);
        }
        else
        {
            leftRayCastHit.distance = 0.0f;
		}

        // Distances within 0.1 of each other, including both rays clear, give no correction.
        if (Mathf.Abs(rightRayCastHit.distance - leftRayCastHit.distance) < 0.1f)
        {
            m_extraSteer = 0.0f;
        }
            
		else if (rightRayCastHit.distance < leftRayCastHit.distance)
        {
            // Example: right ray clear (0) and left ray hitting at 3.5 gives +0.5, steering right,
            // away from the left obstacle.
            m_extraSteer = leftRayCastHit.distance / 7;            
        }
            
		else if (rightRayCastHit.distance > leftRayCastHit.distance)
        {
            // Mirror case: left ray clear and right ray hitting at 3.5 gives −0.5, steering left.
            m_extraSteer = -rightRayCastHit.distance / 7;
        }

        // An obstacle straight ahead forces light brake 0.2; m_brakeValue keeps the brake to go back
        // to once the way is clear.
        if(Physics.Raycast(m_wheelTransform.position, m_wheelTransform.forward, 5, m_obstaclesLayer)) {
            m_controller.brakeInput = 0.2f;
            Debug.DrawRay(m_wheelTransform.position, m_wheelTransform.forward * 5, Color.red, 0.1f);
        }
        else if(m_predictBrakingFromDot && m_brakeValue == 0) {
            // Brake grows with how sharply the route bends at the target. Going straight on gives
            // dot 1 and no brake, a right angle gives 1, and a full reversal gives 2.
            Vector3 waypointPos = waypointWithOffset - m_wheelTransform.position;
            Vector3 nextWaypointPos = m_nextWaypoint.NextWaypoint.Position - waypointWithOffset;
            float dot = Vector3.Dot(waypointPos.normalized,nextWaypointPos.normalized);
            m_controller.brakeInput = 1.0f - dot;
        }
        else {
            m_controller.brakeInput = m_brakeValue;
        }
    }
}
