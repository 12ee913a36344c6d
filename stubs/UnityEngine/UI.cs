// Stand-in for the Unity engine: UnityEngine.UI, EventSystems, Events, Analytics (a service
// stand-in that prints "[analytics] <name> key=value ...") and the post-processing volume.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    /// <summary>Anything drawn on a canvas: nothing is drawn, the host reads the texts.</summary>
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
    }

    public class Toggle : Behaviour { }
}

namespace UnityEngine
{
    public class Font : Object { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// This stub drops the event system argument; Unity's BaseEventData keeps it and exposes
        /// its input module and selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public class EventSystem : Behaviour
    {
        public static EventSystem current;

        public GameObject currentSelectedGameObject { get; private set; }

        internal override void EngineEnable() => current = this;

        /// <summary>Calls OnSelect on the new object's ISelectHandler components.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (currentSelectedGameObject == selected)
                return;
            // Unity first sends OnDeselect to the previously selected object; this stub sends no
            // deselect event.
            currentSelectedGameObject = selected;
            if (selected == null)
                return;
            foreach (ISelectHandler handler in selected.GetComponents<ISelectHandler>())
                handler.OnSelect(new BaseEventData(this));
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
            => Engine.Out.WriteLine("[analytics] " + string.Join(" ", new[] { customEventName }.Concat(eventData.Select(p => p.Key + "=" + p.Value))));
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessProfile : ScriptableObject { }

    public class PostProcessVolume : Behaviour
    {
        public PostProcessProfile profile;
    }
}
