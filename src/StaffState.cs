/*
 * Shows the credits screen and closes it on a timer or on Escape. begin creates the UI and runs
 * PushStaffList on it. PushStaffList reads string-table entries in title/name-list pairs from 5101
 * upward until a title equals the "not define!!" marker, then waits 23 seconds. It hands the
 * joined text to the UI with a 160-second lifetime and pops the state once that time has passed.
 */
using UnityEngine;
using System.Collections;
using GameFramework;

public class StaffState : EOA4ScenesState
{
    UIStaff uiStaff;
    public StaffState(string name, string sceneName, GameApplication gameApplication) 
        : base(name, sceneName, gameApplication)
    {

    }

    //////////////////////////////////////////////////////////////////

    public override void begin()
    {
        Debug.Log("StaffState BEGIN");

        base.begin();

        uiStaff = gameApplication.guiManager.AddGUI<UIStaff>(typeof(UIStaff).Name);
        gameApplication.guiManager.Initialize();
        uiStaff.Show();
      
        uiStaff.StartCoroutine(PushStaffList());
    }

    public override void end()
    {
        Debug.Log("StaffState End");
        gameApplication.guiManager.DeleteGUI(typeof(UIStaff).Name);
    }

    IEnumerator PushStaffList()
    {
        float duation         = 160f;
        int startID           = 5101;

        int index = 0;

        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        while(true)
        {
            // Each pass reads two IDs, 5101/5102, then 5103/5104 and so on. The name list read
            // alongside the terminating title is discarded.
            string Title = GameDataDB.GetString(startID + index++);
            string NameList = GameDataDB.GetString(startID + index++);
            if( "not define!!" == Title )
            {
                break;
            }

            builder.AppendLine(Title);
            builder.AppendLine(NameList);
            builder.AppendLine(string.Empty);
        }

        yield return new WaitForSeconds(23f);
        // The lifetime is set before the text is added, and the same value sets the wait before
        // popping.
        uiStaff.lifeTime = duation;

        uiStaff.AddStaffData(string.Empty, builder.ToString());

        yield return new WaitForSeconds(duation);

        PopState();
    }

    public override void update()
    {
        base.update();

        if (isPlaying == false)
            return;

        // Escape pops early, but only while isPlaying is true.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            PopState();
        }
    }

	
}
