/*
 * Forwards messages to Unity's Debug.Log, filtered by a level threshold in CommonData; the
 * one-argument overloads tag their message with CommonData.MINIMUM_DEBUG_LEVEL and pass it to the
 * level-taking overloads.
 */
using System;
using UnityEngine;

public class DebugLogger
{
    public DebugLogger() { }

    public static void DEBUG_INFO(string debug_info)
    {
        DEBUG_INFO(CommonData.MINIMUM_DEBUG_LEVEL, debug_info);
    }

    public static void DEBUG_INFO(System.Object debugobj)
    {
        DEBUG_INFO(CommonData.MINIMUM_DEBUG_LEVEL, debugobj);
    }

    public static void DEBUG_INFO(E_DEBUG_LEVEL _level, string debug_info) 
    {
        // A message is printed only when its level is at or above the configured DEBUG_LEVEL, so
        // raising DEBUG_LEVEL silences the lower levels.
        if (CommonData.DEBUG_LEVEL <= _level)
        {
            Debug.Log(debug_info);
        }
    }

    public static void DEBUG_INFO( E_DEBUG_LEVEL _level, System.Object debugObject) 
    {
        if (CommonData.DEBUG_LEVEL <= _level)
        {
            Debug.Log(debugObject);
        }
    }

    public static GameObject DebugDropSphere(string name, Vector3 pos, Quaternion rot)
    {
        return null;
    }
}
