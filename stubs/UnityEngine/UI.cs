// Stand-in for the Unity engine, written here: UI texts and images, the graphic raycaster, pointer
// data, and the ad service (no ad network here: IsReady answers false unless a test makes it ready).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class GraphicRaycaster : MonoBehaviour
    {
        /// <summary>
        /// Appends each active Text or Image below this object whose rectangle (centre at its position
        /// from this object, size sizeDelta, in canvas units) holds the pointer.
        /// </summary>
        public virtual void Raycast(EventSystems.PointerEventData eventData, List<EventSystems.RaycastResult> resultAppendList)
        {
            Collect(transform, eventData.position, resultAppendList);
        }

        private void Collect(Transform parent, Vector2 point, List<EventSystems.RaycastResult> results)
        {
            foreach (var child in parent.children)
            {
                if (!child.gameObject.activeInHierarchy) continue;
                if (child is RectTransform rect && child.GetComponent<Graphic>() != null)
                {
                    var centre = transform.InverseTransformPoint(child.position);
                    if (Math.Abs(point.x - centre.x) <= rect.sizeDelta.x / 2f && Math.Abs(point.y - centre.y) <= rect.sizeDelta.y / 2f)
                        results.Add(new EventSystems.RaycastResult { gameObject = child.gameObject });
                }
                Collect(child, point, results);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    /// <summary>Not an ad service: there is no ad network here, so no ad is ever ready on its own.</summary>
    public static class Advertisement
    {
        internal static bool ready;

        public static bool IsReady() => ready;

        /// <summary>Shows nothing; hands the callback a finished result.</summary>
        public static void Show(ShowOptions options) => options.resultCallback?.Invoke(ShowResult.Finished);
    }
}
