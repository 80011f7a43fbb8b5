/*
 * Shows the player's touches on screen and on the tracked floor. A touch start spawns a ripple on
 * the UI plane and, when the ray hits a Floor-tagged collider, replaces the single marker held in
 * targetIcon. Held frames slide that marker along the floor, and release starts the inner icon's
 * drop-and-bob animation and raises TouchTargetPlaceEvent. A marker is only created while the
 * tracker reports TRACKED or EXTENDED_TRACKED and the animal is visible; otherwise any current
 * marker is removed. Marker steps are skipped while the pointer is over UI, but ripples are not.
 */
using DG.Tweening;
using UnityEngine;
 
/// 格納ファイル: InputVisuals
/// 概要: InputManagerクラスからのイベントの受け取り、画面にオブジェクトを表示することで
//       ・ユーザーのインタラクションを可視化し、ユーザーの制御状態を状態の出力によって可視化する
/// 最終更新日: 2020/11/08
public class InputVisuals : MonoBehaviour
{
    public delegate void TouchTargetPlaceEventHandler(TouchTargetVisuals targetVisuals);
    public TouchTargetPlaceEventHandler TouchTargetPlaceEvent;
 
    public delegate void InputVisualsEvent();
    public InputVisualsEvent PlacedMarkerEvent;
 
    private const string FLOOR_TAG = "Floor";
 
    [SerializeField] private GameObject ripplePrefab;
    [SerializeField] private GameObject targetPrefab;
    [SerializeField] private Transform UIPlane;
 
    [SerializeField] private float rippleDuration;
    [SerializeField] private float rippleScaleMultiplier;
 
    [SerializeField] private float targetIconFadeDuration;
    [SerializeField] private float iconStartYPos;
    [SerializeField] private float iconTargetYPos;
    [SerializeField] private float iconTargetTweenYPos;
 
    private GameObject targetIcon;
    /// <summary>
    /// Lifts the marker 0.1 units along world y above the hit point, so a hit at y 0 puts it at y
    /// 0.1.
    /// </summary>
    private readonly Vector3 shadowClippingPadding = new Vector3(0, 0.1f, 0);
    private readonly Color transparentWhite = new Color(1f, 1f, 1f, 0f);
 
    private void Start()
    {
        InputManager.Instance.TouchEvent += OnTouchEvent;
        // Tries a marker at the world origin, which passes the same UI, tracking and visibility
        // checks as a tapped one and is skipped if they fail.
        CreateNewMarker(new Vector3());
    }
 
    private void OnDestroy()
    {
        // Reading Instance may search the scene again; if no InputManager remains, there is
        // nothing to unsubscribe from.
        if (InputManager.Instance == null)
        {
            return;
        }
 
        InputManager.Instance.TouchEvent -= OnTouchEvent;
    }
 
    private void OnTouchEvent(InputTouch touch)
    {
        // Start, Down and Up arrive in that order for one press, so a marker created on Start is
        // then moved on Down and finished on Up.
        switch (touch.State)
        {
            case TouchState.Start:
                PlaceRipple(touch.Position);
                var hit = InputManager.RaycastToTouch(touch.Position);
                if (hit.collider != null)
                {
                    if (hit.transform.tag == FLOOR_TAG)
                    {
                        CreateNewMarker(hit.point);
                    }
                }
                break;
 
            case TouchState.Down:
                UpdateMarkerPosition(touch.Position);
                break;
            
            case TouchState.Up:
                PlaceMarker(touch.Position);
                break;
        }
    }
 
    private void PlaceRipple(Vector2 screenPos)
    {
        var ripple = Instantiate(ripplePrefab);
        var rippleRecTransform = ripple.GetComponent<RectTransform>();
        rippleRecTransform.SetParent(UIPlane);
        rippleRecTransform.anchoredPosition = screenPos;
       
        // Over rippleDuration the alpha fades to 0 while the size grows by rippleScaleMultiplier,
        // so 100x100 with a multiplier of 3 ends at 300x300. The ripple is destroyed when the size
        // tween completes.
        ripple.GetComponent<UnityEngine.UI.Image>().DOFade(0f, rippleDuration);
        rippleRecTransform.DOSizeDelta(rippleRecTransform.sizeDelta*rippleScaleMultiplier, rippleDuration).OnComplete(() => Destroy(ripple));
    }
 
