using UnityEngine;

/// <summary>
/// The layer masks the scene's scripts test against, built once from the project's layer names:
/// ground is what characters stand on (ground and one-way platforms), ennemys the enemies' layer,
/// ennemyCols what turns a walking enemy round (walls and other enemies).
/// </summary>
public class layerList
{
    public static layerList layers = new layerList();

    public LayerMask ground = LayerMask.GetMask("ground", "oneWayCollider");
    public LayerMask ennemys = LayerMask.GetMask("ennemy");
    public LayerMask ennemyCols = LayerMask.GetMask("ground", "ennemy");
}
