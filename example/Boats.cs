// The boat prefabs (one per BoatType, for the global BoatMap), their wake, and the ghost-components prefab
// that GhostManager copies onto ghost boats: built in code the way the editor saved them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static SceneKit;

public static class Boats
{
    // Prices; the two boats owned from the start cost nothing.
    static readonly Dictionary<BoatType, int> Prices = new Dictionary<BoatType, int>
    {
        [BoatType.BasicSailBoat] = 0, [BoatType.BathtubBoat] = 100, [BoatType.ShoeBoat] = 150,
        [BoatType.HotdogBoat] = 200, [BoatType.BananaBoat] = 250, [BoatType.PaperBoat] = 300,
        [BoatType.LargeSailBoat] = 0, [BoatType.GuitarBoat] = 400, [BoatType.SofaBoat] = 500,
        [BoatType.LargeHotdogBoat] = 600,
    };

    // Every boat prefab into the map, keyed by type (small ones first, then the large ones).
    public static void Fill(BoatMap map)
    {
        var wake = Prefab("Wake", typeof(Wake), typeof(MeshFilter), typeof(MeshRenderer));
        var mats = (hull: Material("BoatHull"), sail: Material("Sail"), foam: Material("Foam"), flow: Material("WindFlow"));
        foreach (var t in BoatTypeHelper.SortedSmallBoats.Concat(BoatTypeHelper.SortedLargeBoats))
            map.Entries.Add(new BoatMap.Entry { Key = t, Value = Boat(t, wake, mats) });
    }

    static GameObject Boat(BoatType type, GameObject wake, (Material hull, Material sail, Material foam, Material flow) m)
    {
        bool large = BoatTypeHelper.IsLarge(type);
        var root = Prefab(type.ToString());
        root.tag = Tags.Boat;
        var body = root.AddComponent<Rigidbody>();
        body.mass = large ? 15 : 10;
        body.useGravity = false;
        body.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        root.AddComponent<BoxCollider>();
        root.AddComponent<TrackRacer>();
        var boat = root.AddComponent<SailBoat>();
        boat.Type = type;
        boat.CoinPrice = Prices[type];
        boat.WakePrefab = wake;

        Mesh("Hull", root, m.hull);
        var rudder = Obj("Rudder", root).At(0, -0.3f, -1.5f);
        boat.RudderVisual = rudder.transform;
        Obj("Tiller", rudder, typeof(RudderIkHelper));
        boat.FoamMesh = Mesh("Foam", root, m.foam).transform;

        var sailGo = Obj("Sail", root).At(0, 1, 0.3f);
        var sail = sailGo.AddComponent<Sail>();
        // The sail's collider is what WindVis casts the wind against; its layer (2, Ignore Raycast) keeps it out of the
        // ghosts' overlap count, which looks at hulls (Default) only.
        sailGo.AddComponent<MeshCollider>();
        sailGo.layer = 2;
        sail.SailSize = large ? 1.5f : 1;
        sail.SailJoint = Obj("SailJoint", sailGo).At(0, 1, -0.5f).transform;
        Mesh("SailCloth", sail.SailJoint.gameObject, m.sail);
        var flow = Obj("WindFlow", sailGo);
        Line(flow, m.flow);
        flow.AddComponent<WindFlow>();

        var rope = Obj("Rope", root).At(0, 0.5f, -1.2f);
        Line(rope, m.flow);
        rope.AddComponent<SailRope>().ConnectedSail = sail;

        var sound = Obj("WindSound", root);
        var src = sound.AddComponent<AudioSource>();
        src.clip = Clip("WindLoop");
        src.loop = true;
        sound.AddComponent<WindAudio>();

        if (large)
        {
            var sp = Obj("Spinnaker", root).At(0, 1.5f, 1.2f);
            var spin = sp.AddComponent<Spinnaker>();
            spin.SailSize = 1.5f;
            spin.TopJoint = Obj("TopJoint", sp).At(0, 2, 0.5f).transform;
            spin.MidJoint = Obj("MidJoint", sp).At(0, 1, 0.5f).transform;
            Mesh("SpinnakerCloth", spin.MidJoint.gameObject, m.sail);
        }
        return root;
    }

    // The components GhostManager copies onto each ghost boat.
    public static GameObject GhostComponents()
    {
        var go = Prefab("GhostComponents");
        var g = go.AddComponent<Ghost>();
        g.BoatMaterial = Material("GhostBoat");
        g.IgnoreMaterials = new Material[0];
        g.OverlapLayer = 1;
        return go;
    }

    static GameObject Mesh(string name, GameObject parent, Material mat)
    {
        var go = Obj(name, parent, typeof(MeshFilter));
        go.AddComponent<MeshRenderer>().sharedMaterial = mat;
        return go;
    }

    static void Line(GameObject go, Material mat)
    {
        var l = go.AddComponent<LineRenderer>();
        l.positionCount = 3;
        l.sharedMaterial = mat;
    }
}
