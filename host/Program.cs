// The host example: it plays Unity's part. It registers the prefabs the scripts load and a
// builder for each scene they load, loads the boot scene and runs the engine stand-in's loop,
// reading input commands from standard input (see stubs/UnityEngine/Input.cs).
using System;
using Scripts.Alvimex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        public const string Boot = "Initialization";

        public static void Main()
        {
            Start();
            Engine.Run(Console.In);
        }

        /// <summary>Registers the prefabs and the scenes, then asks for the boot scene.</summary>
        public static void Start()
        {
            Engine.Reset();
            Resources.Register("Modelos/Carta_Esp", CardPrefab);
            Resources.Register("Modelos/Carta_Mano_Esp", HandCardPrefab);
            Resources.Register("Modelos/Shadow", () => Obj("Shadow", null, typeof(Image), typeof(LayoutElement)));
            SceneManager.Register(Boot, BuildBoot);
            SceneManager.Register("MenuPrincipal", BuildMenuPrincipal);
            RegisterChinchonScenes();
            RegisterChinchonTutorialScene();
            RegisterBriscaScenes();
            SceneManager.LoadScene(Boot);
        }

        static partial void RegisterChinchonScenes();
        static partial void RegisterChinchonTutorialScene();
        static partial void RegisterBriscaScenes();

        /// <summary>The boot scene: Initialization, and the Sonido object kept across scenes.</summary>
        static void BuildBoot()
        {
            Obj("Initialization", null, typeof(Initialization));
            var sonido = Obj("Sonido", null, typeof(AudioSource), typeof(Sonido));
            Obj("Music", sonido.transform, typeof(AudioSource)).GetComponent<AudioSource>().loop = true;
        }

        /// <summary>The table card: back and face renderers, an animator and a collider to click.</summary>
        static GameObject CardPrefab()
        {
            var card = Obj("Carta_Esp", null, typeof(Cartas_Esp), typeof(Animator), typeof(BoxCollider));
            Obj("Reverso", card.transform, typeof(MeshRenderer));
            Obj("Anverso", card.transform, typeof(MeshRenderer));
            return card;
        }

        static GameObject HandCardPrefab() =>
            Obj("Carta_Mano_Esp", null, typeof(Image), typeof(Cartas_Esp), typeof(Draggable), typeof(CanvasGroup), typeof(LayoutElement), typeof(Animator));

        // --- what the editor does: objects, components, texts and wiring ---

        public static GameObject Obj(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        public static GameObject Obj(string name, Transform parent, string tag, params Type[] components)
        {
            var go = Obj(name, parent, components);
            go.tag = tag;
            return go;
        }

        public static TMPro.TextMeshProUGUI Text(string name, Transform parent, string text = "")
        {
            var label = Obj(name, parent).AddComponent<TMPro.TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        public static Button Button(string name, Transform parent, params UnityEngine.Events.UnityAction[] onClick)
        {
            var button = Obj(name, parent, typeof(Image)).AddComponent<Button>();
            foreach (var action in onClick) button.onClick.AddListener(action);
            return button;
        }

        public static TMPro.TMP_Dropdown Dropdown(string name, Transform parent, params string[] options)
        {
            var dropdown = Obj(name, parent, typeof(Image)).AddComponent<TMPro.TMP_Dropdown>();
            dropdown.AddOptions(new System.Collections.Generic.List<string>(options));
            return dropdown;
        }

        public static Slider Slider(string name, Transform parent, float min = 0f, float max = 1f)
        {
            var slider = Obj(name, parent).AddComponent<Slider>();
            slider.minValue = min;
            slider.maxValue = max;
            return slider;
        }

        public static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>A camera tagged MainCamera, from which clicks are cast.</summary>
        public static void Camera() => Obj("Main Camera", null, "MainCamera", typeof(UnityEngine.Camera)).transform.position = new Vector3(0, 10, -10);
    }
}
