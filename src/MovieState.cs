/*
 * Movie-playback state. begin shows the background and adds the movie UI, pointing the movie
 * system's texture at its screen before the GUI is initialized; end hides and removes both.
 */
using UnityEngine;
using GameFramework;

public class MovieState : EOA4ScenesState {
	
	UIMoviePlayer 	uiMoviePlayer		= null;
	public MovieState(string name, string sceneName, GameApplication gameApplication):base(name, sceneName, gameApplication)
	{
	}

	public override void begin()
    {
        Debug.Log("MovieState begin");
		base.begin();
		gameApplication.ShowBG();
		uiMoviePlayer = gameApplication.guiManager.AddGUI<UIMoviePlayer>(typeof(UIMoviePlayer).Name);

        gameApplication.m_MovieSystem.SetTexture(uiMoviePlayer.MovieScreen);
		
		gameApplication.guiManager.Initialize();

        connect();
		uiMoviePlayer.Show();
	}
	
	public override void end()
    {
        Debug.Log("MovieState End");
		disconnect();
		gameApplication.HideBG();
		gameApplication.guiManager.DeleteGUI(typeof(UIMoviePlayer).Name);
	}
	
	public override void suspend()
	{
		disconnect();
	}
	
	public override void resume()
	{
		connect();
	}
	
	/// <summary>
	/// Each frame, either Escape or a finished movie leads to StopMovie on the application's movie
	/// system; nothing in this method pops the state.
	/// </summary>
	public override void update ()
	{
		base.update();

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            EOA4Application.instance.m_MovieSystem.StopMovie();
        }

        if (gameApplication.m_MovieSystem.IsFinishedPlaying())
        {
            EOA4Application.instance.m_MovieSystem.StopMovie();
        }
	}
	
	/// <summary>
	/// connect and disconnect are empty, so suspend and resume have no effect here.
	/// </summary>
	void connect()
	{
	}
	
	void disconnect()
	{
	}
}
