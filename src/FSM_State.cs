/*
 * Base for grid game states: it routes StageSystem's tile mouse events into overridable hooks and
 * turns press and release pairs into clicks. initDelegate and deinitDelegate add and remove the
 * same seven handlers and toggle camera control, so they must be called in pairs. Tile clicks need
 * a press and release on the same tile and button within 5 pixels. Screen-wide clicks come from
 * polling in update and fire only while events are enabled.
 */
using UnityEngine;

public abstract class FSM_State : EOA4ScenesState
{
	Tile lastTile;
	int lastButton;
	Vector3 lastPosition = Vector3.zero;
	Vector3 lastMousePositon = Vector3.zero;
	/// <summary>
	/// -1 means no screen-wide press is pending.
	/// </summary>
	int lastMouseButton= -1;
	bool enableMouseClickEvent = false;
	protected StageSystem stageSystem;
	public FSM_State(string name,EOA4Application gameApplication)
		:base(name,string.Empty,gameApplication)
	{
		stageSystem = gameApplication.m_StageSystem;
	}

	protected void initDelegate()
	{
		stageSystem.OnMouseEnter += onTileMouseEnter;
		stageSystem.OnMouseExit += onTileMouseExit;
		stageSystem.OnMouseOver += onTileMouseOver;
		// Delegates run in subscription order, so the press is recorded before the overridable
		// onTileMouseDown runs.
		stageSystem.OnMouseDown += oInternalTileMouseDown;
		stageSystem.OnMouseUp += onInternalTileMouseUp;
		stageSystem.OnMouseDown += onTileMouseDown;
		stageSystem.OnMouseUp += onTileMouseUp;
		CameraControl.controled (true);
		enableMouseClickEvent = true;
	}

	protected void deinitDelegate()
	{
		stageSystem.OnMouseEnter -= onTileMouseEnter;
		stageSystem.OnMouseExit -= onTileMouseExit;
		stageSystem.OnMouseOver -= onTileMouseOver;
		stageSystem.OnMouseDown -= oInternalTileMouseDown;
		stageSystem.OnMouseUp -= onInternalTileMouseUp;
		stageSystem.OnMouseDown -= onTileMouseDown;
		stageSystem.OnMouseUp -= onTileMouseUp;
		CameraControl.controled (false);
		enableMouseClickEvent = false;
	}

	void oInternalTileMouseDown(Tile tile,int button)
	{
		lastPosition = Input.mousePosition;
		lastTile = tile;
		lastButton = button;
	}

	void onInternalTileMouseUp(Tile tile,int button)
	{
		if(tile == lastTile && button == lastButton)
		{
			Vector3 mousePosition = Input.mousePosition;
			// The distance must be strictly under 5: a press at (100,100) released at (103,104) is
			// exactly 5 away and gives no click.
			if(5.0f > (lastPosition - mousePosition).magnitude)
			{
				onTileMouseClick(tile,button);
			}
		}
		lastTile = null;
	}

	public override void update()
	{
		base.update();
		// Drops any pending press while the state is not playing.
		if(!isPlaying)
		{
			lastMouseButton = -1;
		}
		// Checks buttons 0 to 2 and stops at the first new press, so only one press is recorded
		// per frame.
		for(int i = 0; i < 3; i++)
		{
			if(Input.GetMouseButtonDown(i))
			{
				lastMousePositon = Input.mousePosition;
				lastMouseButton = i;
				break;
			}else if(Input.GetMouseButtonUp(i))
			{
				if(lastMouseButton == i)
				{
					if(5.0f > (lastMousePositon - Input.mousePosition).magnitude && enableMouseClickEvent)
					{
						onMouseClick(lastMouseButton);
					}
					lastMouseButton = -1;
				}
			}
		}
		if(isPlaying && Input.GetKeyUp(KeyCode.V) && null != stageSystem.uiDamage)
		{
			stageSystem.uiDamage.ToggleUnitTitle();
		}
	}

	protected virtual void onTileMouseEnter(Tile tile)
	{
		
	}

	protected virtual void onTileMouseExit(Tile tile)
	{
	}
	
	/// <summary>
	/// By default hovering only updates the cursor from the stage system.
	/// </summary>
	protected virtual void onTileMouseOver (Tile tile)
	{
		GameMouseCursor.instance.current = stageSystem.GetMouseCursor ();
	}

	protected virtual void onTileMouseDown (Tile tile,int button)
	{
	}

	protected virtual void onTileMouseUp (Tile tile,int button)
	{
	}

	protected virtual void onTileMouseClick (Tile tile,int button)
	{
	}

	protected virtual void onMouseClick(int button)
	{
	}

	public override void begin()
	{
		base.begin();
	}

	public override void resume()
	{
		base.resume();
	}
	/// <summary>
	/// Lets outside code, such as the AI, drive the hooks directly without real mouse events.
	/// </summary>
	public void FakeTileMouseEnter(Tile tile)
	{
		onTileMouseEnter(tile);
	}
	public void FakeTileMouseClick(Tile tile,int button)
	{
		onTileMouseClick(tile,button);
	}
}
