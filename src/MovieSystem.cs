using UnityEngine;

/// <summary>
/// Plays the full-screen movies. PlayMovie loads the movie and pushes MovieState, which shows it on
/// its screen and stops it when it ends or on Escape; StopMovie stops it and pops MovieState when
/// that is the state on top. The movie's sound goes through the movie music controller.
/// </summary>
public class MovieSystem
{
    private const string MOVIE_PATH = "Movie/";
    private const string MOVIE_STATE = "MovieState";

    private MovieTexture m_Movie;
    private UITexture m_Screen;

    public void PlayMovie(string movieName)
    {
        CloseMovie();
        m_Movie = Resources.Load(MOVIE_PATH + movieName, typeof(MovieTexture)) as MovieTexture;
        if (m_Movie == null)
        {
            Debug.LogWarning("Movie not found : " + movieName);
            return;
        }

        m_Movie.Play();
        if (m_Movie.audioClip != null)
        {
            MusicControlSystem.PlayMovieMusic(m_Movie.audioClip, SoundSettingSystem.Instance.GetSpeechVolume());
        }

        GameFramework.GameState current = EOA4Application.instance.GetCurrentGameState();
        if (current == null || current.name != MOVIE_STATE)
        {
            EOA4Application.instance.PushState(MOVIE_STATE);
        }
        else if (m_Screen != null)
        {
            m_Screen.mainTexture = m_Movie;
        }
    }

    // Called again after the movie has stopped, so it only pops a MovieState that is on top.
    public void StopMovie()
    {
        if (m_Movie != null && m_Movie.isPlaying)
        {
            m_Movie.Stop();
            if (m_Movie.audioClip != null)
            {
                MusicControlSystem.StopMovieMusic();
            }
        }

        GameFramework.GameState current = EOA4Application.instance.GetCurrentGameState();
        if (current != null && current.name == MOVIE_STATE)
        {
            EOA4Application.instance.PopState();
        }
    }

    // Lets the movie go once it is no longer shown.
    public void CloseMovie()
    {
        if (m_Movie == null)
            return;
        if (m_Movie.isPlaying)
        {
            m_Movie.Stop();
        }
        if (m_Screen != null && m_Screen.mainTexture == m_Movie)
        {
            m_Screen.mainTexture = null;
        }
        Resources.UnloadAsset(m_Movie);
        m_Movie = null;
    }

    public bool IsFinishedPlaying()
    {
        return m_Movie == null || !m_Movie.isPlaying;
    }

    public void SetTexture(UITexture movieScreen)
    {
        m_Screen = movieScreen;
        if (m_Screen != null)
        {
            m_Screen.mainTexture = m_Movie;
        }
    }
}
