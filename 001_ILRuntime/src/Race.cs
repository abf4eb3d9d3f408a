/// <summary>
/// Races: Begin shares the value 1 with Youth, then Girl is 2, Uncle 3 and Count 4.
/// </summary>
public enum Race
{
    Undefine = 0,
    Begin = 1,
    Youth = 1,
    Girl,
    Uncle,
    Count
}
