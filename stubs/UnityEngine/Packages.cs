// Stand-in for Unity's packages TextMeshPro (TMPro), DOTween (DG.Tweening) and Localization
// (UnityEngine.Localization, UnityEngine.ResourceManagement.AsyncOperations), none of which NuGet
// serves. Tweens move their transform over the duration on the frame loop; the string table is
// the project's own CSV file (key, then one column a locale).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        /// <summary>
        /// Assigning text raises no event here. TextMeshPro's input field raises onValueChanged
        /// when the text changes.
        /// </summary>
        public string text = "";
    }

    public class TMP_Dropdown : UnityEngine.UI.Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) => this.text = text;
        }

        public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        private TMP_Text _captionText;
        private int _value;

        /// <summary>The caption shows the chosen option; made as a child label when none is given.</summary>
        public TMP_Text captionText
        {
            get
            {
                if (_captionText == null)
                {
                    var label = new GameObject("Label");
                    label.transform.SetParent(transform, false);
                    _captionText = label.AddComponent<TextMeshProUGUI>();
                    RefreshShownValue();
                }
                return _captionText;
            }
            set => _captionText = value;
        }

        public int value
        {
            get => _value;
            set
            {
                var v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (v == _value) return;
                _value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void RefreshShownValue()
        {
            if (_captionText != null) _captionText.text = _value < options.Count ? options[_value].text : "";
        }

        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> texts)
        {
            options.AddRange(texts.Select(t => new OptionData(t)));
            RefreshShownValue();
        }
    }
}

namespace DG.Tweening
{
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public class Tween
    {
        internal Transform target;
        internal float duration, elapsed;
        internal bool relative, started, killed;
        internal Action<float> apply;
        internal Action begin;

        internal void Step()
        {
            if (!target) { killed = true; return; }
            if (!started) { started = true; begin(); }
            elapsed += Time.deltaTime;
            // The progress runs linearly with time. DOTween eases tweens with OutQuad by default,
            // so it moves faster at the start.
            var t = duration <= 0 ? 1f : Mathf.Clamp01(elapsed / duration);
            apply(t);
            if (t >= 1f) killed = true;
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static void Step()
        {
            foreach (var t in tweens.ToList()) t.Step();
            tweens.RemoveAll(t => t.killed);
        }

        /// <summary>Start and end are taken when the tween first runs, after SetRelative.</summary>
        internal static Tweener To(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            var tween = new Tweener { target = target, duration = duration };
            Vector3 from = default, to = default;
            tween.begin = () => { from = get(); to = tween.relative ? from + end : end; };
            tween.apply = t => set(Vector3.Lerp(from, to, t));
            tweens.Add(tween);
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(target, duration, () => target.position, v => target.position = v, endValue);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(target, duration, () => target.localScale, v => target.localScale = v, endValue);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion from = default;
            // The mode argument is ignored here. DOTween uses it to choose the path of the
            // rotation, for example whether to go beyond 360 degrees.
            var tween = DOTween.To(target, duration, () => Vector3.zero, _ => { }, endValue);
            var begin = tween.begin;
            tween.begin = () => { begin(); from = target.rotation; };
            tween.apply = t => target.rotation = tween.relative
                ? from * Quaternion.Euler(endValue * Mathf.Clamp01(t))
                : Quaternion.Slerp(from, Quaternion.Euler(endValue), t);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    /// <summary>Yielded in a coroutine; it is complete at once.</summary>
    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        public TObject Result { get; internal set; }
        public AsyncOperationStatus Status { get; internal set; }
        public Exception OperationException { get; internal set; }
        public bool IsDone => Status != AsyncOperationStatus.None;
        public object Current => null;
        public bool MoveNext() => false;
        public void Reset() { }
    }
}

namespace UnityEngine.Localization
{
    public class Locale
    {
        public string Identifier { get; }
        public Locale(string identifier) => Identifier = identifier;
        public override string ToString() => Identifier;
    }
}

namespace UnityEngine.Localization.Settings
{
    public class LocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale>();
    }

    public class LocalizedStringDatabase
    {
        /// <summary>The text of the key in the selected locale, read from the table's CSV file.</summary>
        public string GetLocalizedString(string tableName, string key)
        {
            var table = LocalizationSettings.Table(tableName);
            var column = LocalizationSettings.AvailableLocales.Locales.IndexOf(LocalizationSettings.SelectedLocale);
            if (table.TryGetValue(key, out var row) && column >= 0 && column < row.Length && row[column] != "")
                return row[column];
            return $"No translation found for '{key}' in {tableName}";
        }
    }

    public class LocalizationSettings
    {
        private static readonly Dictionary<string, Dictionary<string, string[]>> _tables = new Dictionary<string, Dictionary<string, string[]>>();
        private static LocalesProvider _locales;
        private static Locale _selected;

        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();

        public static LocalesProvider AvailableLocales
        {
            get
            {
                if (_locales == null)
                {
                    _locales = new LocalesProvider();
                    Table("AlvimexLocalizationTable");
                }
                return _locales;
            }
        }

        /// <summary>The first locale of the table until one is chosen.</summary>
        public static Locale SelectedLocale
        {
            get => _selected ?? AvailableLocales.Locales.FirstOrDefault();
            // Setting the locale raises no event here. Unity Localization raises
            // SelectedLocaleChanged.
            set => _selected = value;
        }

        public static AsyncOperationHandle<LocalizationSettings> InitializationOperation
        {
            get
            {
                try
                {
                    Table("AlvimexLocalizationTable");
                    // Result stays null here. Unity Localization's handle gives the settings
                    // object as its Result.
                    return new AsyncOperationHandle<LocalizationSettings> { Status = AsyncOperationStatus.Succeeded };
                }
                catch (IOException e)
                {
                    return new AsyncOperationHandle<LocalizationSettings> { Status = AsyncOperationStatus.Failed, OperationException = e };
                }
            }
        }

        /// <summary>Reads TABLE.csv beside the program once: a header "key,LOCALE,..." then a row a key.</summary>
        internal static Dictionary<string, string[]> Table(string name)
        {
            if (_tables.TryGetValue(name, out var table)) return table;
            var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, name + ".csv"), Encoding.UTF8);
            var header = SplitCsv(lines[0]);
            _locales ??= new LocalesProvider();
            if (_locales.Locales.Count == 0)
                _locales.Locales.AddRange(header.Skip(1).Select(id => new Locale(id)));
            table = new Dictionary<string, string[]>();
            foreach (var line in lines.Skip(1).Where(l => l.Trim() != ""))
            {
                var cells = SplitCsv(line);
                table[cells[0]] = cells.Skip(1).ToArray();
            }
            _tables[name] = table;
            return table;
        }

        private static List<string> SplitCsv(string line)
        {
            var cells = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                var ch = line[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"') { cell.Append('"'); i++; }
                    else if (ch == '"') quoted = false;
                    else cell.Append(ch);
                }
                else if (ch == '"') quoted = true;
                else if (ch == ',') { cells.Add(cell.ToString()); cell.Clear(); }
                else cell.Append(ch);
            }
            cells.Add(cell.ToString());
            return cells;
        }
    }
}
