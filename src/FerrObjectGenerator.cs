/*
 * Fills each straight segment of a Ferr2D path with decorative sprites or prefab copies, placed in
 * a container object beside this one that is emptied and refilled on every Generate call. A cursor
 * moves along each segment by each piece's width plus a random gap. At each slot it picks a piece
 * at random, avoiding the last one placed, and places it unless a random roll falls under
 * emptyRatio or the piece would run past the segment end. Placed pieces are centred in their slot,
 * turned to the segment's slope, randomly scaled and given the terrain's colour and sorting.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[DisallowMultipleComponent]
public class FerrObjectGenerator : MonoBehaviour {
    public enum SpriteObject {
        Sprite,
        Prefab
    }
    public SpriteObject spriteOrPrefab = SpriteObject.Sprite;

    Ferr2DT_PathTerrain terrain;
    Ferr2D_Path path;
    public float spacingMin = 5;
    public float spacingMax = 5;
    public float emptyRatio = 0.25f;
    public float sizeMultiplier = 1;
    public float sizeMultiplierMax;
    public float yOffset;
    public List<Sprite> sprites;
    public List<GameObject> objects;
    public Transform container;
    float pixelPerUnits;
    public bool autoDeactivate = true;
    int lastIndex;
    public void Generate() {
        // With nothing to place, the method returns before touching the terrain or the container.
        if ((spriteOrPrefab == SpriteObject.Sprite && sprites.Count == 0) 
            || (spriteOrPrefab == SpriteObject.Prefab && objects.Count == 0)) return;

        terrain = GetComponent<Ferr2DT_PathTerrain>();
        path = GetComponent<Ferr2D_Path>();
        if (path == null || terrain == null) {
            Debug.LogError("Needs Ferr2d terrain");
            return;
        }
        // The container is reused only while it is a sibling of this object; otherwise a new one
        // named after this object plus "Objects" is made under the same parent.
        if (container == null || container.parent != transform.parent) {
            container = new GameObject(this.gameObject.name + "Objects").transform;
            container.SetParent(transform.parent);
            container.localScale = Vector3.one;
            container.position = transform.position;
        }
        // Quality settings are copied only when the container has no QualityObject yet.
        if (GetComponent<QualityObject>() != null && container.GetComponent<QualityObject>() == null) {
            QualityObject qu = container.gameObject.AddComponent<QualityObject>();
            qu.LowQuality = GetComponent<QualityObject>().LowQuality;
            qu.MediumQuality = GetComponent<QualityObject>().MediumQuality;
            qu.HighQuality = GetComponent<QualityObject>().HighQuality;
            qu.optimisationType = GetComponent<QualityObject>().optimisationType;
        }

        pixelPerUnits = terrain.pixelsPerUnit;
        container.position = terrain.transform.position;
        // Earlier pieces are destroyed immediately, so a repeated call replaces them instead of
        // adding more; DestroyImmediate also works outside play mode.
        while(container.childCount > 0) {
            DestroyImmediate(container.GetChild(0).gameObject);
        }
        // Each pair of consecutive vertices is one segment, so a path with fewer than two vertices
        // places nothing.
        for (int i = 0; i < path.pathVerts.Count-1; i++) {
            float currentPos = 0;

            // The length is scaled by the container's x world scale, as the vertex positions are
            // below: vertices 4 apart at scale 2 give 8 units to fill.
            float fullLength = Vector2.Distance(path.pathVerts[i], path.pathVerts[i + 1]) * container.transform.lossyScale.x;

            Vector2 direction = (path.pathVerts[(i + 1)] - path.pathVerts[i]).normalized;
            // index restarts at 0 for each segment, while lastIndex carries over between segments
            // and calls. If the previous slot was left empty, index already differs from lastIndex
            // and is used again without a new draw.
            int index=0;
            while(currentPos < fullLength) {
                if (spriteOrPrefab == SpriteObject.Sprite && sprites.Count > 1) {
                     while(index == lastIndex) {
                        index = UnityEngine.Random.Range(0, sprites.Count);
                    }
                } else if (spriteOrPrefab == SpriteObject.Prefab && objects.Count > 1){
                    while (index == lastIndex)
                    {
                        index = UnityEngine.Random.Range(0, objects.Count);
                    }
                }

                float width = 0;
                if (spriteOrPrefab == SpriteObject.Sprite) {
                    Sprite s = sprites[index];
                    // World width is the sprite's pixel width over its pixels per unit, times
                    // sizeMultiplier: 128 px at 64 ppu with a multiplier of 1 gives 2 units.
                    width = (sizeMultiplier * s.rect.width )/ s.pixelsPerUnit;
                    // The slot's width and gap are consumed below whether or not a piece is
                    // placed, so roughly emptyRatio of the slots stay empty.
                    if (UnityEngine.Random.Range(0f, 1f) > emptyRatio && width< fullLength-currentPos) {
                        // Starts at the segment start in world space, adds half the width along
                        // the segment to centre the piece, then adds yOffset straight up in world
                        // space whatever the slope.
                        Vector3 pos = container.position + (Vector3)path.pathVerts[i] * container.transform.lossyScale.x + (Vector3)direction * (currentPos + width / 2) + Vector3.up * yOffset;
                        GameObject go = new GameObject(s.name);
                        // The rotation about z is the signed angle from world right to the segment
                        // direction, so pieces lie along slopes.
                        go.transform.rotation = Quaternion.Euler(Vector3.forward * Vector2.SignedAngle(Vector2.right, direction));
                        // A sizeMultiplierMax of zero turns random scaling off.
                        float mult = sizeMultiplierMax != 0 ? UnityEngine.Random.Range(sizeMultiplier, sizeMultiplierMax) : sizeMultiplier;
                        go.transform.localScale = Vector3.one * mult;
                        go.transform.position = pos + Vector3.forward * mult;
                        go.transform.SetParent(container);
                        // Position is set again after parenting, so sprite pieces end up at pos
                        // without the z shift applied above.
                        go.transform.position = pos;
                        go.AddComponent<SpriteRenderer>();
                        go.GetComponent<SpriteRenderer>().sprite = s;
                        go.GetComponent<SpriteRenderer>().color = terrain.vertexColor;
                        // Taking the terrain renderer's sorting layer and order makes the pieces
                        // draw in the same place as the terrain.
                        go.GetComponent<SpriteRenderer>().sortingLayerName = terrain.GetComponent<Renderer>().sortingLayerName;
                        go.GetComponent<SpriteRenderer>().sortingOrder = terrain.GetComponent<Renderer>().sortingOrder;
                        lastIndex = index;
                    }
                } else {
                    GameObject template = objects[index];
                    SpriteRenderer[] rends = template.GetComponentsInChildren<SpriteRenderer>();
                    for(int j = 0;j< rends.Length; j++)
                    {
                        // A prefab's width is that of its widest child sprite; a prefab with no
                        // SpriteRenderer gets a width of 0.
                        width = Mathf.Max(width, sizeMultiplier * rends[j].sprite.rect.width / rends[j].sprite.pixelsPerUnit);
                    }
                    if (UnityEngine.Random.Range(0f, 1f) > emptyRatio && width < fullLength - currentPos) {
                        Vector3 pos = container.position + (Vector3)path.pathVerts[i] * container.transform.lossyScale.x + (Vector3)direction * (currentPos + width / 2) + Vector3.up * yOffset; 
                        GameObject go = Instantiate(template, pos, Quaternion.Euler(Vector3.forward * Vector2.SignedAngle(Vector2.right, direction)));
                        float mult = sizeMultiplierMax != 0 ? UnityEngine.Random.Range(sizeMultiplier, sizeMultiplierMax) : sizeMultiplier;
                        go.transform.localScale = Vector3.one * mult;
                        // Prefab copies keep a z shift equal to their scale, so larger copies sit
                        // further along z.
                        go.transform.position = pos + Vector3.forward * mult;
                        go.transform.SetParent(container);
                        SpriteRenderer[] goRends = go.GetComponentsInChildren<SpriteRenderer>();
                        for (int j = 0; j < goRends.Length; j++)
                        {
                            goRends[j].color = terrain.vertexColor;
                            goRends[j].sortingLayerName = terrain.GetComponent<Renderer>().sortingLayerName;
                            goRends[j].sortingOrder = terrain.GetComponent<Renderer>().sortingOrder;
                        }
                        lastIndex = index;
                    }
                }
                currentPos += width + UnityEngine.Random.Range(spacingMin, spacingMax);
            }
            if (autoDeactivate)
            {
                // The pieces live in the sibling container, so they stay in the scene when this
                // object is deactivated.
                this.gameObject.SetActive(false);
            }
        }
    }
}
