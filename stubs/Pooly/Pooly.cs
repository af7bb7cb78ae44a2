// Stand-in for the Ez.Pooly pooling package: spawns copies of a prefab and reuses despawned ones.
using System.Collections.Generic;
using UnityEngine;

namespace Ez.Pooly
{
    public static class Pooly
    {
        // Each prefab's copies; a despawned copy is inactive and listed in despawned.
        static readonly Dictionary<Transform, List<Transform>> clones = new Dictionary<Transform, List<Transform>>();
        static readonly HashSet<Transform> despawned = new HashSet<Transform>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            Host.OnReset += () => { clones.Clear(); despawned.Clear(); };
        }

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            List<Transform> list;
            if (!clones.TryGetValue(prefab, out list)) clones[prefab] = list = new List<Transform>();
            list.RemoveAll(t => t == null);
            Transform c = list.Find(t => despawned.Contains(t));
            if (c == null) list.Add(c = Object.Instantiate(prefab, position, rotation));
            despawned.Remove(c);
            c.position = position;
            c.rotation = rotation;
            c.gameObject.SetActive(true);
            return c;
        }

        public static void Despawn(Transform clone)
        {
            if (clone == null) return;
            despawned.Add(clone);
            clone.gameObject.SetActive(false);
        }

        public static void DespawnAllClonesOfPrefab(Transform prefab)
        {
            List<Transform> list;
            if (!clones.TryGetValue(prefab, out list)) return;
            foreach (Transform t in list.ToArray())
                if (t != null && !despawned.Contains(t)) Despawn(t);
        }
    }
}
