/*
 * Deactivates its own GameObject on Start, which hides the button at runtime.
 */
using UnityEngine;

public class CheatButton : MonoBehaviour
{
    private void Start()
    {
        gameObject.SetActive(false);
    }
}
