using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityScript.Lang;

/// <summary>
/// 继续血量tween效果
/// </summary>
public partial class BloodTweenEff : MonoBehaviour
{
    private float preValue = 0f;

    private float curValue = 0f;

#if BLOODTWEENEFF_UGUI // SetCurValue and SetCurValueEffect are built once, from BloodTweenEff.cs (the NGUI fill drain)
    /// <summary>
    /// Each assignment restarts the tween, because toggling the object off and on fires OnEnable.
    /// </summary>
    public float SetCurValue
    {
        set 
        { 
            preValue = curValue;
            curValue = value;
            
            // Deactivating first makes SetActive(true) trigger OnEnable even when the object was
            // already active.
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }
    }

    public void SetCurValueEffect(float currValue,bool whitePic=true)
    {
    }
#endif
    public void OnEnable()
    {
        // Tweens only the width to curValue. The height is always forced to 45.
        Tweener tween = this.GetComponent<RectTransform>().DOSizeDelta(new Vector2(curValue, 45), 0.5f);
        tween.SetEase(DG.Tweening.Ease.Linear);
        tween.onComplete = () =>
        {
            // preValue matches curValue only after the half-second tween completes.
            preValue = curValue;
        };
    }
    private void OnDestroy()
    {
        preValue = 0;
        curValue = 0;
    }


    public GameObject childMask;
}
