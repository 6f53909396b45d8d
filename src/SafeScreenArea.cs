/*
 * On unusually wide or tall screens, this insets the rect by 4% of the canvas along the long axis,
 * checking once per real second for an orientation change.
 */
using System.Collections;
using UnityEngine;

public class SafeScreenArea : MonoBehaviour {
    private const float PortraitMargins = 20;
    private const float LandscapeMargins = 50;

    private const float MarginPercentage = 0.04f;

    private int lastWidth;

    private IEnumerator Start() {
        float ratio = (float) Screen.width / Screen.height;
        // Ratios strictly between 0.5 and 2 switch the component off: 1920x1080 gives 1.78 and is
        // left alone, while 2340x1080 gives 2.17 and is inset.
        if (ratio < 2 && ratio > 0.5f) {
            enabled = false;
            yield break;
        }

        var rectT = GetComponent<RectTransform>();
        var canvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>();

        while (true) {
            // lastWidth starts at 0, so the first pass always applies insets.
            if (lastWidth != Screen.width) {
                // Changed orientation
                if (Screen.width > Screen.height) {
                    float margin = canvas.rect.width * MarginPercentage;

                    rectT.offsetMin = new Vector2(margin, 0);
                    rectT.offsetMax = new Vector2(-margin, 0);
                } else {
                    float margin = canvas.rect.height * MarginPercentage;

                    rectT.offsetMin = new Vector2(0, margin);
                    rectT.offsetMax = new Vector2(0, -margin);
                }

                lastWidth = Screen.width;
            }

            yield return new WaitForSecondsRealtime(1);
        }
    }
}
