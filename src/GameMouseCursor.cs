/*
 * Drives an animated custom mouse cursor from a table of CursorData entries indexed by the
 * CursorType value. Assigning `current` loads the entry's first image and frame time, and
 * LateUpdate then steps through the images each time that time runs out. A cursor not marked
 * forever falls back to Normal two LateUpdate calls after it was last assigned, so callers must
 * keep assigning it to hold it. The component is reached through the static instance set in Awake.
 */
using UnityEngine;

public class GameMouseCursor : MonoBehaviour 
{
    /// <summary>
    /// Null until an Awake runs; if several components exist, the last one to wake replaces the
    /// others.
    /// </summary>
    private static GameMouseCursor _instance;


    CursorType _current = CursorType.None;
    CursorType _next = CursorType.Normal;

    /// <summary>
    /// frame indexes the entry's image array, duration counts seconds down to the next frame, and
    /// liveTimes counts LateUpdate calls left before reverting to Normal, with 0 meaning no
    /// countdown.
    /// </summary>
    int frame = 0;
    float duration = 0f;
    int liveTimes = 0;

	private CursorMode mode = CursorMode.Auto;

    /// <summary>
    /// Read as AllCursorData[(int)type], so element order must follow the CursorType values, and
    /// each used entry needs at least one image.
    /// </summary>
    public CursorData[] AllCursorData;


    public CursorType current
    {
        get { return _current; }
        set
        {
            _next = value;

            // Assigning the type already shown does not restart the animation; it only refreshes
            // the lifetime in the else branch.
            if (_current != _next)
            {
                _current = _next;
                int cursorTypeNum = (int)_current;

                if (_current != CursorType.None)
                {
                    //init env
                    duration = AllCursorData[cursorTypeNum].duration;
                    frame = 0;

                    Cursor.SetCursor(AllCursorData[cursorTypeNum].image[frame], AllCursorData[cursorTypeNum].hotSpot, mode);

                    // With liveTimes 2, the first LateUpdate drops it to 1 and the second drops it
                    // to 0 and switches to Normal.
                    liveTimes = AllCursorData[cursorTypeNum].forever ? 0 : 2;
                }
                else
                {
                    duration = 0;
                    frame = 0;
                    // None also stops the animation, since LateUpdate skips it, and passing a null
                    // texture restores the system cursor.
                    Cursor.SetCursor(null, Vector2.zero, mode);
                }

            }
            else
            {
                int cursorTypeNum = (int)_current;
                if (_current != CursorType.None)
                {
                    liveTimes = AllCursorData[cursorTypeNum].forever ? 0 : 2;
                }
            }

        }
    }

    public static GameMouseCursor instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void LateUpdate()
    {
 
        if (_current != CursorType.None)
        {
            int cursorTypeNum = (int)_current;

            //live or not
            if (0 < liveTimes)
            {
                liveTimes--;
                if (liveTimes == 0)
                {
                    // Goes through the property so Normal's images and timing are loaded;
                    // cursorTypeNum below still holds the old type for this frame's animation
                    // step.
                    current = CursorType.Normal;
                }
            }

            //anime play
            if (AllCursorData[cursorTypeNum].image.Length > 1)
            {
                // Single-image cursors never reach this point; their image was already set by the
                // property setter.
                duration -= Time.deltaTime;
                if (duration <= 0f)
                {

                    frame++;
                    // Wraps around, e.g. with 3 images frame 2 becomes 3 and then 0.
                    frame = frame % AllCursorData[cursorTypeNum].image.Length;
                    
                    Cursor.SetCursor(AllCursorData[cursorTypeNum].image[frame], AllCursorData[cursorTypeNum].hotSpot, mode);


                    // Resets to the full time instead of carrying over the overshoot, so each
                    // frame may last up to one extra update.
                    duration = AllCursorData[cursorTypeNum].duration;
                }
            }
        }
    }

    public Vector2 GetCursorSize()
    {
        // Returns the pixel size of the image shown now, or a zero vector when the entry is null.
        CursorData data = AllCursorData[(int)_current];
        if (data == null)
        {
            return Vector2.zero;
        }

        return new Vector2(data.image[frame].width, data.image[frame].height);
    } 
}
