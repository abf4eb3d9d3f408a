/*
 * Component that keeps one string, m_resDir, on its GameObject.
 */
using UnityEngine;

public class UIParam : MonoBehaviour 
{

    public string m_resDir;
}
