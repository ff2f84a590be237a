// Stands in for NGUI's UIDrawCall (the batch a widget is drawn in: its render queue).
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public int renderQueue = 3000;
}
