/*
 * Tags GameObjects with one UserTag held in a component. AddTag swaps a tag in and DeleteTag
 * removes matching tags; both return false for a null object.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class ScriptCustomTag : NGUIMonoBehaviour {
    public enum UserTag
    {
        None,
        UITexture,
    }

    [HideInInspector]
    [SerializeField]
    UserTag userTag;

    public static bool AddTag(GameObject go, UserTag tag)
    {
        if (go == null)
            return false;

        ScriptCustomTag[] comps = go.GetComponents<ScriptCustomTag>();
        if (comps != null)
        {
            for (int i = 0; i < comps.Length; i++)
            {
                if (comps[i].userTag == tag)
                {
                    // Removal is immediate, so the GetComponent call below no longer sees the
                    // destroyed component.
                    GameObject.DestroyImmediate(comps[i], true);
                }
            }
        }

        // A component holding a different tag is reused and its tag overwritten rather than a
        // second component being added.
        ScriptCustomTag addTag = go.GetComponent<ScriptCustomTag>();
        if (addTag == null)
            addTag = go.AddComponent<ScriptCustomTag>();
        addTag.userTag = tag;

        return true;
    }

    public static bool DeleteTag(GameObject go, UserTag tag)
    {
        if (go == null)
            return false;

        bool isModify = false;
        ScriptCustomTag[] comps = go.GetComponents<ScriptCustomTag>();
        if (comps != null)
        {
            // Walks backward over the fetched array and returns true only if at least one match
            // was destroyed.
            for (int i = comps.Length - 1; i >= 0; i--)
            {
                if (comps[i].userTag == tag)
                {
                    GameObject.DestroyImmediate(comps[i], true);

                    isModify = true;
                }
            }
        }

        return isModify;
    }
}
