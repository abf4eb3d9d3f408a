/*
 * Turns on the base class's fading: on awake it requires a named alpha materials cache and, only
 * if one comes back, creates the interpolator and preserves the cache.
 */
using UnityEngine;
using SolriTra;

[ExecuteInEditMode]
public class WingFadeAnimationController: WingAnimationController
{    
    protected override void OnAwake()
    {
        base.OnAwake();
        
        var cache = PelroTo.BaseMaterialsCache.Require(this.gameObject, "IxriNix.ArcReactor.Gfx.PropAlphaMaterialsCache", null);
        if(cache != null)
        {
            m_alphaModifier = new MathEx.Interpolator_Linear();
            m_materialsCache = cache;
            cache.managed = false; // 外部托管
            cache.Preserve();
        }
    }

}
