/*
 * Finds the world rectangle an orthographic camera sees, centred on its position. Its height is
 * twice orthographicSize and its width is that times the screen aspect.
 */
using UnityEngine;

public static class CameraExtensions
{
    public static Bounds OrthographicBounds(this Camera camera)
    {
        if (!camera.orthographic)
        {
            throw new UnityException(camera.name + " is not an orthographic camera. Orthographic bounds are only valid for orthographic cameras.");
        }
        // With orthographicSize 5 on a 1920 by 1080 screen, this gives 10 tall and about 17.78
        // wide.
        float screenAspect = (float)Screen.width / Screen.height;
        float cameraHeight = camera.orthographicSize * 2;
        float cameraWidth = cameraHeight * screenAspect;
        return new Bounds(camera.transform.position, new Vector3(cameraWidth, cameraHeight, 0));
    }
}
