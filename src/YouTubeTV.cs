/*
 * Animates a clickable play button that bobs back and forth and, on a debounced click, pulses in
 * size and then opens YouTube or a video list. Start removes the button unless it may show.
 * Otherwise Start reads the platform and language to choose between YouTube and the list, then
 * builds the tweens. The idle loop pauses while a click pulse runs and resumes once the button has
 * scaled back.
 */
using UnityEngine;
using Talmenix.Framework;
using DG.Tweening;
using UnityEngine.EventSystems;
using System;
using Talmenix.Framework.Extension;

public class YouTubeTV : MonoBehaviour, IPointerClickHandler
{
    public float MoveSpeed = 1.0f;
    public Vector3 MoveSpace;

    private Vector3 _originScale;
    private Vector3 _originPos;
    private Tweener _animLoop;
    private AnimationCurve _cursorClick;
    private bool _isAbleToPlayYouTube;

    /// <summary>
    /// Starts at -2 so even a click at second 0 passes the debounce, since its gap is 2.
    /// </summary>
    private int _curClickTime = -2;

    public bool IsShowInZh;

    void Start()
    {
        if (isHide())
        {
            Destroy(gameObject);
            return;
        }
        InitPlayButton();
        InitAnimData();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Debounce on the whole second since startup. A click is ignored when its second is within
        // 1 of the last accepted one, e.g. a click at second 12 after one at 11.
        int second = (int)Time.realtimeSinceStartup;
        if (Mathf.Abs(second - _curClickTime) <= 1)
        {
            return;
        }
        _curClickTime = second;
        _animLoop.Pause();
        // The curve goes 0 to 1 and back to 0, so over the 0.5 s tween the scale peaks at 1.2
        // times the original midway and ends back at the original.
        transform.DOScale(_originScale * 1.2f, 0.5f).SetEase(_cursorClick).OnComplete(() =>
        {
            if (_isAbleToPlayYouTube)
            {
                if (BabySystem.internetReachability != NetworkReachability.NotReachable)
                {
                    Debug.Log("播放youtube视频");
                    BabySystem.OpenYouTubeWebView();
                }
                else
                {
                    Debug.Log("没网络,不打开youtube");
                    Talmenix.BabyModule.TalmenixController.Instance.ShowMask();
                }
            }
            else
            {
                Debug.Log("播放视频列表");
                BabySystem.PlayVideoList();
            }
            transform.DOScale(_originScale, 0.5f).OnComplete(() => { _animLoop.Play(); });
        });
    }

    void InitPlayButton()
    {
        IsAbleToPlayYoutube();
        _originPos = transform.position;
        _originScale = transform.localScale;
    }

    void InitAnimData()
    {
        // SetRelative makes MoveSpace an offset from the current position, and Yoyo with -1 loops
        // back and forth forever.
        _animLoop = transform.DOMove(MoveSpace, MoveSpeed).SetLoops(-1, LoopType.Yoyo).SetRelative().SetEase(Ease.InOutQuad);
        _cursorClick = new AnimationCurve();
        _cursorClick.AddKey(0f, 0f);
        _cursorClick.AddKey(0.5f, 1f);
        _cursorClick.AddKey(1f, 0f);
    }

    void IsAbleToPlayYoutube()
    {
        if (BabySystem.BABY_IS_AND)
        {
            _isAbleToPlayYouTube = BabySystem.IsAndroidInternationalChannel() || BabySystem.IsA004Internation();
        }
        else if (BabySystem.BABY_IS_IOS)
        {
            // On iOS, any language other than "zh" allows YouTube.
            _isAbleToPlayYouTube = BabySystem.GetLanguage() != "zh";
        }
        else
            _isAbleToPlayYouTube = false;

    }

    private bool isHide()
    {
        // With IsShowInZh set, the button always stays; otherwise it hides only when both
        // international checks fail.
        if (IsShowInZh) return false;

        return ((!BabySystem.IsInternationalChannel()) && (!BabySystem.IsA004Internation()));
    }
}
