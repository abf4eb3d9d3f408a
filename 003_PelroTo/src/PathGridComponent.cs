using UnityEngine;

/// <summary>
/// Component holding a path grid's settings; PathGrid is laid at the object's position on Awake
/// and again by whoever changes the settings.
/// </summary>
public class PathGridComponent : MonoBehaviour
{
	public int m_numberOfRows = 10;
	public int m_numberOfColumns = 10;
	public float m_cellSize = 1f;
	public int m_version;
	public bool m_debugShow = true;

	private SimpleAI.Grid m_grid = new SimpleAI.Grid();

	public SimpleAI.Grid PathGrid { get { return m_grid; } }

	void Awake()
	{
		m_grid.Awake(transform.position, m_numberOfRows, m_numberOfColumns, m_cellSize, m_debugShow);
	}
}
