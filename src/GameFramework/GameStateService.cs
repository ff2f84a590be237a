/*
 * Holds the registered states by name and a stack of the active ones. pushState suspends the top
 * and begins the new state at once; popState ends the top at once and resumes the one below;
 * changeState ends the whole stack, top first, and begins the named state. update reaches every
 * stacked state, bottom first, so a state that pops itself has already let the ones below run
 * this frame; a state that leaves the stack during the pass is not updated after it left.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameFramework
{
    public class GameStateService
    {
        private Dictionary<string, GameState> states = new Dictionary<string, GameState>();
        private List<GameState> stack = new List<GameState>();

        /// <summary>
        /// Registers a state under its name; a later state of the same name replaces it.
        /// </summary>
        public void addState(GameState state)
        {
            states[state.name] = state;
        }

        /// <summary>
        /// The registered state of that name, or null.
        /// </summary>
        public GameState getState(string name)
        {
            GameState state;
            states.TryGetValue(name, out state);
            return state;
        }

        /// <summary>
        /// The state on top of the stack, or null when the stack is empty.
        /// </summary>
        public GameState getCurrentState()
        {
            if (stack.Count == 0)
            {
                return null;
            }
            return stack[stack.Count - 1];
        }

        public void changeState(string name)
        {
            GameState next = findState(name);
            if (next == null)
            {
                return;
            }

            while (stack.Count > 0)
            {
                endTop();
            }
            beginState(next);
        }

        public void pushState(string name)
        {
            GameState next = findState(name);
            if (next == null)
            {
                return;
            }

            GameState top = getCurrentState();
            if (top != null)
            {
                top.isPlaying = false;
                top.suspend();
            }
            beginState(next);
        }

        public void popState()
        {
            if (stack.Count == 0)
            {
                return;
            }

            endTop();

            GameState top = getCurrentState();
            if (top != null)
            {
                top.isPlaying = true;
                top.resume();
            }
        }

        /// <summary>
        /// Ends the top state and begins the named one in its place; the state below is neither
        /// resumed nor suspended in between.
        /// </summary>
        public void pushStateAndPopLastState(string name)
        {
            GameState next = findState(name);
            if (next == null)
            {
                return;
            }

            if (stack.Count > 0)
            {
                endTop();
            }
            beginState(next);
        }

        public void update()
        {
            GameState[] current = stack.ToArray();
            foreach (GameState state in current)
            {
                if (stack.Contains(state))
                {
                    state.update();
                }
            }
        }

        GameState findState(string name)
        {
            GameState state = getState(name);
            // A unit's state manager registers its states in Start, after UnitTB.Initialize has
            // already asked for PreFight (Start then changes to it): no states yet is no fault.
            if (state == null && states.Count > 0)
            {
                Debug.LogError("GameStateService: no state named " + name);
            }
            return state;
        }

        void beginState(GameState state)
        {
            stack.Add(state);
            state.isPlaying = true;
            state.begin();
        }

        void endTop()
        {
            GameState top = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            top.isPlaying = false;
            top.end();
        }
    }
}
