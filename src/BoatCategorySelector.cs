/*
 * Turns a click on one of two UI buttons into a promise: SelectBoatCategory makes a new deferred,
 * and the next click resolves it with Small or Large.
 */
using Promises;
using UnityEngine;
using UnityEngine.UI;

public class BoatCategorySelector : MonoBehaviour
{
    public UnityEngine.UI.Button SmallBoat;
    public UnityEngine.UI.Button LargeBoat;

    private Deferred<BoatCategory> def;

    // Use this for initialization
    private void Start()
    {
        SmallBoat.onClick.AddListener(() => { def.Resolve(BoatCategory.Small); });
        LargeBoat.onClick.AddListener(() => { def.Resolve(BoatCategory.Large); });
    }

    public Promise<BoatCategory> SelectBoatCategory()
    {
        // This replaces any earlier deferred, so a click resolves only the promise from the latest
        // call.
        def = new Deferred<BoatCategory>();
        return def.Promise();
    }
}
