/*
 * The area a skill covers. Numbered from 0 in this order; the data files use these numbers.
 */
public enum _TargetArea
{
    Normal,
    Self,
    Line,
}
