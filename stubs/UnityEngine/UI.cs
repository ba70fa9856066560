/*
 * Engine stand-in: events, the UI components (Text, Image, Button, ScrollRect, the text-mesh text
 * and input field) and the ad network's plain stand-in. A button's click listeners are either
 * added by code (AddListener) or wired as the engine's inspector wires them
 * (AddPersistentListener: a target object, a method name and an optional argument), and only the
 * wired ones are copied, pointing at the copy, when the button is instantiated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        private List<(Object target, string method, object argument, bool hasArgument)> persistent = new List<(Object, string, object, bool)>();

        public void AddPersistentListener(Object target, string methodName)
        {
            persistent.Add((target, methodName, null, false));
        }

        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            persistent.Add((target, methodName, argument, true));
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = persistent.Select(p => (p.target != null && map.TryGetValue(p.target, out Object mapped) ? mapped : p.target, p.method, p.argument, p.hasArgument)).ToList();
            return copy;
        }

        internal void InvokePersistent(object dynamicArgument)
        {
            foreach ((Object target, string name, object argument, bool hasArgument) in persistent.ToArray())
            {
                if (Object.IsNull(target))
                {
                    continue;
                }
                object value = hasArgument ? argument : dynamicArgument;
                MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == name)
                    .OrderBy(m => m.GetParameters().Length == (value == null && !hasArgument ? 0 : 1) ? 0 : 1)
                    .First();
                Engine.Invoke(method, target, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Nothing uses it; it is here so that the namespace the scripts import exists.</summary>
    internal abstract class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        public bool IsInteractable() => interactable;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour
    {
        public Vector2 normalizedPosition;
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = string.Empty;
    }

    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        public class SubmitEvent : UnityEngine.Events.UnityEvent<string>
        {
        }

        public string text = string.Empty;
        public SubmitEvent onEndEdit = new SubmitEvent();
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { internal get; set; }
    }

    /// <summary>The ad network's plain stand-in: no ad is shown and it reports a finished view.</summary>
    public static class Advertisement
    {
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Engine.Output("ad stand-in: no ad shown for " + placementId);
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
