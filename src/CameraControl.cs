/*
 * The stage camera rig: an object holding the main camera and the action camera used in fights,
 * with the fight tripod (FightCameraSetting) beside it. Its tunables come from the
 * CameraControlPrefab on the same object. While the player has control (controled(true)) the
 * arrow keys pan the rig; AutoMoveCam glides it to a point over autoMoveTime, FollowTarget keeps
 * it over a moving unit, and while fixCameraPositon is set it stays over the grid.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
	public static CameraControl instance;

	/// <summary>
	/// Whether the player's camera keys are heard.
	/// </summary>
	private static bool control = false;

	public Camera mainCam;
	public Camera actionCam;
	public FightCameraSetting Tripod;
	public GameObject ImageEffect;

	[HideInInspector]
	public bool fixCameraPositon = true;

	private CameraControlPrefab setting;
	private GameObject followTarget;
	private Tile hoverTile;

	private bool autoMoving = false;
	private Vector3 autoMoveFrom;
	private Vector3 autoMoveTo;
	private float autoMoveTimer;

	public float autoMoveTime
	{
		get { return Setting.autoMoveTime; }
	}

	private CameraControlPrefab Setting
	{
		get
		{
			if (null == setting)
			{
				setting = GetComponent<CameraControlPrefab>();
				if (null == setting)
				{
					setting = gameObject.AddComponent<CameraControlPrefab>();
				}
			}
			return setting;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public static void controled(bool enable)
	{
		control = enable;
	}

	/// <summary>
	/// The action camera while a fight shows through it, else the main camera.
	/// </summary>
	public static Camera GetActiveCamera()
	{
		if (null == instance)
		{
			return Camera.main;
		}

		if (null != instance.actionCam && instance.actionCam.enabled)
		{
			return instance.actionCam;
		}

		return instance.mainCam;
	}

	public void Initialize()
	{
		instance = this;

		if (null == mainCam)
		{
			mainCam = GetComponentInChildren<Camera>();
		}

		if (null != mainCam)
		{
			mainCam.enabled = true;
		}

		if (null != actionCam)
		{
			actionCam.enabled = false;
		}

		followTarget = null;
		autoMoving = false;
	}

	/// <summary>
	/// Glides the rig over position (its height kept) in autoMoveTime.
	/// </summary>
	public void AutoMoveCam(Vector3 position)
	{
		autoMoveFrom = transform.position;
		autoMoveTo = new Vector3(position.x, transform.position.y, position.z);
		autoMoveTimer = 0;
		autoMoving = true;
	}

	/// <summary>
	/// Keeps the rig over target each frame; null lets it go.
	/// </summary>
	public void FollowTarget(GameObject target)
	{
		followTarget = target;
		if (null != target)
		{
			autoMoving = false;
		}
	}

	public void SetFightCameraTripod(Transform target)
	{
		Tripod.transform.position = target.position;
		Tripod.transform.rotation = target.rotation;
	}

	public void SetFightCameraTripod(Vector3 position)
	{
		Tripod.transform.position = position;
	}

	/// <summary>
	/// The grid square under the mouse, seen through the active camera; null over no square.
	/// </summary>
	public Tile GetHoverTile()
	{
		Camera cam = GetActiveCamera();
		if (null == cam)
		{
			return null;
		}

		Vector3 mouse = Input.mousePosition;
		Vector3 near = cam.ScreenToWorldPoint(new Vector3(mouse.x, mouse.y, cam.nearClipPlane));
		Vector3 far = cam.ScreenToWorldPoint(new Vector3(mouse.x, mouse.y, cam.farClipPlane));

		Tile result = null;
		float nearest = float.PositiveInfinity;
		foreach (RaycastHit hit in Physics.RaycastAll(near, (far - near).normalized, (far - near).magnitude))
		{
			Tile tile = hit.collider.GetComponent<Tile>();
			if (null == tile)
			{
				continue;
			}

			float d = Vector3.Distance(near, tile.transform.position);
			if (d < nearest)
			{
				nearest = d;
				result = tile;
			}
		}

		return result;
	}

	void Update()
	{
		PointTiles();

		if (null != followTarget)
		{
			Vector3 p = followTarget.transform.position;
			transform.position = new Vector3(p.x, transform.position.y, p.z);
		}
		else if (autoMoving)
		{
			autoMoveTimer += Time.deltaTime;
			float t = (autoMoveTime > 0) ? autoMoveTimer / autoMoveTime : 1;
			transform.position = Vector3.Lerp(autoMoveFrom, autoMoveTo, t);
			if (t >= 1)
			{
				autoMoving = false;
			}
		}
		else if (control && Setting.enableKeyPanning)
		{
			Vector3 forward = transform.forward;
			forward.y = 0;
			forward = forward.normalized;
			Vector3 right = new Vector3(forward.z, 0, -forward.x);

			Vector3 move = Vector3.zero;
			if (Input.GetKey(KeyCode.UpArrow)) move += forward;
			if (Input.GetKey(KeyCode.DownArrow)) move -= forward;
			if (Input.GetKey(KeyCode.RightArrow)) move += right;
			if (Input.GetKey(KeyCode.LeftArrow)) move -= right;

			transform.position += move * Setting.panSpeed * Time.deltaTime;
		}

		if (fixCameraPositon && null != GridManager.instance && 0 < GridManager.instance.allTiles.Count)
		{
			Rect rect = GridManager.instance.rect;
			Vector3 p = transform.position;
			p.x = Mathf.Clamp(p.x, rect.xMin, rect.xMax);
			p.z = Mathf.Clamp(p.z, rect.yMin, rect.yMax);
			transform.position = p;
		}
	}

	/// <summary>
	/// Tells the stage system which square the mouse enters, stays over and leaves, and the mouse
	/// buttons (0 left, 1 right, 2 middle) pressed and released over it.
	/// </summary>
	private void PointTiles()
	{
		StageSystem stageSystem = GridManager.stageSystem;
		if (null == stageSystem)
		{
			return;
		}

		Tile tile = GetHoverTile();
		if (tile != hoverTile)
		{
			if (null != hoverTile)
			{
				stageSystem.RaiseTileMouseExit(hoverTile);
			}
			hoverTile = tile;
			if (null != tile)
			{
				stageSystem.RaiseTileMouseEnter(tile);
			}
		}

		if (null == tile)
		{
			return;
		}

		stageSystem.RaiseTileMouseOver(tile);
		for (int i = 0; i < 3; i++)
		{
			if (Input.GetMouseButtonDown(i))
			{
				stageSystem.RaiseTileMouseDown(tile, i);
			}
			if (Input.GetMouseButtonUp(i))
			{
				stageSystem.RaiseTileMouseUp(tile, i);
			}
		}
	}
}
