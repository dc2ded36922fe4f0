// Stand-in for Unity: input is a device. One typed command a line becomes what Unity would deliver:
//   click NAME               mouse button down on NAME (Physics.Raycast from Camera.main hits its
//                            collider); on a Button it invokes onClick, on a Toggle it flips isOn
//   drag NAME onto TARGET    begin drag, drag over TARGET, drop on the first IDropHandler of TARGET
//                            and its ancestors, end drag
//   set NAME VALUE           Slider value, Dropdown value, InputField text, Toggle isOn
//   hover NAME               pointer enter (and exit from the object hovered before)
//   wait SECONDS             lets the frames run before the next command
//   look                     prints the active objects with their texts: the screen
//   quit                     ends the loop
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Input
    {
        internal static GameObject pointerTarget;
        private static GameObject _hovered;
        private static bool _mouseDown;

        public static Vector3 mousePosition => pointerTarget ? pointerTarget.transform.position : Vector3.zero;
        public static bool GetMouseButtonDown(int button) => button == 0 && _mouseDown;
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index), "No touch screen.");

        internal static void Clear() { pointerTarget = null; _hovered = null; _mouseDown = false; }
        internal static void EndFrame() => _mouseDown = false;

        /// <summary>Carries out one typed command; returns the seconds to wait before the next one.</summary>
        public static float Command(string line, TextWriter output)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return 0;
            try
            {
                switch (words[0])
                {
                    case "click": Click(Named(words, 1)); break;
                    case "drag":
                        var onto = Array.IndexOf(words, "onto");
                        if (onto < 2) throw new ArgumentException("drag NAME onto TARGET");
                        Drag(Named(words, 1, onto), Named(words, onto + 1)); break;
                    case "set": Set(Named(words, 1, 2), string.Join(" ", words.Skip(2))); break;
                    case "hover": Hover(Named(words, 1)); break;
                    case "wait": return float.Parse(words[1], CultureInfo.InvariantCulture);
                    case "look": output.Write(Look()); break;
                    case "quit": Application.Quit(); break;
                    default: output.WriteLine("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                output.WriteLine(e.Message);
            }
            return 0;
        }

        private static GameObject Named(string[] words, int from, int to = -1)
        {
            var name = string.Join(" ", words.Skip(from).Take((to < 0 ? words.Length : to) - from));
            return GameObject.Find(name) ?? throw new ArgumentException("no active object named '" + name + "'");
        }

        public static void Click(GameObject target)
        {
            pointerTarget = target;
            _mouseDown = true;
            if (target.TryGetComponent<Button>(out var button) && button.interactable) button.onClick.Invoke();
            if (target.TryGetComponent<Toggle>(out var toggle) && toggle.interactable) toggle.isOn = !toggle.isOn;
            foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(new PointerEventData(EventSystem.current) { position = target.transform.position });
        }

        public static void Drag(GameObject card, GameObject target)
        {
            // The pointer goes through a graphic that is no raycast target: it can't be picked up.
            if (card.TryGetComponent<Graphic>(out var graphic) && !graphic.raycastTarget)
                throw new ArgumentException(card.name + " can't be picked up");
            var data = new PointerEventData(EventSystem.current) { pointerDrag = card, position = card.transform.position };
            pointerTarget = card;
            foreach (var h in card.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
            pointerTarget = target;
            data.position = target.transform.position;
            foreach (var h in card.GetComponents<IDragHandler>()) h.OnDrag(data);
            var drop = EventSystem.Under(target).Select(g => g.GetComponent<IDropHandler>()).FirstOrDefault(h => h != null);
            drop?.OnDrop(data);
            foreach (var h in card.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
        }

        public static void Set(GameObject target, string value)
        {
            if (target.TryGetComponent<Slider>(out var slider)) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
            else if (target.TryGetComponent<TMP_Dropdown>(out var dropdown)) dropdown.value = int.Parse(value);
            else if (target.TryGetComponent<TMP_InputField>(out var input)) { input.text = value; input.onEndEdit.Invoke(value); }
            else if (target.TryGetComponent<Toggle>(out var toggle)) toggle.isOn = bool.Parse(value);
            else throw new ArgumentException(target.name + " takes no value");
        }

        public static void Hover(GameObject target)
        {
            var data = new PointerEventData(EventSystem.current) { position = target.transform.position };
            if (_hovered && _hovered != target)
                foreach (var h in _hovered.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
            _hovered = target;
            pointerTarget = target;
            foreach (var h in target.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
        }

        /// <summary>The active hierarchy, with each text, control value and card name.</summary>
        public static string Look()
        {
            var screen = new System.Text.StringBuilder();
            foreach (var root in Engine.roots.ToList()) Look(root, 0, screen);
            return screen.ToString();
        }

        private static void Look(Transform t, int depth, System.Text.StringBuilder screen)
        {
            if (!t.gameObject.activeSelf) return;
            var line = new string(' ', depth * 2) + t.name;
            var go = t.gameObject;
            if (go.TryGetComponent<TMP_Text>(out var text) && !string.IsNullOrEmpty(text.text)) line += " \"" + text.text + "\"";
            if (go.TryGetComponent<Button>(out var button)) line += button.interactable ? " [button]" : " [button, off]";
            if (go.TryGetComponent<Toggle>(out var toggle)) line += " [toggle " + (toggle.isOn ? "on" : "off") + (toggle.interactable ? "" : ", off") + "]";
            if (go.TryGetComponent<Slider>(out var slider)) line += " [slider " + slider.value.ToString(CultureInfo.InvariantCulture) + "]";
            if (go.TryGetComponent<TMP_Dropdown>(out var dropdown)) line += " [dropdown " + dropdown.value + ": " + string.Join(" | ", dropdown.options.Select(o => o.text)) + "]";
            if (go.TryGetComponent<TMP_InputField>(out var input)) line += " [input \"" + input.text + "\"]";
            screen.AppendLine(line);
            foreach (var child in t.children.ToList()) Look(child, depth + 1, screen);
        }
    }
}
