/// <summary>
/// Shows a tile's ability value, walkability and round rule in an info panel. Start fills the fixed
/// captions from the string table, and SetTileInfo looks up the tile's TileDB entry and writes the
/// values. The parameterless Hide is deferred: it only sets DelayHide, Update performs the real
/// hide on a later frame, and a Show before then clears the flag so the panel stays up.
/// </summary>
public class UITileInfo : NGUIChildGUI
{
    #region 

    private const string GUI_SMARTOBJECT_NAME = "UITileInfo";
    private bool DelayHide;

    public UILabel LabelAbilityType;
    public UILabel LabelAbilityTypeValue;

    public UILabel LabelMoveType;
    public UILabel LabelMoveTypeValue;

    public UILabel LabelRoundType;
    public UILabel LabelRoundTypeValue;

    public UILabel LabelTileName;

    private UITileInfo() :
        base("UITileInfo")
    {
    }
    #endregion 

    private void Start()
    {
        LabelTileName.text = GameDataDB.GetString(5527);
        LabelRoundType.text = GameDataDB.GetString(5528);
        LabelMoveType.text = GameDataDB.GetString(5530);
        LabelAbilityType.text = GameDataDB.GetString(5529);
    }

    public void SetTileInfo(Tile tile)
    {
        int tileGUID = 0;
        // An effect GUID of 0 falls back to TileDB entry 1, so a tile with no effect still shows
        // an entry.
        if (tile.tileEffectGUID == 0)
        {
            tileGUID = 1;
        }
        else
        {
            tileGUID = tile.tileEffectGUID;
        }

        TileDBF tileDBF = GameDataDB.TileDB.GetData(tileGUID);

        LabelAbilityTypeValue.text = tileDBF.AbilityValue.ToString();

        if (tileDBF.IsWalk())
        {
            LabelMoveTypeValue.text = GameDataDB.GetString(5531);
        }
        else
        {
            LabelMoveTypeValue.text = GameDataDB.GetString(5532);
        }

        // Only RoundType 0, 1 and 2 are handled, and any other value leaves the previous text in
        // place. For type 1 with RoundValue 3, the label reads string 5534 followed by "3".
        if (0 == tileDBF.RoundType)
        {
            LabelRoundTypeValue.text = GameDataDB.GetString(5533);
        }
        else if (1 == tileDBF.RoundType)
        {
            LabelRoundTypeValue.text = GameDataDB.GetString(5534) + tileDBF.RoundValue.ToString();
        }
        else if (2 == tileDBF.RoundType)
        {
            LabelRoundTypeValue.text = GameDataDB.GetString(5535) + tileDBF.RoundValue.ToString();
        }
    }

    private void Update()
    {
        if (DelayHide)
        {
            Hide(false);
            DelayHide = false;
        }
    }

    public override void Show()
    {
        base.Show();
        this.DelayHide = false;
    }

    /// <summary>
    /// Hide(true) only marks the panel for the next Update, while Hide(false) hides it at once
    /// through the base class.
    /// </summary>
    public void Hide(bool delay)
    {
        if (delay)
        {
            this.DelayHide = true;
        }
        else
        {
            base.Hide();
        }
    }

    public override void Hide()
    {
        this.Hide(true);
    }
}
