/*
 * Holds a set of scenes, each with a root object, cutscene sequencers and a skybox, and shows only
 * one at a time. Awake hides every scene, and SwitchScene shows one and records its index. Play
 * then runs that scene's cutscenes and returns once all of them have reached their end. If
 * SwitchScene is never called, Play uses scene 0.
 */
using UnityEngine;
using System.Collections;
using WellFired;

public class SceneArray : MonoBehaviour
{
    public SceneData[] scenes;

    int currentIndex;

    void Awake()
    {
        foreach (SceneData data in scenes)
        {
            // Each cutscene's root object is hidden along with its scene, so no sequencer object
            // is active until its scene is chosen.
            data.scene.SetActive(false);
            foreach (USSequencer SEQ in data.cutscene)
            {
                if (null != SEQ.transform.root)
                {
                    SEQ.transform.root.gameObject.SetActive(false);
                }
            }
        }
    }

    public void SwitchScene(int index)
    {
        // An index past the end is ignored, which leaves the current scene shown.
        if (scenes.Length > index)
        {

            foreach (SceneData data in scenes)
            {
                data.scene.SetActive(false);
                foreach (USSequencer SEQ in data.cutscene)
                {
                    if (null != SEQ.transform.root)
                    {
                        SEQ.transform.root.gameObject.SetActive(false);
                    }
                }
            }

            scenes[index].scene.SetActive(true);
            foreach (USSequencer SEQ in scenes[index].cutscene)
            {
                if (null != SEQ.transform.root)
                {
                    SEQ.transform.root.gameObject.SetActive(true);
                }
            }
            // Each scene brings its own skybox, which replaces the global one.
            RenderSettings.skybox = scenes[index].SkyboxMaterial;

            currentIndex = index;
        }
    }

    public IEnumerator Play()
    {

        SceneData data = scenes[currentIndex];

        // Only the first cutscene is started here, but the loop below waits on all of them.
        data.cutscene[0].Play();

        while (true)
        {
            bool iPlaying = false;
            for (int j = 0; j < data.cutscene.Length; j++)
            {
                // The loop ends on the first frame in which every cutscene's RunningTime has
                // reached its Duration.
                if (data.cutscene[j].Duration > data.cutscene[j].RunningTime)
                {
                    iPlaying = true;
                }
            }
            if (iPlaying == false)
                break;

            yield return null;
        }
    }
}
