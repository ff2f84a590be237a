/*
 * Draws a stage minimap: a grid of squares over a map sprite, one icon per unit, and the victory,
 * lose and bonus condition lists. CreateSquares must run first. It builds the squares once and
 * stores the grid width, which setGround and setPlayer use to turn a tile into a key (column plus
 * row times width). Clicking the map or an icon finds the square, moves the game camera to the
 * matching tile and puts the CameraCover marker there. Show also places the marker on the camera's
 * current hover tile, and hovering an icon shows a tip with the unit's name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One minimap cell: its grid position, its rectangle in the local space of the unit icons, and a
/// flag that setGround sets.
/// </summary>
public class SquareData
{
    public int Row;
    public int Column;
    public Rect range;
    public bool Eneable;
}

public class UIStageMap : NGUIChildGUI
{

    private const string GUI_SMARTOBJECT_NAME = "UIStageMap";

    public UILabel LabelVictoryInfoTitle;
    public UILabel LabelLoseInfoTitle;
    public UILabel LabelBonusInfoTitle;

    public GameObject Map;
    public GameObject ClonePlayer;
    public GameObject SquareContainer;

    public UISprite[] VictoryInfos;
    public UISprite[] LoseInfos;
    public UISprite[] BonusInfos;

    public UILabel[] VictoryInfoTexts;
    public UISprite[] VictoryTexts;
    public UILabel[] LoseInfoTexts;
    public UISprite[] LoseTexts;
    public UILabel[] BonusInfoTexts;
    public UISprite[] BonusTexts;

    public UILabel PlayerCount;
    public UILabel EnemyCount;
    public UILabel FriendlyCount;
    public UILabel OtherCount;

    public UILabel LabelArmyNote;
    public UILabel LabelEnemyNote;
    public UILabel LabelOtherNote;
    public UILabel LabelFriendNote;

    public UISprite CameraCover;

    public UILabel LabelTip;
    public GameObject Tip;

    Dictionary<int, bool> m_VictoryConditions;
    Dictionary<int, bool> m_LoseConditions;
    Dictionary<int, bool> m_BonusConditions;

    /// <summary>
    /// Squares keyed by column + row * width; with a width of 10, column 3 of row 2 is key 23.
    /// </summary>
    Dictionary<int, SquareData> Squares = new Dictionary<int, SquareData>();
    /// <summary>
    /// Unit icons keyed by square key; setPlayer destroys and rebuilds them on every call.
    /// </summary>
    Dictionary<int, GameObject> players = new Dictionary<int, GameObject>();

    /// <summary>
    /// Grid column count, stored by CreateSquares and used as the row stride when computing keys.
    /// </summary>
    int width;
    int height;
    bool IsHover;

    Vector2 MapStartPosition;
    private UIStageMap()
        : base(GUI_SMARTOBJECT_NAME)
    {
    }

    public override void Initialize()
    {
        base.Initialize();

        LabelTitle.text = GameDataDB.GetString(5501);
        LabelVictoryInfoTitle.text = GameDataDB.GetString(5502);
        LabelLoseInfoTitle.text = GameDataDB.GetString(5503);
        LabelBonusInfoTitle.text = GameDataDB.GetString(5504);

        LabelArmyNote.text = GameDataDB.GetString(5546);
        LabelEnemyNote.text = GameDataDB.GetString(5547);
        LabelOtherNote.text = GameDataDB.GetString(5548);
        LabelFriendNote.text = GameDataDB.GetString(5549);
    }

    public override void Show()
    {
        Debug.LogWarning("Show");
        IsHover = false;
        SetVictoryInfo();
        SetLoseInfo();
        SetBonusInfo();

        // Puts the cover on the square under the camera's hover tile; when there is no such
        // square, the cover keeps its last position.
        Tile tile = CameraControl.instance.GetHoverTile();
        SquareData squardata = GetSquare(tile);
        if (squardata != null)
        {
            SetCameraCover(squardata);
        }
        else
        {
            Debug.Log("GameObject is null");
        }

        base.Show();
    }

    public void CreateSquares(int Column, int Row)
    {
        // The grid is built only once. Later calls are ignored even with other sizes, so width and
        // height keep their first values.
        if (Squares.Count != 0)
        {
            return;
        }
        width = Column;
        height = Row;
        
        UISprite playerSprite = ClonePlayer.GetComponent<UISprite>();
        MapStartPosition = new Vector2();
        // The origin is the map position minus half the grid size in icon units. With 10 columns
        // of 12-wide icons, x starts 60 units left of the map.
        MapStartPosition.x = Map.transform.localPosition.x - Column * playerSprite.width / 2;
        MapStartPosition.y = Map.transform.localPosition.y - Row * playerSprite.height / 2;

        for (int i = 0; i < Row; i++)
        {
            for (int j = 0; j < Column; j++)
            {
                SquareData data = new SquareData();
                data.Column = j;
                data.Row = i;
                // Rectangle positions step 12 units per cell from the origin, while the
                // rectangle's width and height come from the icon sprite.
                data.range = new Rect(MapStartPosition.x + j * 12, MapStartPosition.y + i * 12, playerSprite.width, playerSprite.height);
                Squares.Add(j + i * Column, data);
            }
        }

        // Handlers are added together with the grid, which is built only once, so repeated calls
        // do not stack listeners.
        UIEventListener.Get(Map).onClick += onMapClick;
        UIEventListener.Get(Map).onHover += onMapHover;
    }

    /// <summary>
    /// Every id must be an existing square key, because the Dictionary indexer throws on a missing
    /// key.
    /// </summary>
    public void setGround(List<int> enableGround)
    {
        foreach (int id in enableGround)
        {
            Squares[id].Eneable = true;
        }
    }

    public void setPlayer(List<UnitTB> player)
    {
        // Old icons are destroyed and the map is cleared first, so each call shows only the units
        // passed in this time.
        foreach (GameObject playerIcon in players.Values)
        {
            NGUITools.Destroy(playerIcon);
        }
        players.Clear();
        int playerCount = 0;
        int enemyCount = 0;
        int neutralCount = 0;
        int friendlyCount = 0;
        int id = 0;
        foreach (UnitTB unit in player)
        {
            // A unit is skipped when its faction value is above OTHER, when it is destroyed, or
            // when it occupies no tile. Only the remaining units get icons and are counted.
            if (unit.factionID > (int)Faction.FACTION.OTHER)
            {
                continue;
            }
            if (unit.IsDestroyed())
            {
                continue;
            }
            if (null == unit.occupiedTile)
            {
                continue;
            }
            // Uses the same key formula as Squares, so the tile must lie inside the grid that
            // CreateSquares built.
            id = unit.occupiedTile.getColumn() + unit.occupiedTile.getRow() * width;

             GameObject clone = NGUITools.AddChild(SquareContainer, ClonePlayer);
             clone.SetActive(true);
             UIEventListener.Get(clone).onClick += onSquareClick;
             UIEventListener.Get(clone).onHover += onSquareHover;
             clone.transform.localPosition = Squares[id].range.center;
             // The square is stored in the button's userData, so the click and hover handlers can
             // find the tile without working out a key again.
             clone.GetComponent<UIButton>().userData = Squares[id];
            // set Sprite
            UISprite sprite = clone.GetComponent<UISprite>();
             switch (unit.factionID)
             {
                 case (int)Faction.FACTION.PLAYER:
                     sprite.spriteName = "PlayerIcon";
                     playerCount++;
                     break;
                 case (int)Faction.FACTION.FRIEND:
                     sprite.spriteName = "FriendlyIcon";
                     friendlyCount++;
                     break;
                 case (int)Faction.FACTION.ENEMY:
                     sprite.spriteName = "EnemyIcon";
                     enemyCount++;
                     break;
                 case (int)Faction.FACTION.OTHER:
                     sprite.spriteName = "NeutralrIcon";
                     neutralCount++;
                     break;
             }
             players.Add(id, clone);
             id++;
        }

        // The counts include only units that received an icon.
        PlayerCount.text = playerCount.ToString();
        EnemyCount.text = enemyCount.ToString();
        FriendlyCount.text = friendlyCount.ToString();
        OtherCount.text = neutralCount.ToString();
    }

    private void SetVictoryInfo()
    {
        m_VictoryConditions = EOA4Application.instance.m_StageSystem.victoryConditionList;
        for (int i = 0; i < VictoryInfos.Length; i++)
        {
            VictoryInfoTexts[i].text = string.Empty;
            VictoryTexts[i].gameObject.SetActive(false);
            VictoryInfos[i].gameObject.SetActive(false);
        }
        int index = 0;
        // A condition whose DynNoteID is 0 is skipped without using a row, so the shown rows stay
        // packed together. Unused rows stay hidden by the reset loop above.
        foreach (int key in m_VictoryConditions.Keys)
        {
            StageConditionDBF stageCondition = GameDataDB.StageConditionDB.GetData(key);
            if(stageCondition.DynNoteID == 0)
            {
                continue;
            }
            VictoryInfoTexts[index].text = GameDataDB.GetString(stageCondition.DynNoteID);
            Color color;
            if (m_VictoryConditions[key])
            {
                color = Color.green;
            }
            else
            {
                 color = Color.white;
            }
            VictoryInfoTexts[index].color = color;
            VictoryInfoTexts[index].SetDirty();
            VictoryTexts[index].SetDirty();
            VictoryTexts[index].gameObject.SetActive(m_VictoryConditions[key]);
            VictoryInfos[index].gameObject.SetActive(true);
            index++;
        }
    }

    private void SetLoseInfo()
    {
        // Lose conditions are always drawn in white; the true/false value only switches the marker
        // sprite on or off.
        m_LoseConditions = EOA4Application.instance.m_StageSystem.loseConditionList;
        for (int i = 0; i < LoseInfos.Length; i++)
        {
            LoseInfoTexts[i].text = string.Empty;
            LoseTexts[i].gameObject.SetActive(false);
            LoseInfos[i].gameObject.SetActive(false);
        }
        int index = 0;
        foreach (int key in m_LoseConditions.Keys)
        {
            StageConditionDBF stageCondition = GameDataDB.StageConditionDB.GetData(key);
            if(stageCondition.DynNoteID == 0)
            {
                continue;
            }
            LoseInfoTexts[index].text = GameDataDB.GetString(stageCondition.DynNoteID);
            LoseInfoTexts[index].color = Color.white;
            LoseInfoTexts[index].SetDirty();
            LoseTexts[index].SetDirty();
            LoseTexts[index].gameObject.SetActive(m_LoseConditions[key]);
            LoseInfos[index].gameObject.SetActive(true);
            index++;
        }
    }

    private void SetBonusInfo()
    {
        // Packs rows the same way as SetVictoryInfo: met bonus conditions are green with their
        // marker, others are white.
        m_BonusConditions = EOA4Application.instance.m_StageSystem.bonusConditionList;
        for (int i = 0; i < BonusInfos.Length; i++)
        {
            BonusInfoTexts[i].text = string.Empty;
            BonusTexts[i].gameObject.SetActive(false);
            BonusInfos[i].gameObject.SetActive(false);
        }
        int index = 0;
        foreach (int key in m_BonusConditions.Keys)
        {
            StageConditionDBF stageCondition = GameDataDB.StageConditionDB.GetData(key);
            if(stageCondition.DynNoteID == 0)
            {
                continue;
            }
            BonusInfoTexts[index].text = GameDataDB.GetString(stageCondition.DynNoteID);
            Color color;
            if (m_BonusConditions[key])
            {
                color = Color.green;
            }
            else
            {
                color = Color.white;
            }
            BonusInfoTexts[index].color = color;
            BonusInfoTexts[index].SetDirty();
            BonusTexts[index].SetDirty();
            BonusTexts[index].gameObject.SetActive(m_BonusConditions[key]);
            BonusInfos[index].gameObject.SetActive(true);
            index++;
        }
    }

    public void onMapClick(GameObject go)
    {
        // The touch point is converted from screen to world space through the UI camera, then into
        // SquareContainer's local space. Icon positions are set from the square centres in that
        // same space.
        Vector2 localPoint = UICamera.lastTouchPosition;

        Camera cameraGUI = NGUITools.FindCameraForLayer(LayerManager.GetLayerUI());

        Vector3 worldPoint = cameraGUI.ScreenToWorldPoint(new Vector3(localPoint.x, localPoint.y, 0));
        worldPoint = SquareContainer.transform.InverseTransformPoint(worldPoint);
        SquareData data = GetSquareData(new Vector2(worldPoint.x, worldPoint.y));
        if (data == null)
        {
            return;
        }
        // A click outside every square, or on a square with no tile in the grid, is ignored.
        Tile tile = EOA4Application.instance.m_StageSystem.gridManager.GetTile(data.Row, data.Column);
        if(tile == null)
        {
            return;
        }
        CameraControl.instance.AutoMoveCam(tile.transform.position);
        SetCameraCover(data);
    }

    public void onMapHover(GameObject go, bool state)
    {
    }

    public void onSquareClick(GameObject go)
    {
        // userData is set in setPlayer, so this expects one of the icon clones created there.
        SquareData data = go.GetComponent<UIButton>().userData as SquareData;
        Tile tile = EOA4Application.instance.m_StageSystem.gridManager.GetTile(data.Row, data.Column);
        if (tile == null)
        {
            return;
        }
        CameraControl.instance.AutoMoveCam(tile.transform.position);
        SetCameraCover(data);
    }

    public void onSquareHover(GameObject go, bool state)
    {
        // On enter, fills the tip with the name of the unit on the tile and places it 20 units
        // right of the icon; on exit, the tip is hidden. If no tile is found, it returns before
        // the final SetActive and leaves the tip as it was.
        if(state)
        {
            SquareData data = go.GetComponent<UIButton>().userData as SquareData;
            Tile tile = EOA4Application.instance.m_StageSystem.gridManager.GetTile(data.Row, data.Column);
            Debug.Log("squareData.Row:" + data.Row + ",squareData.Column:" + data.Column);
            if (tile == null)
            {
                return;
            }
            RoleDBF roleDB = GameDataDB.RoleDB.GetData(tile.unit.GetRoleID());
            LabelTip.text = GameDataDB.GetString(roleDB.RoleName);
            Tip.transform.localPosition = go.transform.localPosition + new Vector3(20, 0f, 0f);
        }
        Tip.SetActive(state);
    }

    void SetCameraCover(SquareData squareData)
    {
        Debug.Log("SetCameraCover");
        // Uses the square's centre, the same point at which setPlayer places unit icons.
        CameraCover.transform.localPosition = squareData.range.center;
        CameraCover.gameObject.SetActive(true);
    }

    SquareData GetSquare(Tile tile)
    {
        if (tile == null)
        {
            return null;
        }
        // Searches every square in turn. It returns null for a null tile or for a tile outside the
        // grid.
        foreach (SquareData squareData in Squares.Values)
        {
            if(squareData.Column == tile.getColumn() && squareData.Row == tile.getRow())
            {
                return squareData;
            }
        }
        return null;
    }

    SquareData GetSquareData(Vector2 mousePosition)
    {
        foreach (SquareData squareData in Squares.Values)
        {
            // Min edges are inclusive and max edges exclusive, so a point on a shared edge belongs
            // to only one square; the first match wins.
            if (mousePosition.x >= squareData.range.xMin && mousePosition.x < squareData.range.xMax &&
                mousePosition.y >= squareData.range.yMin && mousePosition.y < squareData.range.yMax)
            {
                return squareData;
            }
        }
        return null;
    }

    public void SetMapTexture(int stageID)
    {
        // The stage record leads to a texture record. Its atlas is loaded onto the map sprite, and
        // its texture name becomes the button's normal sprite.
        StageDBF stage = GameDataDB.StageDB.GetData(stageID);
        TextureManagerDBF texture = GameDataDB.TextureManagerDB.GetData(stage.StageInfoMap);
        string atlasName = texture.AtlasName;
        UIButton button = Map.GetComponent<UIButton>();
        UISprite sprite = Map.GetComponent<UISprite>();
        Utility.ChangeAtlasSprite(sprite, atlasName, string.Empty);
        button.normalSprite = texture.TextureName;
    }

}
