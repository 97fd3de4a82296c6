/*
 * Drives one worker ant around a fixed loop. It heads to the world origin, where a Food-layer
 * raycast starts a timed collect that pays once. It then carries a box back to a point derived
 * from its spawn angle, pauses there to store, and repeats. Update recomputes a multiplied speed
 * for AILerp each frame, projects the next position for the raycast, and routes into collect,
 * arrival or wandering. Each phase runs in a coroutine that checks _isWandering before continuing,
 * so wandering while food reloads overrides a pending phase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

public class Ant : BaseController
{
    [HideInInspector] public int AntId;
    private Transform m_Transform;
    private SkeletonAnimation m_Animation;
    private GameObject m_Box;
    private TrailRenderer m_Trail;
    private AILerp _ai;
    private ParticleSystem m_Particle;
    private Vector3 _endPoint;
    private Vector3 _targetPoint;
    private float m_Speed;
    private float m_Earning;
    /// <summary>
    /// Phase multiplier: 1 going out, 0.8 carrying the box, 0.3 wandering.
    /// </summary>
    private float m_SpeedReduce;
    /// <summary>
    /// Tap multiplier: 1 normally, 1.5 for four seconds after SpeedUp.
    /// </summary>
    private float m_SpeedTouch;
    private float _totalSpeed;
    /// <summary>
    /// Holds the position from the end of the previous Update, which Move pushes ahead to get the
    /// raycast start.
    /// </summary>
    private Vector2 m_PosBuffer;
    private Vector2 m_MovingBuffer;

    private long m_MoneyCollect = 10;

    private int m_FoodMask;
    private bool m_CheckCollision;
    private EAntState m_State;
    /// <summary>
    /// Set when money is paid and cleared only in Storing, so each round trip pays at most once.
    /// </summary>
    private bool m_IsReceiveMoney;
    /// <summary>
    /// Latches arrival so Arrival fires once, not on every frame spent at the destination.
    /// </summary>
    private bool _isReachedEndOfPath;
    private Path _pathGoing;
    private Path _pathComing;
    private float _lengthGoing;
    private float _lengthComing;
    /// <summary>
    /// Copied from MapManager after CheckCollision has run, so CheckCollision always reads the
    /// previous frame's value.
    /// </summary>
    private bool _isNotFoundFood;
    private bool _isWandering;
    private float _angle;

    private void Awake()
    {
        m_Transform = transform;
        m_Animation = GetComponentInChildren<SkeletonAnimation>();
        m_Box = transform.Find("Box").gameObject;
        m_Trail = transform.Find("Trail").GetComponent<TrailRenderer>();
        m_Particle = transform.Find("Particle").GetComponent<ParticleSystem>();
        _ai = GetComponent<AILerp>();
    }

    public override void Start()
    {
        m_Speed = 1.2f;
        m_Earning = 3f;
        m_SpeedReduce = 1;
        m_SpeedTouch = 1f;

        // Atan2(x, y) measures from the +y axis, so an ant spawned at (0, 5) gets angle 0, and the
        // return point keeps that heading.
        _angle = Mathf.Atan2(m_Transform.position.x, m_Transform.position.y);
        _targetPoint = Vector3.zero;
        _endPoint = MathHelper.GetPositionAnt(_angle, 6f, 0f);

        _pathGoing = ABPath.Construct(_endPoint, _targetPoint, null);
        _lengthGoing = _pathGoing.GetTotalLength();
        _pathComing = ABPath.Construct(_targetPoint, _endPoint, null);
        _lengthComing = _pathComing.GetTotalLength();
        // Product of all factors, e.g. upgrade speed 2 × 1.2 × 1 × 1 × game speed 2 × 1 gives 4.8.
        _totalSpeed = GetCurrentSpeed() * m_Speed * m_SpeedReduce * m_SpeedTouch * MainController.GameController.GameSpeed * MainController.GameController.GameDebugSpeed;

        m_PosBuffer = m_Transform.position;
        // Vector3.forward has only a z part, which the Vector2 drops, so the first projection adds
        // nothing.
        m_MovingBuffer = Vector3.forward * _totalSpeed;

        m_FoodMask = LayerMask.GetMask("Food");

        m_CheckCollision = false;
        m_IsReceiveMoney = false;

        m_Box.SetActive(false);
        m_Trail.gameObject.SetActive(false);
        m_Particle.gameObject.SetActive(true);

        StartCoroutine(StartMoving());
        _isWandering = false;
    }

    IEnumerator StartMoving()
    {
        m_Animation.state.SetAnimation(0, "move", true);
        m_SpeedReduce = 1;
        m_State = EAntState.Going;
        _isReachedEndOfPath = false;
        _ai.destination = _targetPoint;
        _ai.SearchPath();

        // The loop only keeps the coroutine alive until AILerp reports the end of the path;
        // nothing runs after it.
        while (_ai.pathPending || !_ai.reachedEndOfPath)
        {
            yield return null;
        }
    }

    private void Update()
    {
        // Recomputed every frame so that upgrades, taps, phase changes and game speed take effect
        // at once.
        _totalSpeed = GetCurrentSpeed() * m_Speed * m_SpeedReduce * m_SpeedTouch * MainController.GameController.GameSpeed * MainController.GameController.GameDebugSpeed;
        _ai.speed = _totalSpeed;
        Move();
        CheckCollision();
        m_PosBuffer = m_Transform.position;
        _isNotFoundFood = MainController.MapManager.IsFoodLoading;

        if (MainController.GameController.GameSpeed > 1 && !m_Trail.gameObject.activeSelf)
        {
            m_Trail.gameObject.SetActive(true);
            m_Particle.gameObject.SetActive(false);
        }

        // Hiding also waits for a tap boost to end, so the trail stays on while either cause
        // holds.
        if (MainController.GameController.GameSpeed == 1 && m_SpeedTouch <= 1 && m_Trail.gameObject.activeSelf)
        {
            m_Trail.gameObject.SetActive(false);
            m_Particle.gameObject.SetActive(true);
        }
    }

    void Wander()
    {
        // CheckCollision calls this on every frame while food loads; the flag lets only one
        // Wandering coroutine start.
        if (_isWandering)
        {
            return;
        }

        StartCoroutine(Wandering());
        _isWandering = true;
    }

    IEnumerator Wandering()
    {
        _ai.canMove = true;
        m_Animation.state.SetAnimation(0, "return", true);
        m_SpeedReduce = 0.3f;
        _ai.destination = MathHelper.GetPositionAnt(_angle, 6f, 2f);
        _ai.SearchPath();

        while (_ai.pathPending || !_ai.reachedEndOfPath)
        {
            yield return null;
        }
    }

    IEnumerator Wakeup()
    {
        // Staggers wakeups between 1.6 and 5 seconds, while a lone ant on the map resumes at once.
        float time = Random.Range(1.6f, 5);

        if (MainController.AntUpgradeManager.GetNumberAntCurrentMap() <= 1)
        {
            time = 0;
        }

        yield return new WaitForSeconds(time);
        m_Animation.state.SetAnimation(0, "move", true);
        m_SpeedReduce = 1;
        m_State = EAntState.Going;
        _isReachedEndOfPath = false;
        _ai.destination = _targetPoint;
        _ai.SearchPath();

        while (_ai.pathPending || !_ai.reachedEndOfPath)
        {
            yield return null;
        }
    }

    public void SpeedUp()
    {
        StartCoroutine(IESpeedUp());
    }

    public IEnumerator IESpeedUp()
    {
        // A tap during an active boost does nothing and does not extend it.
        if (m_SpeedTouch <= 1)
        {
            m_SpeedTouch = 1.5f;
            m_Trail.gameObject.SetActive(true);
            m_Particle.gameObject.SetActive(false);
            yield return new WaitForSeconds(4f);
            m_SpeedTouch = 1f;
            // After four seconds the trail turns off even above game speed 1, and the next Update
            // turns it back on.
            m_Trail.gameObject.SetActive(false);
            m_Particle.gameObject.SetActive(true);
        }

        yield break;
    }

    private void Move()
    {
        // Adding last frame's velocity to last frame's position projects the ant about one frame
        // ahead.
        m_PosBuffer += m_MovingBuffer * Time.deltaTime;
        m_MovingBuffer = m_Transform.up * _totalSpeed;
    }


    private void CheckCollision()
    {
        // While food reloads, every other check is skipped.
        if (_isNotFoundFood)
        {
            Wander();
            return;
        }

        // The ray starts at the projected point and runs on in the direction of travel for one
        // step's length, hitting only Food.
        Vector2 rayForward = m_PosBuffer - (Vector2)m_Transform.position;
        var hitInfoForward = Physics2D.Raycast(m_PosBuffer, rayForward.normalized, rayForward.magnitude, m_FoodMask);
        // The Going check keeps later hits from restarting Collect while the ant is collecting,
        // coming back or storing.
        if (hitInfoForward.transform != null && m_State == EAntState.Going)
        {
            _isReachedEndOfPath = true;
            Collect();
        }

        if (_ai.reachedDestination && !_isReachedEndOfPath && m_State == EAntState.Coming)
        {
            _isReachedEndOfPath = true;
            Arrival();
        }

        // Reaching this line means food is available again, so a wandering ant schedules one
        // wakeup.
        if (_isWandering)
        {
            StartCoroutine(Wakeup());
            _isWandering = false;
        }
    }

    private void Collect()
    {
        m_CheckCollision = true;
        _ai.canMove = false;
        m_State = EAntState.Collecting;
        StartCoroutine(Collecting());
    }

    IEnumerator Collecting()
    {
        m_Animation.state.SetAnimation(0, "exploit", true);
        // Each half-wait shrinks with tap and game speed: touch 1.5 and game speed 2 give 0.5 / 3
        // ≈ 0.17 s, about 0.33 s in all.
        yield return new WaitForSeconds(0.5f / (m_SpeedTouch * MainController.GameController.GameSpeed * MainController.GameController.GameDebugSpeed));
        ReceiveMoney();
        yield return new WaitForSeconds(0.5f / (m_SpeedTouch * MainController.GameController.GameSpeed * MainController.GameController.GameDebugSpeed));
        // If wandering began during the wait, the return trip is not set up and Wandering keeps
        // control.
        if (!_isWandering)
        {
            m_CheckCollision = false;
            m_State = EAntState.Coming;
            m_SpeedReduce = 0.8f;
            m_Box.SetActive(true);
            m_Animation.state.SetAnimation(0, "return", true);
            _ai.canMove = true;
            _ai.destination = _endPoint;
            _ai.SearchPath();
            _isReachedEndOfPath = false;
            StartCoroutine(TutorialTapAnt());

            while (_ai.pathPending || !_ai.reachedEndOfPath)
            {
                yield return null;
            }
        }
    }

    IEnumerator TutorialTapAnt()
    {
        // Runs only while the tutorial is unfinished and a single ant exists across all maps.
        if (DataManager.Instance.SavegameData.IsCompleteTutorialTapAnt ||
            MainController.AntUpgradeManager.GetNumberAntAllMap() > 1)
        {
            yield break;
        }

        yield return new WaitForSeconds(0.5f);
        // Freezes the ant under the finger prompt until KeepMoving lets it go on.
        _ai.canMove = false;
        Vector2 pos = m_Transform.position;
        MainController.GameUIController.InitFingerTap(pos);
        MainController.GameUIController.IsInitTutorialTapAnt = true;
    }

    public void KeepMoving()
    {
        // Collecting and Storing keep canMove false until their coroutines release it, so a resume
        // is refused then.
        if (m_State == EAntState.Collecting || m_State == EAntState.Storing)
        {
            return;
        }

        _ai.canMove = true;
    }

    private void Arrival()
    {
        m_CheckCollision = true;
        _ai.canMove = false;
        m_State = EAntState.Storing;
        StartCoroutine(Storing());
    }

    IEnumerator Storing()
    {
        // Two seconds at normal speed, one second at game speed 2.
        yield return new WaitForSeconds(2f / (m_SpeedTouch * MainController.GameController.GameSpeed * MainController.GameController.GameDebugSpeed));
        if (!_isWandering)
        {
            m_CheckCollision = false;
            m_IsReceiveMoney = false;
            m_State = EAntState.Going;
            m_SpeedReduce = 1;
            m_Box.SetActive(false);
            m_Animation.state.SetAnimation(0, "move", true);
            _ai.canMove = true;
            _ai.destination = _targetPoint;
            _ai.SearchPath();
            _isReachedEndOfPath = false;

            while (_ai.pathPending || !_ai.reachedEndOfPath)
            {
                yield return null;
            }
        }
    }

    private void ReceiveMoney()
    {
        if (m_IsReceiveMoney)
        {
            return;
        }

        // Money and capacity use earning × GameProfit, while the floating effect shows the earning
        // without GameProfit.
        MainController.GameController.AddMoneyByAnt(GetCurrenEarning() * MainController.GameController.GameProfit);
        EffReceiveMoneyFromAnt(GetCurrenEarning(), m_Transform.position);
        m_IsReceiveMoney = true;

        MainController.MapManager.UpdateCapacity(GetCurrenEarning() * MainController.GameController.GameProfit);
    }

    private float GetCurrentSpeed()
    {
        return MainController.AntUpgradeManager.GetSpeedValueCurent(AntId);
    }

    private double GetCurrenEarning()
    {
        return MainController.AntUpgradeManager.GetEarningValueCurent(AntId);
    }

    public void EffReceiveMoneyFromAnt(double money, Vector3 pos)
    {
        // Reuses the first inactive child as a pooled effect.
        foreach (Transform child in MainController.MapManager.EffectParent.transform)
        {
            if (!child.gameObject.activeSelf)
            {
                child.gameObject.SetActive(true);
                child.GetComponent<EffMoneyAnt>().Show(money, pos);
                return;
            }
        }

        // With 30 children all active, a 31st is still created; after that, effects are dropped
        // until one becomes inactive.
        if (MainController.MapManager.EffectParent.transform.childCount > 30)
        {
            return;
        }

        GameObject item = InstantiatePrefab("Prefabs/Effects/EffReceiveMoneyFromAnt");
        item.transform.SetParent(MainController.MapManager.EffectParent.transform);
        item.GetComponent<EffMoneyAnt>().Show(money, pos);
    }
}
