using UnityEngine;

/// <summary>
/// 
/// Base class for gesture recognizers that measure variations in a gesure using
/// the average of two or more simultaneous finger touches.
/// Examples include a simple Pan gesture made with two fingers, Pinch and Twist
/// gestures, and any other gesture using the average of two fingers or more.
/// </summary>
public abstract class AveragedGestureRecognizer : GestureRecognizer
{
	/// <summary>
	/// The number of fingers required to start this gesture
	/// </summary>
	public int RequiredFingerCount = 1;
	
	protected override int GetRequiredFingerCount()
	{
		return RequiredFingerCount;
	}
	
	/// <summary>
	/// Start position of the gesture, averaged across all fingers
	/// </summary>
	public Vector2 StartPosition
	{
		// These are zero until a subclass sets them, and they are read-only from outside.
		get { return startPos; }
		protected set { startPos = value; }
	}

	/// <summary>
	/// Current position of the gesture, averaged across all fingers
	/// </summary>
	public Vector2 Position
	{
		get { return pos; }
		protected set { pos = value; }
	}
	
	Vector2 startPos = Vector2.zero;
	Vector2 pos = Vector2.zero;
}
