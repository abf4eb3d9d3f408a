/// <summary>
/// Typewriter states numbered 0 to 5, with None at the default value 0.
/// </summary>
public enum TypeWriterState
{
    None = 0,
    Typing = 1,
    TypeDone = 2,
    Delaying = 3,
    DelayDone = 4,
    DelayClose = 5
}
