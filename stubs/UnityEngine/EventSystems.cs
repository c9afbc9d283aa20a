// Stands in for the Unity engine's event system (UnityEngine.EventSystems): a raycast at a screen
// point returns the active UI objects whose RectTransform holds it.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current
        {
            get { return FindObjectOfType<EventSystem>(); }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (RectTransform r in FindObjectsOfType<RectTransform>())
            {
                if (r.rect.Contains(eventData.position))
                {
                    raycastResults.Add(new RaycastResult { gameObject = r.gameObject });
                }
            }
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
