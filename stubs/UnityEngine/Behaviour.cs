// Stands in for the Unity engine's UnityEngine.Behaviour (a component that can be enabled).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set { EngineLoop.SetEnabled(this, value); }
        }
    }
}
