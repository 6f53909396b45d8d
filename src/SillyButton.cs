/*
 * Plays the ButtonClick sound through AudioPlayer each time the required Button on this object is
 * clicked.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof (Button))]
public class SillyButton : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => { Dependencies.Get<AudioPlayer>().Play(AudioMap.ID.ButtonClick); });
    }
}
