/// <summary>
/// Careers: Begin shares the value 1 with Sword, and Count 6 is one past Broadsword.
/// </summary>
public enum Career
{
    Undefine = 0,
    Begin = 1,
    Sword = 1,
    Nether = 2,
    Cloud = 3,
    Feather = 4,
    Broadsword = 5,
    Count = 6
}
