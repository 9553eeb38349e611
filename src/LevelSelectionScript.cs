using UnityEngine;

/// <summary>
/// Level selection screen; every callback is empty.
/// </summary>
public class LevelSelectionScript : MonoBehaviour
{
    public GUISkin gSkin;
    void Awake()
    {
        // Turns off the GUILayout pass for OnGUI.
        useGUILayout = false;
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {

    }
   
}
