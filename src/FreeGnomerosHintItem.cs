/*
 * Shows a full-screen modal hint on the top UI layer: a dark overlay, a centred plank with wrapped
 * hint text and a moneybag image, and a close button. The constructor fixes every rectangle in a
 * 768×1024 layout, registers for touches and opens a draw group. OnDraw ends that group around its
 * own drawing and reopens it afterwards. OnProcess drives a fade-in, normal, fade-out cycle on a
 * one-second timer, and OnDraw turns that timer into alpha. The close button, or Escape on
 * Android, starts the fade-out; when it finishes, the dialog raises CloseHintDialog, ends the draw
 * group and unregisters from touches.
 */
using UnityEngine;
using System;

public class FreeGnomerosHintItem : UILayer
{
    /// <summary>
    /// Share of the plank height given to the moneybag band at the bottom; the text gets the
    /// remaining 40% at the top.
    /// </summary>
    private const float kfMoneybagHeightPerc = 0.6f;
    private const float kfMoneybagHeightOffset = -40.0f;
    /// <summary>
    /// Factor by which the close button's hit area is enlarged about its centre; 2 doubles both
    /// width and height.
    /// </summary>
    private const float kfTouchableScale = 2.0f;

    /// <summary>
    /// Centred in the 768×1024 layout, this puts the plank at x = (768-660)/2 = 54 and y =
    /// (1024-580)/2 = 222.
    /// </summary>
    private Vector2 kPlankSize = new Vector2(660, 580);

    private Vector2 kMoneybagTextureSize = new Vector2(290, 288);

    /// <summary>
    /// Horizontal inset of the hint text from each side of the plank, wider on small screens.
    /// </summary>
    private static float kfTextToBoardEdgeMargin
    {
        get
        {
            if (PlatformUtility.IsSmallScreen())
            {
                return 80.0f;
            }
            return 60.0f;
        }
    }

