/*
 * Logo state that shows the logo UI and starts a coroutine. The coroutine plays two movies chosen
 * by language and then asks the application to move to "GameMenuState" through the loading state.
 */
using UnityEngine;
using GameFramework;
using System.Collections;

public class LogoState : EOA4ScenesState 
{
    UILogo      logo;
    public LogoState(string name, string sceneName, GameApplication gameApplication)
        : base(name, sceneName, gameApplication)
    {
        
    }

    public override void begin()
    {
        Debug.Log("LogoState BEGIN");      
        base.begin();

        logo = gameApplication.guiManager.AddGUI<UILogo>(typeof(UILogo).Name);

        gameApplication.guiManager.Initialize();
        logo.Show();

        gameApplication.StartCoroutine(PlayLogoMovieAndChangeToNextState());
    }

    public override void end()
    {
        gameApplication.guiManager.DeleteGUI(typeof(UILogo).Name);
        logo = null;

        Debug.Log("LogoState End");
    }

	IEnumerator PlayLogoMovieAndChangeToNextState()
    {
		string[] MovieList = new string[2];
		string MovieName = "Openning";
		// Simplified Chinese picks a different first movie and the "_GBK" variant of the opening
		// movie.
		if(gameApplication.m_NowLanguageType == ENUM_LanguageType.SimplifiedChinese)
		{
			MovieList[0] = "telsalia&ixtavia";
			MovieName += "_GBK";
			MovieList[1] = MovieName;
		}
		else
		{
			MovieList[0] = "telsalia&pellavia";
			MovieList[1] = MovieName;
		}
		

         
        // After each PlayMovie the coroutine yields a frame, then waits while another state is
        // current, so it resumes only when this state is current again; the 0.5-second gap is
        // skipped after the last movie.
        for (int i = 0; i < MovieList.Length; ++i)
        {
            if (string.IsNullOrEmpty(MovieList[i]))
                continue;
            gameApplication.m_MovieSystem.PlayMovie(MovieList[i]);
            yield return null;
			while (gameApplication.GetCurrentGameState() != this)
            {
                yield return null;
            }


            gameApplication.m_MovieSystem.StopMovie();
            if(i < MovieList.Length -1)
            {
                yield return new WaitForSeconds(0.5f);
            }
               
        }
        yield return null;
        gameApplication.changeStateByLoading("GameMenuState");              
    }
}
