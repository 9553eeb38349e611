/*
 * Shows a modal message panel over the full screen with a title, a message, an OK button and an
 * optional Cancel button. Each constructor registers the dialog as a touch observer, and pressing
 * a button or destroying the layer removes it again. Pressing OK raises OKOperation and then
 * CancelWarningDialog, so the cancel handler is the close path for both buttons. On Android the
 * back key acts as Cancel when a cancel button is shown, and as OK otherwise.
 */
using System;
using System.Text;
using UnityEngine;

public class WarningDialog : UILayer
{
    private const int kWarningDialogWidth = 512;
    private const int kWarningDialogHeight = 322;
    private const float kBorderSize = 20.0f;

	public event System.EventHandler CancelWarningDialog;
    public event System.EventHandler OKOperation;

    public bool isWaiting = false;

	/// <summary>
	/// Panel rect of 512 by 322 at (128,351); mRect covers the whole screen instead.
	/// </summary>
	private Rect mlRect;
    private Rect mrFullScreenRect;

    private bool _needCancelButton;
    private string msTitle;
    private string msMessage;
    private string tButtonOKText;
    private string tButtonCancelText;
    private float mfTimer;
    private bool mbStartToClose;
    private bool mbStartToGoToGame;
    private Color textColor = new Color(0.45882353f, 0.101960786f, 0f);

	/// <summary>
	/// Uses the localized OK and Cancel button texts.
	/// </summary>
	public WarningDialog(string _title, string _message)
	{
		mlRect = new Rect(128, 351, kWarningDialogWidth, kWarningDialogHeight);
		mrFullScreenRect = new Rect(0, 0, CommonData.kSCREEN_WIDTH, CommonData.kSCREEN_HEIGHT);

		mRect = mrFullScreenRect;

		msTitle = _title;
		msMessage = _message;

		mbStartToClose = false;
		mbStartToGoToGame = false;

		mLayerID = 5;
		mfTimer = 0.0f;

        tButtonOKText  = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BUTTON_OK);
        tButtonCancelText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BUTTON_CANCEL);

        TouchEventManager.GetInstance().AddObserver(this);
	}

    /// <summary>
    /// Same setup, but with a caller-supplied OK text.
    /// </summary>
    public WarningDialog(string _title, string _message, string _okButtonText)
    {
        mlRect = new Rect(128, 351, kWarningDialogWidth, kWarningDialogHeight);
        mrFullScreenRect = new Rect(0, 0, CommonData.kSCREEN_WIDTH, CommonData.kSCREEN_HEIGHT);

        mRect = mrFullScreenRect;

        msTitle     = _title;
        msMessage   = _message;

        mLayerID = 5;
        mfTimer = 0.0f;
        mbStartToClose = false;
        mbStartToGoToGame = false;

        tButtonOKText = _okButtonText;
        tButtonCancelText = ResourceManager.Instance.GetString(RESOURCE_IDS.IDS_BUTTON_CANCEL);

        TouchEventManager.GetInstance().AddObserver(this);
    }


    /// <summary>
    /// Write-only; if it is left unset, the dialog shows only the OK button.
    /// </summary>
    public bool HasCancelButton
    {
        set
        {
            _needCancelButton = value;
        }
    }
	public override void OnDraw(Rect parentRect,Vector2 v2Offset)
	{
		PlatformUtility.GUI_DrawTexture(mlRect, ResourceManager.Instance.ShopOverlayTexture);

		float fy = mlRect.y + 10;
		float fx = mlRect.x;

        GUIStyle titleFont = new GUIStyle(GUI.skin.GetStyle("StoreItemSubTitle"));
        titleFont.alignment = TextAnchor.UpperCenter;
        Vector2 titleSize = titleFont.CalcSize(new GUIContent(msTitle));
        titleFont.normal.textColor = textColor;

        titleFont.font = PlatformUtility.LoadFont(8, 24, 40);

        PlatformUtility.GUI_Label(new Rect((mlRect.x + 40), fy+50, mlRect.width-80, titleSize.y*2),
                            msTitle, titleFont);

        // The message starts below the title, lower by twice the title's measured height plus 10.
        fy += titleSize.y*2 + 10;

        GUIStyle tFont = new GUIStyle(GUI.skin.GetStyle("StoreItemDetail"));
        tFont.alignment = TextAnchor.UpperCenter;
        tFont.font = PlatformUtility.LoadFont(10, 20, 40);
        tFont.normal.textColor = textColor;


        PlatformUtility.GUI_Label(new Rect(fx+ kBorderSize, fy + 50, mlRect.width-40, mlRect.height), msMessage, tFont);


		// While waiting, the title and message are shown without buttons, and the back key is
		// ignored as well.
		if(isWaiting)
		{
			return;
		}

		GUIStyle buyFont = new GUIStyle(GUI.skin.GetStyle("BuyButtonStyle"));
		buyFont.normal.background = ResourceManager.Instance.BuyButtonTexture;
		buyFont.normal.textColor = CommonData.kBrown;
		buyFont.font = PlatformUtility.LoadFont(10, 24, 40);
		buyFont.active.textColor = new Color(1,0,0);
		buyFont.active.background = ResourceManager.Instance.BuyButtonTexture;

		float fDialogWidth = mlRect.width;

		// Draw Cancel button
		if(_needCancelButton)
		{
            // The Cancel button is centred on the left quarter of the panel: with the panel at x
            // 128 it spans 163 to 349, with its top 91 pixels above the panel's bottom.
            if ( (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape)) 
                || PlatformUtility.GUI_Button(new Rect((fx + fDialogWidth / 4) - 93, mlRect.y + mlRect.height - 91, 186, 65)
										, tButtonCancelText, buyFont))
			{
                
                AudioManager.Instance.PlayEffect("ButtonCancel");
                TouchEventManager.GetInstance().RemoveObserver(this);
                CancelWarningDialog.Invoke(this, new EventArgs());
			}
            
			// When a cancel button is present, the OK button's area shrinks to the right half.
			fDialogWidth -= (mlRect.width / 2);
			fx += mlRect.width / 2;
		}


		// OK is centred in the remaining area: at x 419 beside a cancel button, or at x 291 when
		// it stands alone.
		if( PlatformUtility.GUI_Button(new Rect((fx + fDialogWidth / 2) - 93, mlRect.y + mlRect.height - 91, 186, 65)
                , tButtonOKText, buyFont) 
            || (!_needCancelButton && Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape)))
		{
            AudioManager.Instance.PlayEffect("ButtonOK");
            TouchEventManager.GetInstance().RemoveObserver(this);
            // Both events are null-checked here, so OK works with no subscribers.
            if (null != OKOperation)
            {
                OKOperation.Invoke(this, new EventArgs());
            }
            if (null != CancelWarningDialog)
            {
                CancelWarningDialog.Invoke(this, new EventArgs());
            }
		}
	}

	public override void OnProcess()
	{

	}

    public override void OnDestroy()
    {
        TouchEventManager.GetInstance().RemoveObserver(this);
        base.OnDestroy();
    }
}