    private string tsFreeGnomerosHintText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_FREE_GNOMEROS_HINT);

    private Vector2 CancelBtnOffset = new Vector2( -30, 20);

    /// <summary>
    /// Raised from OnProcess once the fade-out timer reaches zero.
    /// </summary>
    public event EventHandler CloseHintDialog;


    private Texture2D maMoneyBag;
    private Texture2D mBackgroundPanelTexture;
    private Rect mlRect;

    GUIStyle _mrefFreeHintStyle;
    private GUIStyle mrefFreeHintStyle
    {
        get
        {
            if (_mrefFreeHintStyle == null)
            {
                _mrefFreeHintStyle = new GUIStyle(GUI.skin.GetStyle("AchievementDesp"));
                _mrefFreeHintStyle.wordWrap = true;
                _mrefFreeHintStyle.font = PlatformUtility.LoadFont(12, 20, 40);
                _mrefFreeHintStyle.normal.textColor = new Color(141f/255f, 91f/255f, 15f/255f);
                _mrefFreeHintStyle.alignment = TextAnchor.MiddleCenter;
            }
            return _mrefFreeHintStyle;
        }
    }

    private Rect mlHintTextRect;
    private Rect mlMonebagRect;
    private Rect mrFullScreenRect;
    private Rect mrCloseButtonRect;
    private Rect mrCloseButtonTouchableRect;
    /// <summary>
    /// True while the dialog holds the draw group opened in the constructor; cleared when the
    /// fade-out completes, so OnDraw stops ending and reopening it.
    /// </summary>
    private bool mbDisableOtherDrawloop;

    private Texture2D mOverlayTexture;
    /// <summary>
    /// Length in seconds of both fades; mfDuration counts up to it during fade-in and down from it
    /// during fade-out.
    /// </summary>
    private const float kaFadeoutTimer = 1;
    private float mfDuration;

    enum E_STATE_HINT
    {
        E_STATE_FADEIN,
        E_STATE_NORMAL,
        E_STATE_FADEOUT
    }
    E_STATE_HINT meState;

    /// <summary>
    /// Scratch colour: the current GUI colour's RGB with the fade alpha, applied only during the
    /// fades.
    /// </summary>
    private Color mfColorRef;

    public FreeGnomerosHintItem()
    {
        maMoneyBag = PlatformUtility.ResourceLoadForPlatform("FE/store_500gnomeros") as Texture2D;
        mBackgroundPanelTexture = PlatformUtility.ResourceLoadForPlatform("FE/Overlay-bg") as Texture2D;
        Rect _rForRect = new Rect(0, 0, 768, 1024);
        mRect = _rForRect;

        mLayerID = (int)E_UI_LAYER.E_UI_LAYER_TOP;

        // A 1×1 dark, mostly opaque texture, stretched over the whole layout rect to dim what lies
        // behind.
        mOverlayTexture = new Texture2D(1, 1);
        mOverlayTexture.SetPixel(0,0, new Color(0.1f, 0.1f, 0.1f, 0.9f));
        mOverlayTexture.Apply();

        mlRect = new Rect((768 - kPlankSize.x) / 2, (1024 - kPlankSize.y) / 2, kPlankSize.x, kPlankSize.y);
        // With the 60 margin: x = 54+60 = 114, width = 660-120 = 540, height = 580×0.4 = 232. This
        // covers the top part of the plank.
        mlHintTextRect = new Rect(mlRect.x + kfTextToBoardEdgeMargin, mlRect.y, mlRect.width - kfTextToBoardEdgeMargin * 2, mlRect.height * (1 - kfMoneybagHeightPerc));
        if (PlatformUtility.IsSmallScreen())
        {
            mlHintTextRect.y += 40;
        }
        // Centres the 290×288 bag horizontally on the plank and vertically in the lower band, then
        // raises it by 40: x = 54+330-145 = 239, y = 222-40+232+174-144 = 444.
        mlMonebagRect = new Rect(mlRect.x + mlRect.width / 2 - kMoneybagTextureSize.x / 2,
                                 mlRect.y + kfMoneybagHeightOffset + mlRect.height * (1 - kfMoneybagHeightPerc) + mlRect.height * kfMoneybagHeightPerc/2 -kMoneybagTextureSize.y / 2,
                                 kMoneybagTextureSize.x,
                                 kMoneybagTextureSize.y);
        // Right-aligned to the plank: x = 54+660-width-30 and y = 222+20 = 242.
        mrCloseButtonRect = new Rect(mlRect.x + mlRect.width - ResourceManager.kCancelButtonTextureWidth + CancelBtnOffset.x,
                                     mlRect.y  + CancelBtnOffset.y,
                                     ResourceManager.kCancelButtonTextureWidth,
                                     ResourceManager.kCancelButtonTextureHeight);

        // Same centre as the button at twice the size, so the tappable area reaches half a button
        // beyond each edge.
        mrCloseButtonTouchableRect = new Rect(mrCloseButtonRect.x + mrCloseButtonRect.width/2 - mrCloseButtonRect.width*kfTouchableScale/2,
                                              mrCloseButtonRect.y + mrCloseButtonRect.height/2 - mrCloseButtonRect.height*kfTouchableScale/2,
                                              mrCloseButtonRect.width * kfTouchableScale,
                                              mrCloseButtonRect.height * kfTouchableScale);
        // Touch registration and the open draw group last until the fade-out completes in
        // OnProcess, which undoes both.
        TouchEventManager.GetInstance().AddObserver(this);
        mbDisableOtherDrawloop = true;
        PlatformUtility.BeginDrawGroup(true);
        mfDuration = 0.0f;
        meState = E_STATE_HINT.E_STATE_FADEIN;
    }

    public override void OnDraw(Rect parentRect, Vector2 v2Offset)
    {
        // Ends the group left open by the constructor or by the previous frame, so this dialog
        // draws outside it; the matching Begin runs at the end of OnDraw.
        if (mbDisableOtherDrawloop)
        {
            PlatformUtility.EndDrawGroup();
        }
        // Outside fade-in, the overlay and plank are drawn opaque before any fade colour is set,
        // so during fade-out only the text and moneybag fade.
        if (meState != E_STATE_HINT.E_STATE_FADEIN)
        {
            PlatformUtility.GUI_DrawTexture(mRect, mOverlayTexture);
            PlatformUtility.GUI_DrawTexture(mlRect, mBackgroundPanelTexture);
        }

        Color _prevColor = GUI.color;
        // Alpha is mfDuration / 1 s, clamped by Lerp. At 0.25 s into the fade-in it is 0.25; the
        // fade-out starts with mfDuration at 1, so alpha starts at 1 and falls.
        if (meState != E_STATE_HINT.E_STATE_NORMAL)
        {
            mfColorRef.r = _prevColor.r;
            mfColorRef.g = _prevColor.g;
            mfColorRef.b = _prevColor.b;
            mfColorRef.a = Mathf.Lerp(0.0f, 1.0f, mfDuration / kaFadeoutTimer);
            GUI.color = mfColorRef;
        }
        // During fade-in the overlay and plank are drawn here instead, after the faded colour is
        // applied, so they fade in with the text.
        if (meState == E_STATE_HINT.E_STATE_FADEIN)
        {
            PlatformUtility.GUI_NonGraphicalDrawTexture(mRect, mOverlayTexture);
            PlatformUtility.GUI_NonGraphicalDrawTexture(mlRect, mBackgroundPanelTexture);
        }
        PlatformUtility.GUI_Label(mlHintTextRect, tsFreeGnomerosHintText, mrefFreeHintStyle);
        PlatformUtility.GUI_NonGraphicalDrawTexture(mlMonebagRect, maMoneyBag);
        // Restores the caller's colour, so the close button is always drawn opaque.
        GUI.color = _prevColor;

        PlatformUtility.GUI_NonGraphicalDrawTexture(mrCloseButtonRect, ResourceManager.Instance.CancelButtonTexture);
        // The button and the Escape key are checked only in the normal state, so neither can fire
        // during a fade.
        if (meState == E_STATE_HINT.E_STATE_NORMAL)
        {
            if (meState != E_STATE_HINT.E_STATE_FADEOUT)
            {
                if (PlatformUtility.GUI_Button(mrCloseButtonTouchableRect, string.Empty) ||
                    (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape)))
                {
                    AudioManager.Instance.PlayEffect("ButtonCancel");
                    CloseDialog();
                }
            }
        }
        if (mbDisableOtherDrawloop)
        {
            PlatformUtility.BeginDrawGroup(true);
        }
    }

    /// <summary>
    /// Starts the fade-out from full alpha; the actual close happens in OnProcess when the timer
    /// runs out.
    /// </summary>
    private void CloseDialog()
    {
        meState = E_STATE_HINT.E_STATE_FADEOUT;
        mfDuration = kaFadeoutTimer;
    }
    public override void OnProcess()
    {
        switch (meState)
        {
            case E_STATE_HINT.E_STATE_FADEIN:
                mfDuration += Time.deltaTime;
                // The state changes on the first frame after more than one second has passed.
                if (mfDuration > kaFadeoutTimer)
                {
                    meState = E_STATE_HINT.E_STATE_NORMAL;
                }
                break;
            case E_STATE_HINT.E_STATE_FADEOUT:
                mfDuration -= Time.deltaTime;
                if (mfDuration <= 0)
                {
                    // Listeners are notified before the draw group is ended and the touch
                    // registration is removed.
                    if (CloseHintDialog != null)
                    {
                        CloseHintDialog(this, new EventArgs());
                    }
                    PlatformUtility.EndDrawGroup();
                    mbDisableOtherDrawloop = false;
                    TouchEventManager.GetInstance().RemoveObserver(this);
                }
                break;
            case E_STATE_HINT.E_STATE_NORMAL:
            default:
                break;
        }
        base.OnProcess();
    }

    public override void OnDestroy()
    {
        maMoneyBag = null;
        mBackgroundPanelTexture = null;
        if (mOverlayTexture != null)
        {
            mOverlayTexture = null;
        }
        base.OnDestroy();
    }
}
