/*
 * Moves a thumb transform to the leading edge of a filled sprite whenever the sprite changes, so a
 * drag handle follows the fill amount.
 */
using UnityEngine;

/// <summary>
/// 主要处理拖动条
/// </summary>
[RequireComponent(typeof(UISprite))]
public class SpriteFillAmountThumb : NGUIMonoBehaviour {

	public Transform thumb;
	public Vector3 thumbOffset = Vector3.zero;
	UISprite sprite;

	protected override void OnAwake ()
	{
		sprite = GetComponent<UISprite>();
		if(sprite!=null){
			// Assigning replaces any handler already set on onChange.
			sprite.onChange  = (()=>{
				if(thumb!=null){
					var localPosition = Vector3.zero;
					if(sprite.fillDirection == UIBasicSprite.FillDirection.Horizontal || 
						sprite.fillDirection == UIBasicSprite.FillDirection.HorizontalSliced){
						// The position is the fill edge relative to the widget origin. With width
						// 200 and fill 0.25, a left pivot (offset 0) gives x 50 and a centred
						// pivot (offset 0.5) gives -50. Radial directions return without moving
						// the thumb.
						localPosition.x = (sprite.fillAmount - sprite.pivotOffset.x) * sprite.width;
					} else if(sprite.fillDirection == UIBasicSprite.FillDirection.Vertical ){
						localPosition.y = (sprite.fillAmount - sprite.pivotOffset.y) * sprite.height;
					} else {
						return;
					}					
					localPosition += thumbOffset;
					thumb.localPosition = localPosition;
				}
			});
		}
	}

}
