/*
 * Shows and hides groups of objects when the UIToggle on the same object changes. When it shows an
 * object, it can point a shared UIDragScrollView at that object's scroll view and reset that view
 * to the top or bottom. Awake subscribes Toggle to the toggle's onChange, and Toggle calls Set for
 * each listed object.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Interaction/UIToggledObjectsAddScorllView")]
public class ToggledObjAddScor : MonoBehaviour
{
	public bool isAutoScroll = true;
	public enum AutoScrollType{
		MANUAL,
		AUTO_TOP,
		AUTO_BOTTOM,
	}
	public AutoScrollType autoScroll ;
	public GameObject Items;
	public List<GameObject> mustDeactivate;

    public UIDragScrollView dragScorllView;
	public List<GameObject> activate;
	public List<GameObject> deactivate;

	[HideInInspector][SerializeField] GameObject target;
	[HideInInspector][SerializeField] bool inverse = false;

	void Awake ()
	{
		// The serialized single target is folded into the lists only when both lists are empty;
		// otherwise the target is dropped.
		if (target != null)
		{
			if (activate.Count == 0 && deactivate.Count == 0)
			{
				if (inverse)
					deactivate.Add(target);
				else activate.Add(target);
			}
			else target = null;
		}
		EventDelegate.Add(GetComponent<UIToggle>().onChange, Toggle);
	}

	public void Toggle ()
	{
		bool choice = UIToggle.current.value;

		// mustDeactivate is hidden only when the toggle is checked and the first activate entry is
		// not Items itself. This runs even while the component is disabled.
		if(choice && (Items!=null && activate.Count > 0 && activate[0]!=null && activate[0].GetInstanceID()!= Items.GetInstanceID()))
		{
			for (int i = 0; i < mustDeactivate.Count; ++i) 
			{
				Set(mustDeactivate[i], false);						
			}
		}
				
		if (enabled)
		{
			for (int i = 0; i < activate.Count; ++i)
				Set(activate[i], choice);

			for (int i = 0; i < deactivate.Count; ++i)
				Set(deactivate[i], !choice);
		}
	}

	void Set (GameObject go, bool state)
	{
		if (go != null)
		{
			NGUITools.SetActive(go, state);
			if(state && isAutoScroll && dragScorllView!=null)
			{
				var scv = go.GetComponent<UIScrollView>();
                // Each activated object retargets the drag view, so with several objects the last
                // one wins. If no scroll view is found, scrollView becomes null.
                dragScorllView.scrollView = scv!=null? scv : go.GetComponentInChildren<UIScrollView>();
                if (dragScorllView.scrollView!=null)
                {
					switch(autoScroll)
					{
	                    case AutoScrollType.AUTO_TOP:
	                            dragScorllView.scrollView.relativePositionOnReset = new Vector2(0,0);
	                        break;
	                    case AutoScrollType.AUTO_BOTTOM:
	                            dragScorllView.scrollView.relativePositionOnReset = new Vector2(0,1);
	                        break;
					}
                    dragScorllView.scrollView.ResetPosition();
                }
			}
		}
	}
}
