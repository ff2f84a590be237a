/*
 * Holds a page number and a button index, starting at page 0 and index -1.
 */
using UnityEngine;

internal class ResetSaveLoadData
{
    public int LastClickPage;
    public int ButtonIndex; 
 	
    public ResetSaveLoadData()
    {
        LastClickPage = 0;
        ButtonIndex = -1;
    }

}
