/*
 * Debug tool that lays a grid of squares over the stage, marks walkable tiles, and then saves a
 * screenshot of the stage before removing itself. CreateSquares must run before setGround, because
 * setGround looks up squares by grid index. CutMap starts a coroutine that waits three seconds,
 * takes the shot through the application, saves two files named after the stage GUID, clears the
 * shot and deletes this GUI.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UICutStageMapTool : NGUIChildGUI
{
    const string GUI_SMARTOBJECT_NAME = "UICutStageMapTool";

    public GameObject CloneSquare;
    public GameObject SquareContainer;

    int width;
    int height;
    Dictionary<int, GameObject> Squares = new Dictionary<int, GameObject>();

    UICutStageMapTool()
        : base(GUI_SMARTOBJECT_NAME)
    {
    }

    public override void Initialize()
    {
        base.Initialize();
        LabelTitle.text = GameDataDB.GetString(5501);
    }

    public override void Show()
    {
        Debug.LogWarning("Show");
        base.Show();

    }

    public void CreateSquares(int Column, int Row)
    {
        // Builds only once. Later calls are ignored, even when they ask for a different size.
        if(Squares.Count != 0)
        {
            return;
        }
        width = Column;
        height = Row;
        for(int Y = 0; Y < Row; ++Y)
        {
            for (int X = 0; X < Column; ++X)
            {
                GameObject clone = NGUITools.AddChild(SquareContainer, CloneSquare);
                clone.SetActive(true);
                UISprite sprite = clone.GetComponent<UISprite>();
                // Each square is offset from the template by its sprite size times its column and
                // row. It is keyed by X + Y * Column; for example, Column 20, X 3 and Y 2 gives
                // key 43.
                clone.transform.localPosition = CloneSquare.transform.localPosition + new Vector3(sprite.width * X, sprite.height * Y, 0);
                SquareData squareData = new SquareData();

                squareData.Column = X;
                squareData.Row = Y;

                Squares.Add(X + Y * Column, clone);
            }
        }

        // Centres the grid within a 40 by 40 area using integer division. For example, 30 columns
        // with 32-wide sprites shift it right by 32 * 10 / 2 = 160.
        SquareContainer.transform.localPosition += new Vector3(CloneSquare.GetComponent<UISprite>().width * (40 - Column) / 2 , CloneSquare.GetComponent<UISprite>().height * (40 - Row) / 2 , 0 );

        setGround();
        
    }
    public void setGround()
    {
        List<int> tolist = new List<int>();
        foreach (Tile tile in EOA4Application.instance.m_StageSystem.gridManager.allTiles)
        {
            if (tile.walkable == true)
            {
                // The index is row * grid width + column, so it only matches a square key when the
                // Column given to CreateSquares equals the grid manager's width. A missing key
                // throws KeyNotFoundException.
                int i = tile.getRow() * (int)EOA4Application.instance.m_StageSystem.gridManager.width + tile.getColumn();
                tolist.Add(i);
            }
        }

        foreach (int index in tolist)
        {
            UISprite OfSprite = Squares[index].GetComponent<UISprite>();
            OfSprite.spriteName = "MoveIcon";
        }
    }

    public void CutMap()
    {
        StartCoroutine(SaveAlbumScreenShot());

    }
    public IEnumerator SaveAlbumScreenShot()
    {
        yield return new WaitForSeconds(3f);
        yield return EOA4Application.instance.StartCoroutine(EOA4Application.instance.BeginScreenShot(false));

        // Files go to a ScreenShot folder beside the data folder, named eoa4Stage plus the stage
        // GUID, as .png and _s.png.
        string m_ScreenShotPath = Application.dataPath + "/../ScreenShot/";

        string path = string.Format(m_ScreenShotPath + "eoa4Stage" + EOA4Application.instance.m_StageSystem.stageGUID.ToString() + ".png");
        string path2= string.Format(m_ScreenShotPath + "eoa4Stage" + EOA4Application.instance.m_StageSystem.stageGUID.ToString() + "_s.png");
        EOA4Application.instance.SaveScreenShot(path,path2);
        
        EOA4Application.instance.ClearScreenShot();

        // Waits one frame after clearing the screenshot before the GUI deletes itself.
        yield return null;
        EOA4Application.instance.guiManager.DeleteGUI( typeof(UICutStageMapTool).Name );
    }
}
