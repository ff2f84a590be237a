/// <summary>
/// Water quality levels, declared from High down but valued from Low 0 up to High 2.
/// </summary>
public enum WaterQuality
{
    High = 2,
    Medium = 1,
    Low = 0,
}
