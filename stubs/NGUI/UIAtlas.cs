// Stands in for NGUI's UIAtlas (a sprite atlas: its material).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial { get; set; }
}
