using UnityEngine;

/// <summary>
/// This script makes it possible to show and update a tooltip when hovering over an item.
/// To show a custom tooltip, simply set the tooltip text via the script: UITooltip.ShowText("your text here");
/// You can also change the tooltip's appearance by changing the 'tooltip' prefab.
/// </summary>

public class UINewToolTip : UITooltip
{

	public int AdjustX = 60;
	public int AdjustY = 50;

	/// <summary>
	/// Text for the tooltip.
	/// </summary>

	protected override void SetText(string tooltipText)
	{
		if (text != null && !string.IsNullOrEmpty(tooltipText))
		{
			mTarget = 1f;
			text.text = tooltipText;
			mPos = Input.mousePosition;

			Transform myTrans = text.transform;
			Vector3 textPos = myTrans.localPosition;
			Vector3 textScale = myTrans.localScale;

			mSize = text.printedSize;
			mSize.x *= textScale.x;
			mSize.y *= textScale.y;

			if (background != null)
			{
				Vector4 bg = background.border;
				mSize.x += bg.x + bg.z + (textPos.x - bg.x) * 2f;
				mSize.y += bg.y + bg.w + (-textPos.y - bg.y) * 2f;

				background.width = Mathf.RoundToInt(mSize.x);
				background.height = Mathf.RoundToInt(mSize.y);

			}



			if(mPos.x + background.width + AdjustX > Screen.width)
			{	
				mPos.x = mPos.x - background.width ;
			}
			else
			{
				mPos.x = mPos.x + AdjustX ;
			}

			if(mPos.y +  background.height +AdjustY > Screen.height)
			{
				if(mPos.y - background.height > 0f)
				{
					mPos.y = mPos.y -AdjustY;
				}
			}
			else
			{
				mPos.y = mPos.y + AdjustY;
			}

			if (uiCamera != null)
			{
				// Ensure that the tooltip is within sane bounds
				mPos.x = Mathf.Clamp01(mPos.x / Screen.width);
				mPos.y = Mathf.Clamp01(mPos.y / Screen.height);

				float size = uiCamera.orthographicSize / mTrans.parent.lossyScale.y;
				float activeHeight = Screen.height * 0.5f / size;
				Vector2 tooltipSize = new Vector2(activeHeight * mSize.x / Screen.width, activeHeight * mSize.y / Screen.height);
				mPos.x = Mathf.Min(mPos.x, 1f - tooltipSize.x);
				mPos.y = Mathf.Max(mPos.y, tooltipSize.y);

				mTrans.position = uiCamera.ViewportToWorldPoint(mPos);
				mPos = mTrans.localPosition;
				mPos.x = Mathf.Round(mPos.x);
				mPos.y = Mathf.Round(mPos.y);
				mTrans.localPosition = mPos;
			}
			else
			{
				if (mPos.x + mSize.x > Screen.width) mPos.x = Screen.width - mSize.x;
				if (mPos.y - mSize.y < 0f) mPos.y = mSize.y;

				mPos.x -= Screen.width * 0.5f;
				mPos.y -= Screen.height * 0.5f;
			}

		}
		else mTarget = 0f;
	}

	void AdjustPosition()
	{

	}
}
