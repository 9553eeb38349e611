/*
 * Pairs a display string with the rectangle the text box occupies.
 */
using UnityEngine;

public class TextBoxWidget : GenericWidget
{
    public string mText;

    public TextBoxWidget(string aString,
                        Rect aRect)
    {
        mText = aString;
        mRect = aRect;
    }
}