    private void CreateNewMarker(Vector3 worldPos)
    {
        if (IsOverUI())
        {
            return;
        }
     
        var animalIsVisible = false;
        if (TrackerHandler.Instance.AnimalRendererToggler != null)
        {
            animalIsVisible = TrackerHandler.Instance.AnimalRendererToggler.IsVisible;
        }
     
        // Lost tracking or a hidden animal drops the current marker and stops here; a null animal
        // toggler counts as not visible.
        if ((TrackerHandler.Instance.Status != Vuforia.TrackableBehaviour.Status.TRACKED
            && TrackerHandler.Instance.Status != Vuforia.TrackableBehaviour.Status.EXTENDED_TRACKED) || !animalIsVisible)
        {
            if (targetIcon != null)
            {
                targetIcon.GetComponent<TouchTargetVisuals>().Remove(false);
            }
            return;
        }
     
        // Only one marker exists at a time, so the previous one is removed before the new one is
        // spawned.
        if (targetIcon != null)
        {
            targetIcon.GetComponent<TouchTargetVisuals>().Remove(false);
        }
     
        targetIcon = Instantiate(targetPrefab);
        targetIcon.name = "Touch Target Pivot";
     
        if (PlacedMarkerEvent != null)
        {
            // Fires before TouchTargetVisuals is added to the new marker, so listeners cannot read
            // that component from it yet.
            PlacedMarkerEvent();
        }
     
        targetIcon.AddComponent<TouchTargetVisuals>().SetHighestY(iconStartYPos);
     
        var rend = targetIcon.GetComponent<SpriteRenderer>();
     
        targetIcon.transform.position = worldPos + shadowClippingPadding;
        rend.color = transparentWhite;
        rend.DOFade(1f, targetIconFadeDuration);
     
        var inner = targetIcon.transform.Find("Touch Target Icon");
        if (inner != null)
        {
            var rend2 = inner.GetComponent<SpriteRenderer>();
            rend2.color = transparentWhite;
            // The inner icon starts faint (alpha 0.35), enlarged (scale 1.35) and at iconStartYPos
            // on local z; PlaceMarker later takes it to alpha 1, scale 1 and iconTargetYPos.
            rend2.DOFade(0.35f, targetIconFadeDuration);
            rend2.transform.localPosition = new Vector3(0f, 0f, iconStartYPos);
            rend2.transform.localScale = new Vector3(1.35f, 1.35f, 1.35f);
        }
    }
 
    /// <summary>
    /// worldPos receives the touch's screen position, widened to a Vector3 with z 0, and is
    /// ray-cast as a screen point. Hits off the floor leave the marker where it was.
    /// </summary>
    private void UpdateMarkerPosition(Vector3 worldPos)
    {
        if (IsOverUI())
        {
            return;
        }
     
        if (targetIcon != null)
        {
            var hit = InputManager.RaycastToTouch(worldPos);
         
            if (hit.collider != null)
            {
                if (hit.transform.tag == FLOOR_TAG)
                {
                 targetIcon.transform.position = hit.point + shadowClippingPadding;
                }
            }
        }
    }
 
    private void PlaceMarker(Vector3 worldPos)
    {
        if (IsOverUI())
        {
            return;
        }
     
        if (targetIcon != null)
        {
            var hit = InputManager.RaycastToTouch(worldPos);
         
            if (hit.collider != null)
            {
                if (hit.transform.tag == FLOOR_TAG)
                {
                    var inner = targetIcon.transform.Find("Touch Target Icon");
                    if (inner != null)
                    {
                     // A marker placed again (a touch that started off the floor) stops its
                     // earlier drop and bob first.
                     inner.DOKill();
                     inner.GetComponent<SpriteRenderer>().DOFade(1f, targetIconFadeDuration);
                     inner.DOScale(new Vector3(1f, 1f, 1f), targetIconFadeDuration);
                     // Drops the icon to iconTargetYPos in 0.95 s, then loops forever between
                     // iconTargetTweenYPos and iconTargetYPos at 1.9 s per cycle. SetTarget(inner)
                     // ties the loop to the icon, so the DOKill above also stops it.
                     inner.DOLocalMoveZ(iconTargetYPos, 0.95f).OnComplete(() => {
                         var seq = DOTween.Sequence();
                         seq.Append(inner.DOLocalMoveZ(iconTargetTweenYPos, 0.95f));
                         seq.Append(inner.DOLocalMoveZ(iconTargetYPos, 0.95f));
                         seq.SetLoops(-1);
                         seq.SetTarget(inner);
                         seq.Play();
                     });
                    }
                    // Raised on every release over a Floor hit, including repeat releases on the
                    // same marker.
                    if (TouchTargetPlaceEvent != null)
                    {
                        TouchTargetPlaceEvent.Invoke(targetIcon.GetComponent<TouchTargetVisuals>());
                    }
                }
            }
        }
    }
 
 
    private bool IsOverUI()
    {
        // On mobile, the first touch's finger id is tested, and the parameterless check below
        // covers the mouse pointer. Either result blocks creating, moving and placing the marker.
        if (Application.isMobilePlatform && Input.touchCount > 0)
        {
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return true;
            }
        }
 
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            return true;
        }
        return false;
    }
}
