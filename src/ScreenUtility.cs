/*
 * Provides static screen helpers for a Unity scene. These include bounds tests against a
 * configurable Borders rectangle or the main camera's pixel area, a cached world-space screen
 * center, and resolution setup from the GlobalVarsSO reference size. The main camera is looked up
 * lazily and kept in a static field.
 */
using UnityEngine;
using DG.Tweening;

public class ScreenUtility
{

    private static Camera mainCamera;
    /// <summary>
    /// All four bounds start at zero, so IsInsideBorders returns false until they are assigned.
    /// </summary>
    public static Borders ScreenBorders = new Borders();

    public static bool IsInsideBorders(Vector3 position)
    {
        // The comparisons are strict, so a point exactly on an edge counts as outside. Only x and
        // y are tested.
        if (position.x > ScreenBorders.minX && position.x < ScreenBorders.maxX && position.y > ScreenBorders.minY && position.y < ScreenBorders.maxY)
        {
            return true;
        }
        return false;
    }

    public static bool IsOnScreen(Vector3 position)
    {
        if (mainCamera == null)
            mainCamera = Camera.main;
        Vector3 screenPoint = mainCamera.WorldToScreenPoint(position);
        // Screen pixels run from 0 to Screen.width and Screen.height. A point exactly on the
        // border is treated as off screen.
        if (screenPoint.x > 0 && screenPoint.x < Screen.width && screenPoint.y > 0 && screenPoint.y < Screen.height)
        {
            return true;
        }
        return false;
    }

    //Get Pos
    //This Function return a Camera Top Center Position.
    public static Vector3 TopCenter { get { return new Vector3((ScreenBorders.minX + ScreenBorders.maxX) / 2, ScreenBorders.maxY, 0); } }

    private static Vector3 cachedScreenCenter = Vector3.one;

    public static Vector3 GetScreenCenterWorld(float depth)
    {
        // Vector3.one marks "not yet computed". After the first call, later depth values have no
        // effect.
        if (cachedScreenCenter == Vector3.one)
        {
            if (mainCamera == null)
                mainCamera = Camera.main;
            cachedScreenCenter = mainCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, depth));
        }
        return cachedScreenCenter;
    }

    public static void SetFixedResolution()
    {
        Screen.SetResolution((int)GlobalVarsSO.RefWidth, (int)GlobalVarsSO.RefHeight, false);
    }
    static int adjustedWidth = 0;
    static int adjustedHeight = 0;

    public static void ApplyLetterboxResolution()
    {
        // Zero for both values means no size has been stored yet, so the target is recomputed on
        // every call until one is stored.
        if (adjustedWidth == 0 && adjustedHeight == 0)
        {
            int screenWidth = Screen.currentResolution.width;
            int screenHeight = Screen.currentResolution.height;
            int targetWidth = (int)GlobalVarsSO.RefWidth;
            int targetHeight = (int)GlobalVarsSO.RefHeight;
            float targetAspect = (float)targetWidth / targetHeight;
            float screenAspect = (float)screenWidth / screenHeight;
            // The reference size is widened or heightened to match the screen's aspect. For
            // 1280x720 on a 2340x1080 screen, the width grows to about 1560 and the height stays
            // 720.
            if (targetAspect < screenAspect)
            {
                targetWidth = Mathf.FloorToInt(targetHeight * screenAspect);
            }
            else if (targetAspect > screenAspect)
            {
                targetHeight = Mathf.FloorToInt(targetWidth / screenAspect);
            }

            // The size is stored only when it is narrower than the physical screen. Otherwise
            // nothing is applied.
            if ((float)targetWidth / screenWidth < 1.00f)
            {
                adjustedWidth = targetWidth;
                adjustedHeight = targetHeight;
            }
        }

        if (adjustedWidth > 0 && adjustedHeight > 0)
        {
            // The stored width changes parity on every call. It goes from 1560 to 1561 on the
            // first call, then back to 1560 on the next.
            if (adjustedWidth % 2 == 0)
                adjustedWidth++;
            else
                adjustedWidth--;
            Screen.SetResolution(adjustedWidth, adjustedHeight, true);
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // The resolution is reapplied only on resume, when pauseStatus is false.
        if (!pauseStatus)
            ApplyLetterboxResolution();
    }

}

public class Borders
{
    /// <summary>
    /// IsInsideBorders and TopCenter compare positions against these bounds.
    /// </summary>
    public float minX, maxX, minY, maxY;
}
