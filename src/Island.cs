/*
 * Stores the data that describes one island: its outline points, a pool of decoration objects, the
 * mesh filters for its top and foam, and the widths, heights and counts that shape it. It also
 * lazily fetches and caches the object's own MeshFilter and MeshCollider. Both MeshFilter and
 * MeshRenderer are required on the object.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using fenladex;

using Random = UnityEngine.Random;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Island : MonoBehaviour
{
    public List<Vector3> Contour = new List<Vector3>();

    public List<GameObject> DecorationPool;
    [Space]
    public MeshFilter TopMeshFilter;
    public MeshFilter FoamMeshFilter;

    [Space]
    public float FoamWidth = 1f;
    public float BeachWidth = 1f;
    public float GrassBorderWidth = 0.5f;

    [Space]
    public float BeachHeight = 0.4f;
    public float GrassHeight = 0.1f;

    [Space]
    public float RandomSizeMul = 1f;
    public float SmoothingSegments = 5;
    public int DecorationCount = 5;    
    

    MeshFilter meshf;
    MeshCollider meshc;


    public MeshFilter MeshFilter
    {
        get
        {
            // Unity's null check also covers a destroyed component, so the lookup is repeated
            // after one is removed.
            if (meshf == null)
            {
                meshf = GetComponent<MeshFilter>();
            }
            return meshf;
        }
    }


    public MeshCollider MeshCollider
    {
        // No MeshCollider is required, so this can return null; in that case the lookup is
        // repeated on every access.
        get
        {
            if (meshc == null)
            {
                meshc = GetComponent<MeshCollider>();
            }
            return meshc;
        }
    }
}
