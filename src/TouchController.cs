/*
 * Turns clicks and touches into game actions: speeding up ants near the touch point or collecting
 * a food item under it. Update counts down a 0.2-second collect cooldown and tracks the touch
 * phase. It also forwards the screen position on each frame the mouse is pressed or a touch is
 * down. GetPositionTarget drops points over UI and converts the rest to world space.
 * CheckAntInCircle then chooses between ants and food, using feature unlocks and tutorial flags
 * from the savegame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchController : BaseController
{
    public Text m_Text;
    Vector2 startPos;
    Vector2 direction;
    string message;

    #region TAP_FOOD_TICK

    /// <summary>
    /// Minimum seconds between two food collections; _tapFoodCountTick accumulates time while
    /// _canCollect is false.
    /// </summary>
    float _tapFoodTick;
    float _tapFoodCountTick;
    bool _canCollect;

    #endregion

    /// <summary>
    /// Set when the finger moves and cleared when it lifts; Stationary frames leave it unchanged.
    /// </summary>
    private bool _isWipeOrHold;
    /// <summary>
    /// Counts food taps since this component awoke; the count is not saved.
    /// </summary>
    private int _numberTapFood;

    void Awake()
    {
        _tapFoodTick = 0.2f;
        _tapFoodCountTick = 0f;
        _canCollect = true;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!_canCollect)
        {
            // After a food collection, time accumulates until 0.2 seconds have passed, and then
            // collecting is allowed again.
            _tapFoodCountTick += Time.deltaTime;
            if (_tapFoodCountTick >= _tapFoodTick)
            {
                _tapFoodCountTick = 0;
                _canCollect = true;
            }
        }

        // A mouse click counts only on the frame it is pressed, but a touch is forwarded on every
        // frame it stays on screen. Holding or swiping therefore keeps hitting targets.
        if (Input.GetMouseButtonDown(0))
        {
            GetPositionTarget(Input.mousePosition);
        }
        else if (Input.touchCount > 0)
        {
            GetPositionTarget(Input.GetTouch(0).position);
        }

        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    startPos = touch.position;
                    message = "Begun ";
                    break;

                case TouchPhase.Moved:
                    direction = touch.position - startPos;
                    message = "Moving ";
                    _isWipeOrHold = true;
                    break;

                case TouchPhase.Ended:
                    message = "Ending ";
                    _isWipeOrHold = false;
                    break;
            }
        }
    }


    #region BASIC

    void GetPositionTarget(Vector3 fingerPos)
    {
        Vector3 tmpTarget = fingerPos;

        if (IsPointerOverUIObject())
        {
            return;
        }

        if (MainController.GameUIController.InitTarget(fingerPos))
        {
            // ScreenToWorldPoint takes its depth from z, so the point is converted 10 units in
            // front of the main camera.
            tmpTarget.z = 10;
            var screenPos = Camera.main.ScreenToWorldPoint(tmpTarget);

            CheckAntInCircle(screenPos);
        }
    }

    void CheckAntInCircle(Vector2 center)
    {
        // Ants within 0.25 world units of the point are hit. The loop does not stop at the first
        // one, so every ant in range is sped up.
        float circleRayDistance = 0.25f;
        bool isTapOnAnt = false;

        // Moving touches are ignored until SWIPE_OR_HOLD is unlocked.
        if (_isWipeOrHold && !MainController.GameFlowController.IsUnlockedFeature(EUnlockFeature.SWIPE_OR_HOLD))
        {
            return;
        }

        if (MainController.GameFlowController.IsUnlockedFeature(EUnlockFeature.TAP_ANT))
        {
            foreach (Transform ant in MainController.MapManager.AntParent.transform)
            {

                if (Vector2.Distance(ant.position, center) < circleRayDistance)
                {
                    ant.GetComponent<Ant>().SpeedUp();
                    isTapOnAnt = true;

                    //Finger
                    if (!DataManager.Instance.SavegameData.IsCompleteTutorialTapAnt && MainController.GameUIController.IsInitTutorialTapAnt)
                    {
                        // The tap-ant tutorial finishes on the first ant hit while that tutorial
                        // is showing: the finger hint is removed and the ant keeps moving.
                        DataManager.Instance.SavegameData.IsCompleteTutorialTapAnt = true;
                        MainController.GameUIController.DisableFingerTap();
                        ant.GetComponent<Ant>().KeepMoving();
                        MainController.GameUIController.IsInitTutorialTapAnt = false;
                    }
                }
            }
        }

        // Food is tried only when no ant was hit and the collect cooldown has run out.
        if (!isTapOnAnt)
        {
            if (_canCollect)
            {
                if (MainController.GameFlowController.IsUnlockedFeature(EUnlockFeature.TAP_FOOD))
                {
                    // A raycast with a zero direction returns the collider at the point itself.
                    RaycastHit2D hit = Physics2D.Raycast(center, Vector2.zero);
                    if (hit.collider != null)
                    {
                        if (hit.collider.CompareTag("Food"))
                        {
                            var food = hit.collider.gameObject.GetComponent<Food>();
                            food.ClickedAndCollectFood(center);
                            // Starts the 0.2-second cooldown that Update counts down.
                            _canCollect = false;

                            _numberTapFood++;

                            // The food tutorial completes on the third food tap counted by
                            // _numberTapFood.
                            if (!DataManager.Instance.SavegameData.IsCompleteTutorialTapFood && MainController.GameFlowController.IsUnlockedFeature(EUnlockFeature.TAP_FOOD) && _numberTapFood >= 3)
                            {
                                DataManager.Instance.SavegameData.IsCompleteTutorialTapFood = true;
                                MainController.GameUIController.DisableFingerPoint();
                            }
                        }
                    }
                }         
            }
        }

    }

    /// <summary>
    /// Raycasts the current mouse position against the EventSystem; any UI element hit makes this
    /// true.
    /// </summary>
    private bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0;
    }

    #endregion
}
