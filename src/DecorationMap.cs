/*
 * Holds two lists of decoration objects, split into small and large.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecorationMap : MonoBehaviour
{
    public List<GameObject> Small, Large;
}
