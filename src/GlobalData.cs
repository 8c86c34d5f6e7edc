/*
 * Computes the playable rectangle from the main camera's visible area and offers clamping and
 * random sampling inside it. Game reruns Initialize on CameraSize.SizeChanged so the bounds follow
 * the view.
 */
using UnityEngine;

public static class GlobalData
{
    public static Vector3 PlaygroundMinLimit { get; set; }
    public static Vector3 PlaygroundMaxLimit { get; set; }

    public static void Initialize()
    {
        // Takes the screen corners in world space, zeroes z and insets them by 1 unit, e.g. a view
        // spanning x -5..5 gives x limits of -4..4. Both z limits are 0, so clamped and random
        // points get z 0.
        PlaygroundMinLimit = Camera.main.ScreenToWorldPoint(Vector3.zero).ClampZAxis() + new Vector3(1f, 1f);
        PlaygroundMaxLimit = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)).ClampZAxis() - new Vector3(1f, 1f);
    }

    public static Vector3 ClampToPlayground(Vector3 position)
    {
        position.x = Mathf.Clamp(position.x, PlaygroundMinLimit.x, PlaygroundMaxLimit.x);
        position.y = Mathf.Clamp(position.y, PlaygroundMinLimit.y, PlaygroundMaxLimit.y);
        position.z = Mathf.Clamp(position.z, PlaygroundMinLimit.z, PlaygroundMaxLimit.z);
        return position;
    }

    public static Vector3 GetRandomInPlayground()
    {
        return new Vector3(UnityEngine.Random.Range(PlaygroundMinLimit.x, PlaygroundMaxLimit.x), UnityEngine.Random.Range(PlaygroundMinLimit.y, PlaygroundMaxLimit.y), UnityEngine.Random.Range(PlaygroundMinLimit.z, PlaygroundMaxLimit.z));
    }

    public static Vector3 ClampZAxis(this Vector3 point)
    {
        point.z = 0;
        return point;
    }
}
