/*
 * Writes the name of the active graphics API into the attached UI Text on start.
 */
using UnityEngine;

public class GfxApiLabel : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        GetComponent<UnityEngine.UI.Text>().text = SystemInfo.graphicsDeviceType.ToString();
    }
}
