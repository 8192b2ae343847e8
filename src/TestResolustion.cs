/*
 * Fits the camera's viewport to a centred 16:9 area, with bars above and below on narrower screens
 * and at the sides on wider ones.
 */
using UnityEngine;

public class TestResolustion : MonoBehaviour
{
    void Start()
    {
        float width = 16f / 9f;
        // Screen aspect divided by 16:9. A 4:3 screen gives 0.75, so the viewport is 0.75 high and
        // starts at y 0.125.
        float height = ((float)Screen.width / Screen.height) / width;
        Camera cam = GetComponent<Camera>();
        if (height < 1.0f)
        {
            Rect rect = cam.rect;
            rect.width = 1.0f;
            rect.height = height;
            rect.x = 0;
            rect.y = (1 - height) / 2;
            cam.rect = rect;
        }
        else
        {
            // For example, 21:9 gives 1.3125, so the width is about 0.762, centred at x about
            // 0.119.
            width = 1 / height;
            Rect rect = cam.rect;
            rect.width = width;
            rect.height = 1;
            rect.x = (1 - width) / 2;
            rect.y = 0;
            cam.rect = rect;

        }


    }
}
