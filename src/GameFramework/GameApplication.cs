/*
 * Base of the application component. Awake keeps the object across scene loads, makes it the
 * static instance, creates the state service and the GUI manager, then calls initialize once.
 * Each frame Update runs the state stack and then the GUI manager. States are registered by name
 * with AddGameState and driven through the Push/Pop/Change calls below.
 */
using UnityEngine;
using System.Collections;

namespace GameFramework
{
    public class GameApplication : MonoBehaviour
    {
        protected static GameApplication _instance;

        public static GameApplication instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Loads, holds and deletes the GUI panels by name.
        /// </summary>
        public GUIManager guiManager
        {
            get;
            private set;
        }

        /// <summary>
        /// The registered game states and the stack of active ones.
        /// </summary>
        public GameStateService gameStateService
        {
            get;
            private set;
        }

        protected virtual void Awake()
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);

            gameStateService = new GameStateService();
            guiManager = new GUIManager();

            initialize();
        }

        /// <summary>
        /// Called once from Awake, after the instance, the state service and the GUI manager exist.
        /// </summary>
        protected virtual void initialize()
        {
        }

        public virtual void Update()
        {
            gameStateService.update();
            guiManager.Update();
        }

        public void AddGameState(GameState state)
        {
            gameStateService.addState(state);
        }

        public GameState GetGameStateByName(string name)
        {
            return gameStateService.getState(name);
        }

        public GameState GetCurrentGameState()
        {
            return gameStateService.getCurrentState();
        }

        public void PushState(string name)
        {
            gameStateService.pushState(name);
        }

        public void PopState()
        {
            gameStateService.popState();
        }

        /// <summary>
        /// Ends the top state and begins the named one in its place.
        /// </summary>
        public void PushStateAndPopLastState(string name)
        {
            gameStateService.pushStateAndPopLastState(name);
        }

        /// <summary>
        /// Waits one frame, then changes to the named state.
        /// </summary>
        protected IEnumerator ChangeState(string name)
        {
            yield return null;
            gameStateService.changeState(name);
        }
    }
}
