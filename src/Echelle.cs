/*
 * Builds a trigger circle at every vertex of the FerrPathFollow path and records which of them a
 * collider named VerticalHang is touching. InitLadder turns those touched triggers into a starting
 * alpha on the path, activates following and marks the player as on the ladder. ExitLadder only
 * switches following off. Start needs the FerrPathFollow vert and info.nodes lists to be filled
 * already.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class Echelle : MonoBehaviour {
    public float inputAxe;
    public axe AxeEchelle;

    [HideInInspector]
    public FerrPathFollow pathFollow;
    public List<Collider2D> dummies;
    public bool rectiligne;
    public enum axe
    {
        Horizontal,
        Vertical
    }

    void Start()
    {
		
        pathFollow = GetComponent<FerrPathFollow>();
        //creation des dummys de collision a partir des verts du pathFollow
        for (int i = 0; i < pathFollow.vert.Count; i++)
        {
            GameObject go = new GameObject("dum" + i);
            go.transform.SetParent(pathFollow.path.transform);
            go.transform.localPosition = pathFollow.vert[i];
            go.layer = 25;
            CircleCollider2D col = go.AddComponent<CircleCollider2D>();
            
            DummyManager DM = go.AddComponent<DummyManager>();
            DM.onTriggerEnterEventWithWho += AddDummy;
            DM.onTriggerExitEventWithWho += RemoveDummy;
            col.radius = pathFollow.terr.splitDist / 2;
            col.isTrigger = true;
            // With n vertices there are n-1 nodes. Inner vertices serve as one node's startCol and
            // the previous node's endCol, and the last vertex is only an endCol.
            if (i <= pathFollow.info.nodes.Count - 1)
            {
                pathFollow.info.nodes[i].startCol = col;
            }
            if (i > 0)
            {
                pathFollow.info.nodes[i - 1].endCol = col;
            }

        }
    }
       

    public void InitLadder(PlayerManager player)
    {
        // If no vertex trigger is touched there is no point to start from, so the ladder is not
        // entered.
        if (dummies.Count == 0)

        {
            Debug.Log("pas de dummy...");
            return;
        }

        float _alpha = 0;

        pathFollow.active = true;
        // Si c'est rectiligne, on prend la position sur l'axe demande par rapport au premier point  le du chemin
        if (rectiligne)
        {
            if (AxeEchelle == axe.Vertical)
            {
                Vector3 posd = player.transform.position;
                // Distance along one axis from the first vertex, divided by the total path length,
                // gives alpha: 3 units above it on a 12-unit ladder gives 0.25. This matches the
                // path only when it runs straight along that axis.
                _alpha = Mathf.Abs(posd.y - pathFollow.info.nodes[0].startCol.transform.position.y) / pathFollow.info.TotalLength;
            }
            if (AxeEchelle == axe.Horizontal)
            {
                Vector3 posd = player.transform.position;
                _alpha = Mathf.Abs(posd.x - pathFollow.info.nodes[0].startCol.transform.position.x) / pathFollow.info.TotalLength;
            }
            _alpha = Mathf.Clamp01(_alpha);

        } else if (dummies.Count>=2) // si on a plusieurs dummy on prend le point entre les deux plus proches
        {
            // Sorting by distance to the player puts the two nearest vertex triggers first.
            dummies = dummies.OrderBy(t => Vector2.Distance(t.transform.position, player.transform.position)).ToList();
            Collider2D col1 = dummies[0];
            Collider2D col2 = dummies[1];
            // A trigger's path distance is the startValue of the node it starts or the endValue of
            // the node it ends, and both hold the same vertex distance; FirstOrDefault gives 0 if
            // no node matches. Triggers at 4 and 6 on a 20-unit path give (0.2 + 0.3) / 2 = 0.25.
            float col1Value = pathFollow.info.nodes.Where(d => d.startCol == col1 || d.endCol == col1).Select(d => d.startCol == col1 ? d.startValue : d.endValue).FirstOrDefault()/pathFollow.info.TotalLength;
            float col2Value = pathFollow.info.nodes.Where(d => d.startCol == col2 || d.endCol == col2).Select(d => d.startCol == col2 ? d.startValue : d.endValue).FirstOrDefault()/ pathFollow.info.TotalLength;
            _alpha = (col1Value + col2Value) / 2f;
        } else //sinon le plus proche
        {
            Collider2D col = dummies[0];
            _alpha = pathFollow.info.nodes.Where(d=>d.startCol == col || d.endCol == col).Select(d => d.startCol == col ? d.startValue : d.endValue).FirstOrDefault() / pathFollow.info.TotalLength;
        }       
        pathFollow.alpha = _alpha;

        player._states.onLadder = true;
    }
    public void AddDummy(Collider2D other,Collider2D col) {
        // Only a collider named VerticalHang adds a trigger, and the Contains check keeps a vertex
        // from being listed twice.
        if(!dummies.Contains(col) && other.name == "VerticalHang") {
            dummies.Add(col);
        }
    }
    public void RemoveDummy(Collider2D other, Collider2D col) {
        if (dummies.Contains(col))
        {
            dummies.Remove(col);
        }
    }
    public void ExitLadder()
    {
        pathFollow.active = false;
    }
}
