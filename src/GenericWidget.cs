/*
 * Plain data holders for an on-screen rectangle and alpha, which ImageAnimator moves and fades.
 */
using UnityEngine;

public class GenericWidget
{
    public Rect mRect;
    public float mAlphaValue;
}

public class Image2DWidget : GenericWidget
{
    public Texture2D mTexture;
    
    public Image2DWidget(Texture2D aTexture, Rect aRect)
    {
        mTexture = aTexture;
        mRect = aRect;
    }
}
