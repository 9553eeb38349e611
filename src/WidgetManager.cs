/*
 * Issues widget ids from a counter starting at 0 and keeps the ids that are still live in a list.
 * Widget's constructor takes an id here and its finalizer removes it. Ids are never reused,
 * because the counter only grows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------------------------------------
public class WidgetManager
{
    private int mWidgetIDAutoCounter;
    private ArrayList mArrayOfWidgets;

    static private WidgetManager mInstance;

    public WidgetManager()
    {
        
    }

    static public WidgetManager GetInstance()
    {
        if( mInstance == null)
        {
            mInstance = new WidgetManager();
            // The public constructor leaves the list null, so only the instance built here can
            // issue ids.
            mInstance.mArrayOfWidgets = new ArrayList();
            mInstance.mWidgetIDAutoCounter = 0;
        }

        return mInstance;
    }


    void ReleaseWidgetManager()
    {
        mArrayOfWidgets.Clear();
        mArrayOfWidgets = null;
    }

    
    public int CreateNewWidgetID()
    {
        int returnValue = mWidgetIDAutoCounter++;

        mArrayOfWidgets.Add(returnValue);

        return returnValue;
    }

    public void RemoveWidget(int aWidgetID)
    {
        // Removes the id by value, since boxed ints compare by value.
        mArrayOfWidgets.Remove(aWidgetID);
    }


}
