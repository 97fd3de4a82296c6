/*
 * Animates one food item and turns taps on it into money. Init picks between two modes. A shadow
 * only fades in. A real item can drop in, then runs an endless squash-and-stretch loop. While the
 * booster manager reports auto tap enabled, FixedUpdate fires AutoTapFood at a fixed interval.
 * Both tap paths spawn a money effect under the map's effect parent and add the map's tap value to
 * the game's money.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections;

public class Food : BaseController
{
    Transform m_Transform;
    Tween m_Tween;
    Sequence _seqAppear, _seqIdle;

    /// <summary>
    /// These are captured in Awake before any animation runs. Every tween and Reset return to them.
    /// </summary>
    Vector3 _originScale;
    Vector3 _originPos;

    //Tap food
    private float _tapFoodTick;

    /// <summary>
    /// Counts seconds toward the next auto tap. It is zeroed on each tap, so any overshoot is
    /// dropped.
    /// </summary>
    private float _tapFoodCountTick;

    private bool _isShadow;

    private void Awake()
    {
        m_Transform = transform;

        _originScale = m_Transform.localScale;
        _originPos = m_Transform.localPosition;

        _tapFoodTick = 0.15F;
        _tapFoodCountTick = 0;
    }

    void Start()
    {
    }

    /// <summary>
    /// In shadow mode the sprite only fades in, and FixedUpdate never auto taps. Otherwise the idle
    /// loop starts after a delay that depends on whether the drop-in runs.
    /// </summary>
    public void Init(bool isAnimationAppear = true, bool isShadow = false)
    {
        _isShadow = isShadow;
        if (_isShadow)
        {
            CreateShadow();
        }
        else
        {
            if (isAnimationAppear)
            {
                AnimationAppear();
            }

            StartCoroutine(StartAnimation(isAnimationAppear));
        }
    }

    private IEnumerator StartAnimation(bool isDelayAppear = true)
    {
        // The drop-in takes 0.7 s plus a 0.8 s punch, 1.5 s in all, so 1.6 s lets it finish before
        // it is killed.
        float timeDelay = isDelayAppear ? 1.6f : 0.1f;
        yield return new WaitForSeconds(timeDelay);
        _seqAppear.Kill();
        _seqIdle = DOTween.Sequence();
        // There are four 0.5 s steps around the original scale, giving a 2 s cycle repeated
        // forever.
        _seqIdle
           .Append(m_Transform.DOScale(new Vector3(_originScale.x * 0.96f, _originScale.y * 1.03f, _originScale.z), 0.5f).SetEase(Ease.Linear))
           .Append(m_Transform.DOScale(_originScale, 0.5f).SetEase(Ease.Linear))
           .Append(m_Transform.DOScale(new Vector3(_originScale.x * 1.053f, _originScale.y * 0.98f, _originScale.z), 0.5f).SetEase(Ease.Linear))
           .Append(m_Transform.DOScale(_originScale, 0.5f).SetEase(Ease.Linear))
           .SetLoops(-1);
    }

    void Update()
    {
    }


    private void FixedUpdate()
    {
        if (_isShadow == false)
            if (MainController.BoosterManager.IsAutoTapFoodEnable)
            {
                // Inside FixedUpdate, Time.deltaTime is the fixed step. At 0.02 s the counter
                // reaches 0.16 after 8 steps, so a tap fires every 0.16 s.
                _tapFoodCountTick += Time.deltaTime;
                if (_tapFoodCountTick >= _tapFoodTick)
                {
                    _tapFoodCountTick = 0;
                    AutoTapFood();
                }
            }
    }

    /// <summary>
    /// Click to food and collect item
    /// </summary>
    public void ClickedAndCollectFood(Vector2 pos)
    {
        // Show effect take food
        GameObject effReceiveMoneyFromFood = InstantiatePrefab($"Prefabs/Effects/EffReceiveMoneyFromFood");
        effReceiveMoneyFromFood.transform.SetParent(MainController.MapManager.EffectParent.transform);

        // Add amount money when take food random
        double moneyFood = MainController.MapManager.GetTapForFood();
        // Money is rounded up, but the effect shows the raw amount: 12.3 adds 13 and displays
        // 12.3.
        MainController.GameController.AddMoney(Math.Ceiling(moneyFood));
        effReceiveMoneyFromFood.GetComponent<EffMoneyFood>().Show(moneyFood, pos);
    }

    private void AutoTapFood()
    {
        // Show effect take food
        GameObject effReceiveMoneyFromFood = InstantiatePrefab($"Prefabs/Effects/EffReceiveMoneyFromFood");
        effReceiveMoneyFromFood.transform.SetParent(MainController.MapManager.EffectParent.transform);

        // Add amount money when take food random
        double moneyFood = MainController.MapManager.GetTapForFood();
        MainController.GameController.AddMoney(Math.Ceiling(moneyFood));
        // The polygon collider's bounds are used when present, otherwise the circle collider's
        // bounds.
        Bounds bound = m_Transform.GetComponent<PolygonCollider2D>() != null ?
            m_Transform.GetComponent<PolygonCollider2D>().bounds : m_Transform.GetComponent<CircleCollider2D>().bounds;
        Vector3 randPos = RandomPointInBounds(bound);
        effReceiveMoneyFromFood.GetComponent<EffMoneyFood>().Show(moneyFood, randPos);
    }

    /// <summary>
    /// Each axis is drawn independently and uniformly between the box's min and max.
    /// </summary>
    public static Vector3 RandomPointInBounds(Bounds bounds)
    {
        return new Vector3(
            UnityEngine.Random.Range(bounds.min.x, bounds.max.x),
            UnityEngine.Random.Range(bounds.min.y, bounds.max.y),
            UnityEngine.Random.Range(bounds.min.z, bounds.max.z)
        );
    }

    public void AnimationAppear()
    {
        _seqAppear = DOTween.Sequence();

        // The item starts enlarged and raised, so the scale and drop tweens, both placed at time
        // 0, pull it back to its cached pose.
        m_Transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        m_Transform.localPosition = new Vector3(0, 3.5f, -1f);

        _seqAppear
            .Append(m_Transform.DOScale(_originScale, 0.7f).SetEase(Ease.OutBack))
            .Insert(0,
                m_Transform.DOLocalMoveY(_originPos.y, 0.7f).SetEase(Ease.OutBack).OnComplete(() =>
               {
                   // Once the drop lands, z is pushed to 20 and the map's DestroyShadow is called.
                   m_Transform.localPosition = new Vector3(_originPos.x, _originPos.y, 20f);
                   MainController.MapManager.DestroyShadow();
               })
            )
            .Append(m_Transform.DOPunchScale(new Vector3(0.08f, 0.03f), 0.8f, 5, 0f));
    }

    public void CreateShadow()
    {
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        // Alpha starts at zero, so the 2 s fade ends as a half-transparent black silhouette.
        sprite.color = new Color(0, 0, 0, 0);
        _seqAppear = DOTween.Sequence();

        _seqAppear.Append(sprite.DOFade(0.5f, 2).SetEase(Ease.InCubic));

        _isShadow = true;
    }

    private void Reset()
    {
        m_Tween.Kill();

        // Returns the item to the scale cached in Awake.
        m_Transform.localScale = _originScale;
    }
}
