/*
 * Fits the orthographic camera it sits on to the screen, so the world is always width units wide
 * whatever the screen's shape. SizeChanged is raised on the first Update and after each change of
 * the screen's size.
 */
using System;
using UnityEngine;

public class CameraSize : MonoBehaviour
{
    // 7.2 units across, so a 720x1280 screen shows 100 pixels per unit.
    public float width = 7.2f;

    public Action SizeChanged;

    private Camera cam;
    private int screenWidth;
    private int screenHeight;

    void Awake()
    {
        cam = GetComponent<Camera>();
        Fit();
    }

    void Update()
    {
        if (Screen.width != screenWidth || Screen.height != screenHeight)
        {
            screenWidth = Screen.width;
            screenHeight = Screen.height;
            Fit();
            if (SizeChanged != null)
                SizeChanged();
        }
    }

    private void Fit()
    {
        // The orthographic size is half the view's height: width / aspect / 2.
        cam.orthographicSize = width * Screen.height / Screen.width / 2f;
    }
}
