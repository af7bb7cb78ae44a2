/*
 * Creatable asset holding a world-map store flag and cog and gem amounts to add.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "RunTimeData", menuName = "ScriptableObjects/RunTimeData", order = 1)]
public class RunTimeData : ScriptableObject {
    [Header("World Map")]
    public bool ShowStoreOnWorldMapOpen;

    public int cogsToAdd;
    public int gemsToAdd;
}
