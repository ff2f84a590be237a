/*
 * Loading-screen state. begin shows the loading UI and, depending on the application's resource
 * type, starts one of two coroutines. Each coroutine first loads the scene named "Loading", then
 * loads each requested scene in turn, the first normally and the rest additively, while driving
 * the progress bar. The target state and scene list must be set through setNextSceneState before
 * the state begins, because end clears both. When every scene has been handled, changeNextState
 * switches to the stored state; a null scene list ends the coroutine without any switch.
 */
using UnityEngine;
using GameFramework;
using System.Collections;

public class LoadingState : EOA4ScenesState {

    UILoading		uiLoading;
	string nextStateName;
	string[] nextSceneName;
	AsyncOperation	m_Async	= null;
	public LoadingState(string name, string sceneName, GameApplication gameApplication):base(name, sceneName, gameApplication)
	{

	}
	
	public override void begin ()
	{
		base.begin();
		
		// The GUI is added before guiManager.Initialize and shown after it, so the progress bar
		// exists before either coroutine writes to it.
		uiLoading	= gameApplication.guiManager.AddGUI<UILoading>(typeof(UILoading).Name);
		
		gameApplication.guiManager.Initialize();
        uiLoading.Show();

        // Resource types other than Develop and Runtime start no coroutine, so no state switch
        // ever happens.
        if (gameApplication.m_ResourceType == ENUM_ResourceType.Develop)
        {
            gameApplication.StartCoroutine(loadNextStage());
        }
        else if (gameApplication.m_ResourceType == ENUM_ResourceType.Runtime)
        {
            gameApplication.StartCoroutine(DownloadNextStage());
        }

    }
	
	public override void update ()
	{
		base.update();
	}
	
	public override void end ()
	{
		base.end();

		// Because the targets are cleared here, every entry into this state needs a fresh
		// setNextSceneState call.
		nextStateName = string.Empty;
		nextSceneName = null;

        GameMouseCursor.instance.current = CursorType.Normal;

        gameApplication.guiManager.DeleteGUI(typeof(UILoading).Name);
		uiLoading = null;

		MusicControlSystem.Fade_StopBackgroundMusic(1.0f);
		MusicControlSystem.StopEnvironmentSound ();
        MusicControlSystem.StopAllLoopSound();
    }
	
	public void setNextSceneState(string nextStateName, string[] nextSceneName)
	{
		this.nextStateName = nextStateName;
		this.nextSceneName = nextSceneName;
	}
	public void setNextSceneState(string nextStateName, string nextSceneName)
	{
		this.nextStateName = nextStateName;
		this.nextSceneName = new string[1];
		this.nextSceneName[0] = nextSceneName;
	}

	IEnumerator loadNextStage()
	{
		uiLoading.progressbar.value = 0.0f;
		yield return null;

		AsyncOperation async = Application.LoadLevelAsync("Loading");   
		while(!async.isDone){   
			yield return null;     
		}

        if (nextSceneName == null)
        {
            yield break;
        }

		// Stays false until a scene has actually started loading, so the first non-empty name
		// replaces the open scene and later ones are added to it; null or empty names are skipped
		// without flipping it.
		bool AdditiveLevel = false;
		
		for(int i=0; i<nextSceneName.Length; i++)   
		{
			if(nextSceneName[i] == null || nextSceneName[i] == string.Empty)
			{
				continue;
			}

			Application.backgroundLoadingPriority = ThreadPriority.Low;
			if (AdditiveLevel == false) {
				m_Async	= Application.LoadLevelAsync(nextSceneName[i]); 
			}
			else {
                m_Async = Application.LoadLevelAdditiveAsync(nextSceneName[i]);            
            }

			while (!m_Async.isDone) {
				uiLoading.progressbar.value = m_Async.progress;
				yield return null;
			}
			
			AdditiveLevel = true;
		}
        
        changeNextState();

    }



    IEnumerator DownloadNextStage()
    {
        uiLoading.progressbar.value = 0.0f;
        yield return new WaitForSeconds(0.5f);
        AsyncOperation async = Application.LoadLevelAsync("Loading");
        while (!async.isDone)
        {
            yield return null;
        }

        if (nextSceneName == null)
        {
            yield break;
        }

        bool AdditiveLevel = false;

        // Number of scene slots already handled, including slots whose bundle was missing but not
        // null or empty names; each slot is worth 1/Length of the bar.
        float allprogress = 0;

        for (int i = 0; i < nextSceneName.Length; i++)
        {
            if (nextSceneName[i] == null || nextSceneName[i] == string.Empty)
            {
                continue;
            }

            if (Application.CanStreamedLevelBeLoaded(nextSceneName[i]))
            {
                if (AdditiveLevel == false)
                {
                    m_Async = Application.LoadLevelAsync(nextSceneName[i]);
                }
                else
                {
                    m_Async = Application.LoadLevelAdditiveAsync(nextSceneName[i]);
                }

                while (!m_Async.isDone)
                {
                    // Example with two scenes: while the second (allprogress 1) is at progress
                    // 0.5, the bar reads (1 + 0.5) / 2 = 0.75.
                    uiLoading.progressbar.value = ((allprogress + m_Async.progress) / nextSceneName.Length);
                    yield return 1;
                }

                uiLoading.progressbar.value = ((allprogress + m_Async.progress) / nextSceneName.Length);
                AdditiveLevel = true;
            }
            else
            {
                string dir = Application.dataPath + "/../assetbundles/Scene/" + nextSceneName[i] + ".unity3d";

                AssetBundle assetBundle = AssetBundle.CreateFromFile(dir);
                if (assetBundle != null)
                {
                    if (AdditiveLevel == false)
                    {
                        m_Async = Application.LoadLevelAsync(nextSceneName[i]);
                    }
                    else
                    {
                        m_Async = Application.LoadLevelAdditiveAsync(nextSceneName[i]);
                    }

                    while (!m_Async.isDone)
                    {
                        // Bundle scenes start half-way through their slot and fill only the
                        // remaining half; with two scenes, the first at progress 0.5 gives (0.25 +
                        // 0 + 0.5) / 2 = 0.375.
                        uiLoading.progressbar.value = ((m_Async.progress * (0.5f)) + allprogress + (0.5f)) / (nextSceneName.Length);
                        yield return null;
                    }

                    uiLoading.progressbar.value = ((m_Async.progress * (0.5f)) + allprogress + (0.5f)) / (nextSceneName.Length);
                    AdditiveLevel = true;
                }
                else
                {
                    // A missing bundle only logs a warning; the slot still counts toward
                    // allprogress, and AdditiveLevel keeps its value.
                    Debug.LogWarning("assetBundle = null");
                }
                if (assetBundle != null)
                {
                    // Unload(false) frees the bundle itself but leaves objects already loaded from
                    // it in place.
                    assetBundle.Unload(false);
                }
            }
            allprogress++;
        }

        changeNextState();

    }
	
	void changeNextState()
	{
		gameApplication.SwitchState(nextStateName, false);
	}
}
