// Stands in for NGUI's UIScrollBar (the bar of a scroll view).
public class UIScrollBar : UISlider
{
}
