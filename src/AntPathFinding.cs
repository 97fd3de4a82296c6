/*
 * Moves one ant back and forth with an A* Pathfinding AILerp mover. It walks to _targetPoint,
 * pauses one second in Collecting, walks to _endPoint, pauses one second in Storing, and then
 * repeats. Update raycasts each frame against the Food layer to detect reaching food while Going,
 * and the mover's reachedDestination flag detects arrival at _endPoint while Coming. m_State and
 * _isReachedEndOfPath together make each arrival trigger its pause only once, and every new path
 * request clears the flag again.
 */
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AntPathFinding : MonoBehaviour
{
    private AILerp _ai;
    private Seeker _seeker;

    private Vector3 _endPoint;
    private Vector3 _targetPoint;
    private int _foodMask;

    private Transform m_Transform;

    private Vector3 _oldPosition;
    private Vector2 m_PosBuffer;
    private Vector2 m_MovingBuffer;
    private EAntState m_State;

    private bool _isFristSeachPathGoing = false;
    private bool _isFristSeachPathComing = false;

    private Path _pathGoing;
    private Path _pathComing;
    private Path _pathTest;
    private bool _isReachedEndOfPath;


    private void Awake()
    {
        m_Transform = transform;

        _ai = GetComponent<AILerp>();
        _seeker = GetComponent<Seeker>();

        _targetPoint = Vector3.zero;
        // This is the point the ant returns to, a random point from MathHelper with radius 6.
        // Collecting sends the ant here.
        _endPoint = MathHelper.RandomPositionOnCircle(6f);

        // Restricts the raycast in CheckReachEndPath to colliders on the Food layer, so other
        // colliders never count as food.
        _foodMask = LayerMask.GetMask("Food");
    }

    private void Start()
    {
        m_Transform.position = MathHelper.RandomPositionOnDisc(6f, 1f);

        m_PosBuffer = m_Transform.position;
        m_MovingBuffer = Vector3.forward * _ai.speed;
        m_State = EAntState.Going;

        _pathGoing = ABPath.Construct(_endPoint, _targetPoint, null);
        var totalLength = _pathGoing.GetTotalLength();

        _pathComing = ABPath.Construct(_targetPoint, _endPoint, null);

        _pathTest = ABPath.Construct(_endPoint, Vector3.one, null);

        StartCoroutine(StartMoving());
    }

    private IEnumerator StartMoving()
    {
        Debug.Log("Start Moving");

        _isReachedEndOfPath = false;

        // The first leg heads to _targetPoint, which Awake sets to the world origin.
        _ai.destination = _targetPoint;
        _ai.SearchPath();

        // The coroutine only waits for the mover to finish. Arrival handling happens in Update
        // through CheckReachEndPath, not here.
        while (_ai.pathPending || !_ai.reachedEndOfPath)
            yield return null;
    }

    private void Update()
    {
        // Advances the buffered position by one frame of last frame's velocity, which is speed
        // along transform.up. CheckReachEndPath then casts a ray from that predicted point, along
        // the offset from the real position, for the offset's length.
        m_PosBuffer += m_MovingBuffer * Time.deltaTime;
        m_MovingBuffer = m_Transform.up * _ai.speed;

        CheckReachEndPath();

        // Resyncs the buffer to the real position every frame so the prediction never drifts over
        // time.
        m_PosBuffer = m_Transform.position;
    }

    private void CheckReachEndPath()
    {
        var dir = m_PosBuffer - (Vector2) m_Transform.position;

        var hit2D = Physics2D.Raycast(m_PosBuffer, dir.normalized, dir.magnitude, _foodMask);
        // Food hits only count while Going. This way, touching food during Collecting, Coming or
        // Storing does not restart collection.
        if (hit2D.transform != null)
            if (m_State == EAntState.Going)
            {
                Debug.Log("reached food");
                _isReachedEndOfPath = true;
                Collect();
            }


        // reachedDestination can stay true over many frames. The flag stops Arrival from firing
        // again until a new path request clears it.
        if (_ai.reachedDestination && !_isReachedEndOfPath)
        {
            _isReachedEndOfPath = true;
            Debug.Log("AI reached destination");
            if (m_State == EAntState.Going)
            {
            }

            if (m_State == EAntState.Coming)
            {
                Arrival();
            }
        }
    }

    private void Collect()
    {
        Debug.Log("=====> Yeah! Collect Food!!!");

        m_State = EAntState.Collecting;
        // Freezes the mover for the one-second Collecting pause. Collecting turns movement back
        // on.
        _ai.canMove = false;
        StartCoroutine(Collecting());
    }

    private IEnumerator Collecting()
    {
        yield return new WaitForSeconds(1);

        _ai.canMove = true;
        m_State = EAntState.Coming;
        Debug.Log($"collecting complete, change state to: {m_State}");
        _ai.destination = _endPoint;
        _ai.SearchPath();
        // The flag is cleared only after the new path is requested, so the next arrival at
        // _endPoint can be detected.
        _isReachedEndOfPath = false;

        while (_ai.pathPending || !_ai.reachedEndOfPath)
            yield return null;
    }

    private void Arrival()
    {
        _ai.canMove = false;
        m_State = EAntState.Storing;
        Debug.Log($"Arivallllll, change state to: {m_State}");
        StartCoroutine(Storing());
    }

    private IEnumerator Storing()
    {
        yield return new WaitForSeconds(1);

        _ai.canMove = true;
        m_State = EAntState.Going;
        Debug.Log($"Storing complete, change state to: {m_State}");
        Debug.Log($"AI Has Path: {_ai.hasPath}");
        _ai.destination = _targetPoint;
        _ai.SearchPath();
        // This clear re-arms arrival detection for the next leg toward _targetPoint.
        _isReachedEndOfPath = false;
        while (_ai.pathPending || !_ai.reachedEndOfPath)
            yield return null;
    }

    private void OnPathComplete(Path p)
    {
    }
}
