/// <summary>
/// Two animation tags valued 1 and 2; no member holds 0, so default(AnimationTag) has no name.
/// </summary>
public enum AnimationTag
{
    ScreenShot = 1,
    IdleState = 2
}
