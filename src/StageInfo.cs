/*
 * Sets up a stage component. It adds an AISystem to its own GameObject on Awake. Once initialized
 * is true, it switches the camera, grid and unit-loader objects on and off along with its own
 * enabled state. Initialize sets things up in a fixed order: camera, grid, unit loader, then each
 * tile and the unit standing on it. The component also holds the opening object and three event
 * names.
 */
using UnityEngine;

public class StageInfo : MonoBehaviour {

    public CameraControl cameraControl;

    public GridManager gridManager;

    public UnitsLoader unitsLoader;

    [HideInInspector]
    public AISystem AISys;

    /// <summary>
    /// OnEnable and OnDisable do nothing until this is true, and Initialize does not set it.
    /// </summary>
    [HideInInspector]
    //Editor used
    public bool initialized = false;

    void Awake()
    {
        AISys = gameObject.AddComponent<AISystem>();
    }

    void OnEnable()
    {
        if (initialized)
        {
            if (null != cameraControl)
                cameraControl.gameObject.SetActive(true);

            if (null != gridManager)
                gridManager.gameObject.SetActive(true);
            
            if (null != unitsLoader)
                unitsLoader.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (initialized)
        {
            if (null != cameraControl)
                cameraControl.gameObject.SetActive(false);

            if (null != gridManager)
                gridManager.gameObject.SetActive(false);

            if (null != unitsLoader)
                unitsLoader.gameObject.SetActive(false);
        }
    }

    public void Initialize()
    {
        // Unlike OnEnable, these calls have no null checks, so all three references must be
        // assigned first.
        cameraControl.Initialize();

        gridManager.Initialize();

        unitsLoader.Initialize();

        // allTiles is read only after gridManager.Initialize, and each tile is initialized before
        // the unit standing on it.
        var tiles = gridManager.allTiles;
        foreach (Tile tile in tiles)
        {
            tile.Initialize();

            if (tile.unit)
            {
                tile.unit.Initialize();
            }
        }
    }

    public GameObject Openning;

    public string DeadEvent;

    public string PurgeEvent;

    public string RoundEvent;
}
