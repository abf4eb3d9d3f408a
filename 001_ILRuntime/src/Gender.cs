/// <summary>
/// Gender codes: Undefine is -1, and 0 means Female.
/// </summary>
public enum Gender
{
    Undefine = -1,
    Female = 0,
    Male = 1
}
