/*
 * At start, spawns Count copies of Prefab scattered within a 50-unit sphere, flattened to height 0
 * or 2 depending on inside.
 */
using System;
using UnityEngine;
public class ZPerfTest : MonoBehaviour 
{
    public GameObject   Prefab;
    public bool         inside;
    public int          Count = 1000;

    void Start()
    {
        for(int i = 0; i < Count; i++)
        {
            Vector3 pos = UnityEngine.Random.insideUnitSphere * 50;
            pos.y = inside ? 0 : 2;
            GameObject.Instantiate(Prefab, pos, Prefab.transform.rotation);
        }
    }
}
