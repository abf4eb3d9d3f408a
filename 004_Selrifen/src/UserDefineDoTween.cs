/*
 * Plays an entrance tween on its object, chosen by type. OnAwake records the resting position or
 * scale, and when autoPlay is set it calls ResetPlay, which jumps to an offset start state and
 * tweens back to the recorded value over 0.5 seconds. AlphaZeroToOne records nothing and fades the
 * object's panel or widget in.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// /这个效果控制加到对象的身上，自动播放动画
/// </summary>
public class UserDefineDoTween : NGUIMonoBehaviour
{
    public DoTweenType type;
    public bool autoPlay = true;
    /// <summary>
    /// Resting state captured once in OnAwake; replays always tween back to it, even when called
    /// mid-tween.
    /// </summary>
    private Common.SValue value;

    protected override void OnAwake()
    {
        switch (type)
        {
            case DoTweenType.OpenPanel:
                value = Common.SValue.Writer<Vector3>.invoke(transform.localPosition);
                break;
            case DoTweenType.PageBtnShow:
                value = Common.SValue.Writer<Vector3>.invoke(transform.localPosition);
                break;
            case DoTweenType.ScaleZeroToOne:
                value = Common.SValue.Writer<Vector3>.invoke(transform.localScale);
                break;
        }

        if (autoPlay)
        {
            ResetPlay();
        }
    }

    private void OpenPanelFunc()
    {
        Vector3 v = value.ToVector3();
        float targetX = v.x;
        // Starts one screen width to the right; e.g. x 0 on a 1280-wide screen starts at 1280 and
        // slides to 0.
        v.x = v.x + Screen.width;
        transform.localPosition = v;
        Tweener tweener = transform.DOLocalMoveX(targetX, 0.5f);
        if (tweener != null)
        {
            tweener.SetEase(Ease.OutCubic);
            tweener.Play();

        }
    }
    private void PageBtnShowFunc()
    {
        Vector3 v = value.ToVector3();
        float targetX = v.x;
        // Starts 150 units left of rest and waits 0.5 seconds before moving.
        v.x = v.x - 150f;
        transform.localPosition = v;
        Tweener tweener = transform.DOLocalMoveX(targetX, 0.5f);
        if (tweener != null)
        {
            tweener.SetEase(Ease.OutCubic);
            tweener.SetDelay(0.5f);
            tweener.Play();
        }
    }

    private void ScaleZeroToOneFunc()
    {
        Vector3 v = value.ToVector3();
        // Grows from zero to the recorded scale; OutBack overshoots slightly before settling.
        transform.localScale = Vector3.zero;
        Tweener tweener = transform.DOScale(v, 0.5f);
        if (tweener != null)
        {
            tweener.SetEase(Ease.OutBack);
            tweener.Play();
        }

    }

    private void AlphaZeroToOneFunc()
    {
        Tweener tweener = null;
        // A panel is preferred over a widget; if the object has neither, nothing plays.
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.alpha = 0f;
            tweener = panel.DOFade(1f, 0.5f);
        }
        else
        {
            UIWidget widget = this.gameObject.GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.alpha = 0f;
                tweener =  widget.DOFade( 1f, 0.5f);
            }
        }

        if (tweener != null)
        {
            tweener.SetEase(Ease.InOutSine);
            tweener.Play();
        }
    }

    /// <summary>
    /// Public so the effect can be replayed; a type with no case here does nothing.
    /// </summary>
    public void ResetPlay()
    {
        switch (type)
        {
            case DoTweenType.OpenPanel:
                OpenPanelFunc();
                break;
            case DoTweenType.PageBtnShow:
                PageBtnShowFunc();
                break;
            case DoTweenType.ScaleZeroToOne:
                ScaleZeroToOneFunc();
                break;
            case DoTweenType.AlphaZeroToOne:
                AlphaZeroToOneFunc();
                break;
        }
    }
}
