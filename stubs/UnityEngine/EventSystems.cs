// Stand-in for Unity's EventSystem: one instance, and no UI is ever under the pointer (engine not rebuilt here)
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem m_current;

        public EventSystem() { if (!Alive(m_current)) m_current = this; }

        public static EventSystem current
        {
            get
            {
                if (!Alive(m_current) || !m_current.gameObject.activeInHierarchy)
                    m_current = Runtime.NewBlankObject("EventSystem").AddComponent<EventSystem>();
                return m_current;
            }
            set => m_current = value;
        }
        public int pixelDragThreshold { get; set; } = 5;
        public bool IsPointerOverGameObject() => false;
    }
}
