// Stand-in for Unity's UI (UnityEngine.UI, Canvas) and events (UnityEngine.Events): state and listeners, no layout or drawing.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public float planeDistance = 100;
        public int sortingOrder;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        float fill = 1;
        public Sprite sprite;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.96f, 0.96f, 0.96f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f)
        };
    }

    public struct SpriteState
    {
        public Sprite pressedSprite, disabledSprite;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : Behaviour
    {
        Image img;
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
        public SpriteState spriteState;
        public Image image { get => img ? img : img = GetComponent<Image>(); set => img = value; }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        float v;
        public float minValue, maxValue = 1;
        /// <summary>
        /// Only clamps. There is no wholeNumbers and no onValueChanged, so setting value notifies
        /// no one, unlike Unity's Slider, which raises onValueChanged on a change.
        /// </summary>
        public float value { get => v; set => v = Mathf.Clamp(value, minValue, maxValue); }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public bool inertia = true;
        public Vector2 velocity;
        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();
        [NonSerialized] internal bool dragged;
        [NonSerialized] Vector2 last;

        // Run after LateUpdate: a fling glides on and slows down (Unity's deceleration rate 0.135),
        // and a moved content raises onValueChanged.
        internal void Tick()
        {
            if (!en || !content)
                return;
            if (!dragged)
            {
                // The rate is fixed here, where Unity reads it from the public decelerationRate
                // field.
                velocity = inertia ? velocity * (float)Math.Pow(0.135, Time.unscaledDeltaTime) : Vector2.zero;
                if (velocity.magnitude < 1)
                    velocity = Vector2.zero;
                content.anchoredPosition += velocity * Time.unscaledDeltaTime;
            }
            dragged = false;
            var p = content.anchoredPosition;
            if (p != last)
            {
                last = p;
                onValueChanged.Invoke(p);
            }
        }
    }
}
