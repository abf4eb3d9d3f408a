/// <summary>
/// Toolbar placement for a web view, at the top or bottom.
/// </summary>
public enum UniWebViewToolbarPosition
{
	Top = 0,
	Bottom = 1,
}

public enum UniWebViewTransitionEdge
{
	None = 0,
	Top = 1,
	Left = 2,
	Bottom = 3,
	Right = 4,
}
