/*
 * Shows floating combat text and per-unit health and mana title bars on an NGUI layer over the 3D
 * battlefield. Callers register units with addUnit and drop them with removeUnit, and LateUpdate
 * then places and refreshes every registered bar each frame. Bars and popups both go through
 * ConvertPistion, which projects a world point through the active world camera into UI-camera
 * space. Damage, buff, debuff, miss and message popups are clones of inactive template prefabs. A
 * coroutine keeps each popup on a jittered world point until its animation stops, then destroys
 * it. ShowFlag holds the player's toggle so that enableUnitTitle cannot turn the bars back on
 * against it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UIDamage : NGUIChildGUI
{
	private const string GUI_SMARTOBJECT_NAME = "UIDamage";

	public GameObject damagePrefab;

	public GameObject stringPrefab;

	public GameObject buffPrefab;

	public GameObject debuffPrefab;

	public GameObject missPrefab;

	public Transform TitleBarRoot;

	private Camera uiCamera;

	private Camera WorldCamera;

	private bool ShowFlag = true;

    /// <summary>
    /// One bar per unit, and each value owns a cloned root object that removeUnit destroys.
    /// </summary>
    private Dictionary<UnitTB, TitleBar> TitleBars = new Dictionary<UnitTB, TitleBar>();

    /// <summary>
    /// Indexed by unit.factionID in addUnit, so every faction ID must be below the array length.
    /// The entries are templates only.
    /// </summary>
    public GameObject[] TitleBarPrefabs = new GameObject[5];

    public float liveTime = 1f;

	private UIDamage() : base("UIDamage")
    {
    }

    /// <summary>
    /// Hides the templates so that only clones are ever seen, which means every slot must be
    /// assigned.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < TitleBarPrefabs.Length; i++)
        {
            TitleBarPrefabs[i].SetActive(false);
        }
    }
	private void Start()
	{
		// These prefabs also stay inactive templates, and addDamageData activates each clone it
		// makes.
		damagePrefab.SetActive(false);
		stringPrefab.SetActive(false);
		buffPrefab.SetActive(false);
		debuffPrefab.SetActive(false);
		missPrefab.SetActive(false);
		// The UI camera is the first Camera found anywhere under this hierarchy's root.
		uiCamera = transform.root.GetComponentInChildren<Camera>();
	}

    private void LateUpdate()
    {
        // Fetched every frame because the active camera can change. With no camera, no bar is
        // moved that frame.
        WorldCamera = CameraControl.GetActiveCamera();
        if (null == WorldCamera)
        {
            return;
        }

        if (TitleBarRoot.gameObject.activeSelf == false)
        {
            return;
        }

        foreach (var unit in TitleBars.Keys)
        {
            var titlebar = TitleBars[unit];
            if (titlebar != null)
            {
                float distance = 1f;
                Vector3 pos = unit.getPoint000().position;
                float dis = (WorldCamera.transform.position - pos).magnitude;
                // Scale falls off with distance: at 25 units it is 0.8 and the bar is shown; at 10
                // units it is 2, clamped to 1; at 40 units it is 0.5, so the bar is hidden.
                distance = 20f / dis;
                bool titleBarVisible = distance > 0.6f;
                distance = Mathf.Clamp(distance, 0.6f, 1f);
                // Units without any Renderer are skipped, so their bar keeps whatever state it
                // last had.
                Renderer render = unit.GetComponentInChildren<Renderer>();
                if (null != render)
                {
                    titlebar.Update(unit.ability.HP, unit.ability.MaxHP, unit.ability.MP, unit.ability.MaxMP, ConvertPistion(pos), unit.IsActionCompleted(), unit.isShowTitleBar() && render.isVisible && titleBarVisible, distance);
                }
            }
        }
    }
    public override void Initialize()
    {
        base.Initialize();
    }

    public void addUnit(UnitTB unit)
    {
        if (null == unit)
        {
            return;
        }

        if (TitleBars.ContainsKey(unit))
        {
            return;
        }

        // Null and already-registered units return early, so each unit gets at most one bar.
        var panel = new TitleBar(TitleBarPrefabs[unit.factionID]);

        TitleBars.Add(unit, panel);

        panel.Visible = true;
        // Reparented under TitleBarRoot so that hiding the root hides every bar at once.
        panel.Root.transform.parent = TitleBarRoot;
        panel.Root.transform.localPosition = Vector3.zero;
        panel.Root.transform.localScale = Vector3.one;
        panel.Root.transform.localRotation = Quaternion.identity;
    }

    public void removeUnit(UnitTB unit)
    {
        if (TitleBars.ContainsKey(unit))
        {
            UnityEngine.GameObject.Destroy(TitleBars[unit].Root);
        }
        TitleBars.Remove(unit);
    }

    /// <summary>
    /// Goes from world to screen with the world camera, then from screen to UI space with the UI
    /// camera, and sets z to 0 to lie on the UI plane. It relies on WorldCamera having been set by
    /// LateUpdate.
    /// </summary>
    private Vector3 ConvertPistion(Vector3 position)
    {
        Vector3 screenPoint = WorldCamera.WorldToScreenPoint(position);
        Vector3 newPosition = uiCamera.ScreenToWorldPoint(screenPoint);
        newPosition.z = 0f;
        return newPosition;
    }

    private GameObject addDamageData(string msg, float time, Vector3 position, GameObject prefab)
    {
        var pObj = Instantiate(prefab) as GameObject;
        pObj.transform.parent = this.transform;
        pObj.transform.localScale = Vector3.one;
        pObj.transform.position = ConvertPistion(position);
        pObj.SetActive(true);
        UILabel pLabel = pObj.GetComponentInChildren<UILabel>();
        if (null != pLabel)
        {
            pLabel.text = msg;
        }
        StartCoroutine(DamageOverlayRoutine(pObj, position));
        return pObj;
    }

    /// <summary>
    /// Builds the popup like the simpler overload, then adds a label colour and an optional named
    /// animation clip.
    /// </summary>
    private void addDamageData(string msg, float time, Vector3 position, GameObject prefab, Color color, string AnimName)
    {
        GameObject pObj = addDamageData(msg, time, position, prefab);
        UILabel pLabel = pObj.GetComponentInChildren<UILabel>();
        if (null != pLabel)
        {
            pLabel.color = color;
        }
        if (false == string.IsNullOrEmpty(AnimName))
        {
            UnityEngine.Animation pAnim = pObj.GetComponentInChildren<Animation>();
            if (null != pAnim)
            {
                pAnim.Play(AnimName);
            }
        }
    }
    public void addDamage(string damage, Vector3 position, Color color, bool Critical)
    {
        // A critical hit plays a separate jump clip on the same prefab.
        string AnimName = "NumberJump";
        if (Critical)
        {
            AnimName = "NumberJump_Critical";
        }
        this.addDamageData(damage, this.liveTime, position, this.damagePrefab, color, AnimName);
    }
    public void addBuff(string msg, Vector3 position)
    {
        addDamageData(msg, liveTime, position, buffPrefab);
    }
    public void addDeBuff(string msg, Vector3 position)
    {
        addDamageData(msg, liveTime, position, debuffPrefab);
    }
    public void addMiss(Vector3 position)
    {
        addDamageData("Miss", liveTime, position, missPrefab);
    }
    private IEnumerator DamageOverlayRoutine(GameObject obj, Vector3 pos)
    {
        // A random offset of up to 0.3 on each axis keeps stacked hits on one unit from covering
        // each other.
        pos += new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f), Random.Range(-0.3f, 0.3f));
        obj.transform.parent = this.transform;
        obj.transform.localScale = Vector3.one;
        Animation anim = obj.GetComponentInChildren<Animation>();
        if (anim)
        {
            // The popup is projected again every frame so it follows camera moves. It lives only
            // while its Animation plays, and without one it is destroyed at once. The first check
            // comes a frame on, after the caller has played the popup's named clip.
            do
            {
                obj.transform.position = ConvertPistion(pos);
                yield return null;
            }
            while (anim.isPlaying);
        }
        UnityEngine.Object.Destroy(obj);
    }
    public void addMessage(Vector3 position, string message, Color color)
    {
        addDamageData(message, liveTime, position, stringPrefab, color, string.Empty);
    }

    public void disableUnitTitle()
    {
        TitleBarRoot.gameObject.SetActive(false);
    }

    public void enableUnitTitle()
    {
        // Since ShowFlag && true is just ShowFlag, the bars reappear only while the player's
        // toggle is on.
        TitleBarRoot.gameObject.SetActive(ShowFlag && true);
    }

    public void ToggleUnitTitle()
    {
        ShowFlag = !ShowFlag;
        if (ShowFlag)
        {
            enableUnitTitle();
        }
        else
        {
            disableUnitTitle();
        }
    }
}
