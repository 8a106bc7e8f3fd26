// Stand-in for Unity's Behaviour (UnityEngine).

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        /// <summary>
        /// Gates Update-type messages; changing it calls OnEnable/OnDisable on a live object.
        /// </summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (go != null && !go.isTemplate && !isDead)
                {
                    Engine.Refresh(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return !isDead && m_Enabled && go != null && go.activeInHierarchy; }
        }
    }
}
