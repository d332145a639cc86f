/*
 * Stands in for UnityEngine.Behaviour: a component that can be enabled and disabled.
 */
namespace UnityEngine
{
    public partial class Behaviour : Component
    {
        bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null) mb.Refresh();
            }
        }
    }
}
