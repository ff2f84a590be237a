/*
 * Sets the attached UISprite to the screen's pixel size every frame, and logs the monitor
 * resolution each frame while windowed.
 */
using UnityEngine;

public class AutoFullScreen : MonoBehaviour
{

    private UISprite sprite;
    // Use this for initialization
    void Start ()
    {
        // If this object has no UISprite, sprite stays null and Update does nothing.
        sprite = this.GetComponent<UISprite>();
    }
	
    // Update is called once per frame
    void Update ()
    {
        if (null != sprite)
        {
            if (Screen.fullScreen)
            {
                sprite.width = Screen.width;
                sprite.height = Screen.height;
            }
            else
            {
                Debug.Log(Screen.currentResolution.width + " " + Screen.currentResolution.height);
                sprite.width = Screen.width;
                sprite.height = Screen.height;
            }
        }
    }
}
