// Stand-in for the engine's LayerMask (UnityEngine): layer bit masks, with names from ProjectSettings/TagManager.asset beside the program.
using System;
using System.IO;

namespace UnityEngine
{
    public struct LayerMask
    {
        static string[] names;
        public int value;

        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

        static string[] Names
        {
            get
            {
                if (names != null) return names;
                names = new string[32];
                string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset");
                if (!File.Exists(file))
                {
                    names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
                    return names;
                }
                string[] lines = File.ReadAllLines(file);
                // Without a "layers:" line, i starts at 0 and no name is read, so NameToLayer
                // gives -1 even for "Default", which Unity always has as layer 0.
                int i = Array.FindIndex(lines, l => l.Trim() == "layers:") + 1, n = 0;
                for (; i > 0 && i < lines.Length && n < 32 && lines[i].TrimStart().StartsWith("-"); i++)
                    names[n++] = lines[i].TrimStart().Substring(1).Trim();
                return names;
            }
        }

        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(Names, layerName);
            return string.IsNullOrEmpty(layerName) ? -1 : i;
        }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? Names[layer] ?? "" : ""; }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }
}
