// Stand-in for the Rewired input package: players read by action name; the host sets the values.
// API: ReInput.players.GetPlayer(int id) -> Player (same object for the same id, made on demand).
//   Player.GetAxis(string action) float; GetButtonDown(string action) bool.
//   Host side: player.SetAxis(string action, float value); player.SetButton(string action, bool down).
//   GetButtonDown is true from the SetButton call until the end of the next frame's LateUpdate.
//   Host.Reset clears all players.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            Host.AfterLateUpdate += () => { foreach (var p in players.all.Values) p.EndFrame(); };
            Host.OnReset += () => players.all.Clear();
        }
    }

    public sealed class PlayerHelper
    {
        internal readonly Dictionary<int, Player> all = new Dictionary<int, Player>();

        public Player GetPlayer(int playerId)
        {
            Player p;
            if (!all.TryGetValue(playerId, out p)) all[playerId] = p = new Player(playerId);
            return p;
        }
    }

    public class Player
    {
        public readonly int id;
        readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();

        internal Player(int id) { this.id = id; }

        public float GetAxis(string actionName) { float v; return axes.TryGetValue(actionName, out v) ? v : 0f; }
        public bool GetButtonDown(string actionName) { return down.Contains(actionName); }

        public void SetAxis(string actionName, float value) { axes[actionName] = value; }

        public void SetButton(string actionName, bool pressed)
        {
            if (pressed && held.Add(actionName)) down.Add(actionName);
            else if (!pressed) held.Remove(actionName);
        }

        internal void EndFrame() { down.Clear(); }
    }
}
