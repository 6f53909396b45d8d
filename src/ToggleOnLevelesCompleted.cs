using UnityEngine;

public class ToggleOnLevelesCompleted : MonoBehaviour
{
    public int LevelCount;

    // Start is called before the first frame update
    void Start()
    {
        if(Dependencies.Get<Persistent>().LevelCompleteCount < LevelCount) {
            this.gameObject.SetActive(false);
        }
    }
}
