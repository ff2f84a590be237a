// Stands in for NGUI's UIBasicSprite (the base of sprites and textures).
using UnityEngine;

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally }

    [SerializeField] protected Flip mFlip = Flip.Nothing;

    public Flip flip
    {
        get { return mFlip; }
        set { mFlip = value; }
    }
}
