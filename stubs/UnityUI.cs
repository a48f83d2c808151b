// Stand-in for Unity UI (Image, Button), UnityEvent, the EventSystems namespace and TextMesh Pro's
// text. Not Unity: only what the scripts call; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        /// <summary>Every image shares this one until it is given its own, as in Unity.</summary>
        static readonly Material defaultMaterial = new Material(null);
        public Sprite sprite;
        public Color color = Color.white;
        public Material material = defaultMaterial;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action listener) => listeners.Add(listener);
        public void Invoke() => listeners.ForEach(listener => listener());
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Only here so that the namespace exists.</summary>
    public class EventSystem : MonoBehaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
        public float alpha = 1;
    }
}
