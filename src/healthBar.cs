/*
 * Drives a UISlider health bar that tracks a world position. setCurrent and setMax store values
 * and set a change flag only when a value really changes. update is meant to be called repeatedly.
 * It shows or hides the slider's parent, places it through the worldToUI handler, and recomputes
 * the fill only when the flag is set.
 */
using UnityEngine;

public class HealthBar  {
    /// <summary>
    /// This offset is subtracted from the root, so the bar sits 0.3 units below the given position.
    /// </summary>
    Vector3 offset = new Vector3 (0, 0.3f, 0);
    UISlider HP;
    float currentValue;
    float maxValue;
    bool valueChange = false;

    Vector3 rootPosition;

    public bool visible;
    public HealthBar (UISlider ui, Vector3 position)
    {
        HP = ui;
        rootPosition = new Vector3 (position.x, position.y, position.z);
    }

	public void setCurrent (float current)
	{
		if (currentValue != current)
		{
			currentValue = current;
			valueChange = true;
		}
    }
    public void setMax(float max) {
        if (maxValue != max) {
            maxValue = max;
            valueChange = true;
        }
    }
    public void setPosition(Vector3 position) {
        rootPosition = new Vector3(position.x, position.y, position.z);
    }

    public delegate Vector3 convertPosition(Vector3 position);
    public event convertPosition worldToUI;
    void updatePosition()
    {
        if (visible)
        {
            if (!HP.transform.parent.gameObject.activeSelf)
            {
                HP.transform.parent.gameObject.SetActive(true);
            }

            if (null != worldToUI)
            {
                // With no worldToUI handler attached, the bar is shown but keeps its previous
                // screen position.
                HP.transform.parent.position = worldToUI(rootPosition - offset);
            }
         
        }
        else
        {
            HP.transform.parent.gameObject.SetActive(false);
        }
    }
	
	public void update () {
        updatePosition();

	    if (valueChange)
		{
            // The fill is the ratio current / max; for example, 30 / 120 gives 0.25.
            HP.value = currentValue / maxValue;
			valueChange = false;
		}
	}

	public void destroy()
	{
        if (null != HP)
        {
            // Destroys the slider's parent, which removes the whole bar and not just the slider.
            Object.Destroy(HP.transform.parent.gameObject);
        }
	}
}
