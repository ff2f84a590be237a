/*
 * A game state of the application, bound to the name of the scene it plays in ("" when it needs
 * none). It does not load the scene itself; the application reads getSceneName and hands the
 * name to the loading state, which loads it.
 * On begin it fetches the music clips that getRequireMusics names, so they are cached before use.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameFramework
{
    public abstract class SceneState : GameState
    {
        /// <summary>
        /// The application that owns this state.
        /// </summary>
        protected GameApplication pf;

        private string sceneName;

        public SceneState(string name, string sceneName, GameApplication gameApplication)
            : base(name)
        {
            this.sceneName = sceneName;
            this.pf = gameApplication;
        }

        public string getSceneName()
        {
            return sceneName;
        }

        /// <summary>
        /// Names of the music clips the state needs; null for none.
        /// </summary>
        protected virtual List<string> getRequireMusics()
        {
            return null;
        }

        public override void begin()
        {
            List<string> musics = getRequireMusics();
            if (musics != null)
            {
                foreach (string music in musics)
                {
                    ResourceManager.Instance.GetMusic(music, true);
                }
            }
        }
    }
}
