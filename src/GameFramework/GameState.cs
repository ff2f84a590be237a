/*
 * One named state of a GameStateService stack. The service calls begin when the state enters the
 * stack, suspend when another state is pushed over it, resume when it is on top again and end when
 * it leaves; update reaches every stacked state each frame, and isPlaying tells the one on top
 * from the suspended ones below it.
 */
using UnityEngine;

namespace GameFramework
{
    public abstract class GameState
    {
        /// <summary>
        /// The key the state is registered and looked up under.
        /// </summary>
        public string name
        {
            get;
            private set;
        }

        /// <summary>
        /// True only while the state is on top of its stack. The service sets it before begin and
        /// resume and clears it before suspend and end.
        /// </summary>
        public bool isPlaying
        {
            get;
            internal set;
        }

        public GameState(string name)
        {
            this.name = name;
        }

        public virtual void begin() { }

        public virtual void end() { }

        public virtual void suspend() { }

        public virtual void resume() { }

        public virtual void update() { }

        public virtual void onGUI() { }
    }
}
