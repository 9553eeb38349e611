/*
 * Base type for anything TouchEventManager can deliver touches to. It carries a rect, a layer,
 * enabled and visible flags, and mTouchIndex, the finger id that currently holds it or -1. Each
 * instance takes a fresh id from WidgetManager on construction and gives the id back when it is
 * finalized. Static helpers format numbers and split text into two lines.
 */
using UnityEngine;

public abstract class Widget
{
    public int mWidgetID;
    public Rect mRect;
    public int mLayerID;
    // should not be touched at all
    public int mTouchIndex;

    protected bool mIsEnabled;
    protected bool mIsVisible;

    public Widget()
    {
        int widgetID = WidgetManager.GetInstance().CreateNewWidgetID();

        mWidgetID = widgetID;

        mIsEnabled = true;
        mIsVisible = true;

        // Starting at -1 marks the widget free, so the manager's search can pick it.
        mTouchIndex = -1;
    }

    public virtual void OnDestroy()
    {
    }
    ~Widget()
    {
        // Runs on garbage collection, not on OnDestroy, so the id stays listed until the object is
        // collected.
        WidgetManager.GetInstance().RemoveWidget(mWidgetID);
    }

    private bool HitTest(Vector2 aTouchPosition)
    {
        bool returnValue = false;

        if (mRect.Contains(aTouchPosition) == true)
        {
            returnValue = true;
        }

        return returnValue;
    }

    public virtual void OnTouchPressed(Vector2 aTouchPosition)
    {
    }

    public virtual void OnTouchHold(Vector2 aTouchPosition)
    {
    }

    public virtual void OnTouchReleased(Vector2 aTouchPosition)
    {
    }

    public virtual void OnFocussed()
    {
    }

    public virtual void onOutofFocus()
    {
    }

    public virtual void Show()
    {
        mIsVisible = true;
    }

    public virtual void Hide()
    {
        mIsVisible = false;
    }

    public virtual void Enable()
    {
        mIsEnabled = true;
        // Enabling or disabling frees the widget from any finger, so the next press can pick it
        // again.
        mTouchIndex = -1;
    }

    public virtual void Disable()
    {
        mIsEnabled = false;
        mTouchIndex = -1;
    }

    public virtual void EnableAndShow()
    {
        Enable();
        Show();
    }

    public virtual void DisableAndHide()
    {
        Disable();
        Hide();
    }

    public virtual bool IsEnabled()
    {
        return mIsEnabled;
    }
    
    public virtual bool IsVisible()
    {
        return mIsVisible;
    }

    // format number
    public static string NumberFormat(int _number)
    {
        // The formats use grouped digit placeholders: 1234567 gives 1,234,567 and 1500 gives
        // 1,500, using the current culture's group separator. Negative numbers and values under
        // 1000 fall through to plain ToString.
        if (_number >= 1000000) // million
        {
            return string.Format("{0:0,000,000}", _number );
        }
        else if (_number >= 1000 && _number < 1000000) // thousands
        {
            return string.Format("{0:0,000}", _number);
        }

        return _number.ToString();
    }

    public static string NumberFormat(float _number)
    {
        // Always two decimals, rounded: 3.14159 gives 3.14.
        return string.Format("{0:0.00}", _number);
    }

    //insert a line break in the middle of the string
    public static string SplitLines(string content)
    {
        string result = string.Empty;
        string[] splitted = content.Split(' ');

        // The first line takes one word more than half: five words give halfWay 3, so "a b c d e"
        // becomes "a b c" and "d e".
        int halfWay = (splitted.Length / 2) + 1;

        // With two or fewer words there is nothing to split, and the text is returned unchanged.
        if (halfWay >= splitted.Length) // tiny text
        {
            return content;
        }

        int i = 0;
        for (; i < halfWay; i++)
        {
            if (i > 0)
            {
                result += " ";
            }
            result += splitted[i];
        }

        result += "\n";

        for (; i < splitted.Length; i++)
        {
            // No space goes before the first word of the second line, since i equals halfWay
            // there.
            if (i > halfWay)
            {
                result += " ";
            }
            result += splitted[i];
        }

        return result;
    }

}
