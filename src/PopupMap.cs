/*
 * Draws a dotted path through the map's waypoints and shades the dots by unlock progress. At
 * Start, DrawWayPoint smooths the waypoint positions into a curve and creates a dot prefab at
 * every other curve point, then SetStateWayPoint shades the dots. Show refreshes the map items and
 * reapplies the shading. The banner ad is hidden while the popup is open and shown again when it
 * hides. OnDrawGizmos draws the same curve as blue lines in the editor, using a different
 * smoothing value.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupMap : SlidePopup
{

    [SerializeField]
    public GameObject ContentObject;
    [SerializeField]
    public GameObject WayPoints;
    [SerializeField]
    public GameObject ListPoints;

    public override void Start()
    {
        DrawWayPoint();
        base.Start();
    }

    void Update()
    {

    }
    /// <summary>
    /// Editor-only preview. The curve is built with 10.0f here and with 5.0f in DrawWayPoint, so
    /// the preview and the runtime dots need not line up.
    /// </summary>
    void OnDrawGizmos()
    {
        var passPointVector = ConvertListTransformToPosition();
        var points = Curver.MakeSmoothCurve( passPointVector, 10.0f );

        var hasPrev = false;
        var prevPos = Vector3.zero;

        for ( int i = 0; i < points.Length; i++ )
        {
            var pos = points[i];
            if ( hasPrev )
            {
                Gizmos.color = new Color( 0.0f, 0.0f, 1.0f, 0.5f );
                Gizmos.DrawLine( prevPos, pos );
            }
            prevPos = pos;
            hasPrev = true;
        }
    }

    /// <summary>
    /// Waypoint positions in child order. SetStateWayPoint indexes into this array.
    /// </summary>
    private Vector3[] ConvertListTransformToPosition() {
        List<Vector3> list = new List<Vector3>();
        foreach (Transform child in WayPoints.transform) {
            list.Add(child.position);
        }

        return list.ToArray();
    }

    private void DrawWayPoint() {
        var passPointVector = ConvertListTransformToPosition();
        var points = Curver.MakeSmoothCurve(passPointVector, 5.0f);

        var hasPrev = false;
        var prevPos = Vector3.zero;

        // Even curve indices are kept. Index 0 only seeds hasPrev, so the first dot is placed at
        // index 2.
        for (int i = 0; i < points.Length; i++)
        {
            //render list points every 2 index
            if (i % 2 != 0)
                continue;

            var pos = points[i];
            if (hasPrev)
            {
                //render prefab dot
                var dot = BaseController.InstantiatePrefab("Prefabs/Popup/Component/Dot");
                dot.transform.SetParent(ListPoints.transform);
                dot.transform.position = pos;
                dot.transform.localScale = Vector3.one;
                // Each new dot is inserted at sibling index 1, ahead of the dots created earlier.
                dot.transform.SetSiblingIndex(1);
            }
            prevPos = pos;
            hasPrev = true;
        }
        SetStateWayPoint();
    }

    /// <summary>
    /// Dots below the y of the highest unlocked map's waypoint are opaque and the others are half
    /// transparent. The waypoint index is 2h−1: h=1 uses waypoint 1, and h=3 uses waypoint 5.
    /// </summary>
    private void SetStateWayPoint()
    {
        var mapHighestUnlocked = BaseController.MainController.MapManager.GetHighestMapUnlocked() ;
        var positionIndex = mapHighestUnlocked + (mapHighestUnlocked - 1);
        var pos = ConvertListTransformToPosition()[positionIndex];
        foreach (Transform dot in ListPoints.transform)
        {
            if (dot.position.y < pos.y)
                dot.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            else
                dot.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
    }

    public override void Show()
    {
        base.Show();
        Init();        
        BaseController.MainController.AdController.HideBannerAds();
        // The hide handler is what restores the banner hidden two lines above.
        OnHide += OnCompleteHide;
    }
    private void OnCompleteHide()
    {
        BaseController.MainController.AdController.ShowBannerAds();
    }

    public void Init()
    {
        RefreshInfo();
        SetStateWayPoint();
    }

    public void RefreshInfo()
    {
        // Expects every content child to carry a MapItem.
        foreach (Transform child in ContentObject.transform)
        {
            child.GetComponent<MapItem>().RefreshInfo();
        }
    }

    void Clear()
    {
        foreach (Transform child in ContentObject.transform)
        {
            Destroy(child.gameObject);
        }
    }
}
