/*
 * Turns a Ferr2D path into a chain of straight segments with running distances, then places a
 * dummy transform along them by alpha, which runs from 0 at the first vertex to 1 at the last.
 * Start finds the path and terrain, moves the dummy under the path and builds the segments.
 * MoveDummy changes alpha and, while active, finds the segment containing it and positions the
 * dummy there.
 */
using UnityEngine;
using System.Collections.Generic;

//Permet de parcourir les points d'un chemin
public class FerrPathFollow : MonoBehaviour
{


    #region var éditeur
    //invert le sens du path
    public bool invert = false;
    //déclare si l'échelle est active ou non
    public bool active = false;
    public float zOffset;
    #endregion

    //informations du chemin
    [System.Serializable]
    public class PathInfo
    {
        

        public float TotalLength;
        public List<NodeInfo> nodes;
        public int currentNode;
        public float currentDist;

        /// <summary>
        /// Turns alpha into a distance (alpha 0.5 on a 10-unit path gives 5). It keeps the cached
        /// node if that still contains the distance, otherwise it scans from the first node. A
        /// distance on a boundary matches the earlier node, and no match leaves currentNode
        /// unchanged.
        /// </summary>
        public void SetCurrentNode(float alpha)
        {
            currentDist = (alpha) * TotalLength;
            if (nodes[currentNode].startValue <= currentDist && nodes[currentNode].endValue >= currentDist)
            {
                return;
            }
            for(int i = 0; i < nodes.Count;i++)
            {
                if(nodes[i].startValue <= currentDist && nodes[i].endValue >= currentDist)
                {
                    currentNode = i;
                    break;
                }
            }
        }
        
    }
    //information d'un segment du chemin
    [System.Serializable]
    public class NodeInfo {
        public Vector2 startPos;
        public Vector2 endPos;
        public Collider2D startCol;
        public Collider2D endCol;
        public float startValue;
        public float endValue;
        public float length;
    }
    //Utilisé lors de la création du path pour stocker toutes les informations des segments
    public PathInfo info;

    public Ferr2D_Path path;
    public Ferr2DT_PathTerrain terr;

    [Range(0, 1)]
    public float alpha;
    public Transform dummy;
    public Vector3 pos;
    public List<Vector2> vert;
    void Start()
    {

        active = false;
        if (path == null) {
            path = GetComponent<Ferr2D_Path>();
        }
        terr = path.GetComponent<Ferr2DT_PathTerrain>();
        if(dummy!= null)
            dummy.SetParent(path.transform);
        SetPathInfo();
    }

    void SetPathInfo()
    {
        // Smoothed paths are resampled using the terrain's split distance; otherwise the path's
        // own vertices are used.
        if (terr.smoothPath)
        {
            vert = path.GetVertsSmoothed(terr.splitDist, false);
        }
        else
        {
            vert = path.GetVertsRaw();
        }
        // TotalLength is reset here but nodes is only appended to, so the list has to start empty.
        info.TotalLength = 0;
        for (int i = 0; i < vert.Count - 1; i++)
        {
            NodeInfo nf = new NodeInfo();
            // Each node starts at the running total: vertices (0,0), (3,4), (3,10) give nodes
            // spanning 0–5 and 5–11 and a TotalLength of 11.
            nf.startValue = info.TotalLength;
            nf.startPos = vert[i];
            nf.endPos = vert[i + 1];
            nf.length = Vector2.Distance(nf.startPos, nf.endPos);
            nf.endValue = nf.startValue + nf.length;
            info.TotalLength += nf.length;
            info.nodes.Add(nf);
        }

    }

    //met le dummy à la position actuelle spécifiée
    public void SetDummyPosition()
    {
        // The fraction through the node is lerped between its endpoints in the path's local space:
        // distance 8 in the 5–11 node gives 0.5. Local space works because the dummy is a child of
        // the path.
        float alphaInNode = (info.currentDist - info.nodes[info.currentNode].startValue)/info.nodes[info.currentNode].length;
        Vector3 dummyPos = Vector3.Lerp(info.nodes[info.currentNode].startPos, info.nodes[info.currentNode].endPos,alphaInNode);
        dummy.localPosition = dummyPos + Vector3.forward * zOffset;
    }
    //bouge le dummy legerement
    public void MoveDummy(float amount, float speed) {
        // amount × speed × frame time is a distance, and dividing by TotalLength makes it an alpha
        // step, negated when invert is set. Amount 1, speed 2 and 0.5 s on an 11-unit path add
        // about 0.09.
        float _alpha = alpha + ((!invert) ? 1 : -1) * amount * speed * Time.deltaTime / info.TotalLength;
        alpha = Mathf.Clamp01(_alpha);
        // Alpha changes even while inactive, but the dummy only moves while active.
        if (active)
        {
            info.SetCurrentNode(alpha);
            SetDummyPosition();
        }
    }
}
