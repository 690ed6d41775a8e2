// Stand-in for the Unity player's side: what the host program and the tests drive the engine with.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        // The player's screen in canvas units: a graphic this large takes every tap meant for what is drawn beneath it.
        public static readonly Vector2 ScreenSize = new Vector2(1920, 1080);
        public static Action<string> Output = Console.WriteLine;
        public static bool QuitRequested;

        public static void Reset() => Engine.Reset();

        public static void SetPlayerSettings(string productName, string companyName, string version)
        {
            Application.productName = productName;
            Application.companyName = companyName;
            Application.version = version;
        }

        public static void RegisterLayer(int layer, string name) => LayerMask.names[name] = layer;
        public static void RegisterScene(string name, Action build) => Engine.scenes.Add((name, build));

        // Everything made inside `build` is a template outside any scene.
        public static GameObject Prefab(string resourcePath, Func<GameObject> build)
        {
            Engine.tmpl++;
            try
            {
                var g = build();
                Resources.map[resourcePath] = g;
                return g;
            }
            finally
            {
                Engine.tmpl--;
            }
        }

        public static void LoadFirstScene() => Engine.Load(0);

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Engine.Frame();
        }

        public static void Wait(float seconds) => Step((int)Math.Ceiling(seconds / Time.unscaledDeltaTime - 1e-3));
        public static void HoldMouse(bool held) => Input.mouse = held;
        public static void PressKey(KeyCode key) => Input.down.Add(key);
        public static void SetAxis(string name, float value) => Input.axes[name] = value;

        // As Unity's event system taps from within a frame, a script made in the last frame has had its Start.
        public static bool Click(string name)
        {
            Engine.Starts();
            Button b = null;
            foreach (var x in Buttons())
                if (x.name == name && x.interactable && (b is null || x.id > b.id))
                    b = x;
            if (b is not null)
                Engine.Guard(b.onClick.Invoke);
            return b is not null;
        }

        public static bool Drag(float dx)
        {
            var s = Object.ActiveComponents<ScrollRect>().Find(x => x.en && x.content);
            if (s is null)
                return false;
            s.content.anchoredPosition += new Vector2(dx, 0);
            s.velocity = new Vector2(dx / 0.02f, 0);
            s.dragged = true;
            return true;
        }

        public static List<Text> Texts() => Object.ActiveComponents<Text>().FindAll(t => t.en && Drawn(t));

        // What a tap reaches: no canvas drawn above the button's own holds a full-screen graphic.
        public static List<Button> Buttons()
        {
            int top = Object.ActiveComponents<Graphic>().Where(g => g.en && Drawn(g) && g.rectTransform.sizeDelta.x >= ScreenSize.x
                && g.rectTransform.sizeDelta.y >= ScreenSize.y).Select(Order).DefaultIfEmpty(int.MinValue).Max();
            return Object.ActiveComponents<Button>().FindAll(b => b.en && Drawn(b) && Order(b) >= top);
        }

        // A disabled canvas draws nothing, nor do the canvases inside it.
        static bool Drawn(Component c)
        {
            for (var t = c.transform; t is not null; t = t.par)
                if (t.GetComponent<Canvas>() is Canvas k && !k.en)
                    return false;
            return true;
        }

        static int Order(Component c) => c.GetComponentInParent<Canvas>()?.sortingOrder ?? 0;
    }
}
