/*
 * Fits an orthographic camera to the screen against a target resolution and maps mouse positions
 * into the resulting centred area. Start sets the size once and keeps the device awake; the mouse
 * methods read mSize, so their results depend on Start having run.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenSetting : BaseSingleton<ScreenSetting>
{
    public Camera mCamera;

    public Vector2 mResoultion;

    public float mSize = 1f;

    private Rect VERSION_RECT = new Rect(0, 0, 400, 20);

    private Rect LOG_RECT = new Rect(0, 20, 400, 1000);

    private static ScreenSetting mInstance = null;

    public static bool VersionFlag = true;

    public static bool LogFlag = false;

    private static List<string> mLogStack = new List<string>();

    private static string mLogMessage = string.Empty;

    private void Start()
    {
        SetResolution(mResoultion);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void SetResolution(Vector2 resolution)
    {
        //현재 해상도
        float width = Screen.width;
        float height = Screen.height;

        //황제겜이 가지는 최대 해상도
        Vector2 resolutionRatio = GetResolutionRatio(resolution);

        //가변적 해상도
        Vector3 resolutionUnit = new Vector3(resolution.x / resolutionRatio.x, resolution.y / resolutionRatio.y);

        //비율을 계산해줌 1 or 1.7 or 10
        Vector2 UnifySize = new Vector2(width / resolutionRatio.x, height / resolutionRatio.y);
        // A screen narrower than the target aspect sets mSize to the ratio of its height and width
        // units: target 1280×720 on a 1024×768 screen gives units (64, 85.33) and mSize 1.333.
        // Otherwise mSize keeps its set value.
        if (UnifySize.x < UnifySize.y)
        {
            float fRatio = resolutionUnit.y / UnifySize.y;
            float fSize = UnifySize.x * fRatio;
            mSize = resolutionUnit.x / fSize;
        }


        mCamera.orthographicSize = mSize;
    }

    //최대 해상도를 게임의 비율로 조정하여 나누어줌
    private Vector2 GetResolutionRatio(Vector2 resolution)
    {
        float fValue = 0;
        float fDivisor = 0;
        float fMod = 0;

        if (resolution.x < resolution.y)
        {
            fValue = resolution.x;
            fDivisor = resolution.y;
        }
        else
        {
            fValue = resolution.y;
            fDivisor = resolution.x;
        }

        // Euclid's algorithm: fDivisor ends as the greatest common divisor, so 1280×720 reduces to
        // (16, 9) through divisor 80.
        while (fValue % fDivisor != 0)
        {
            fMod = fValue % fDivisor;
            fValue = fDivisor;
            fDivisor = fMod;
        }

        return new Vector2(resolution.x / fDivisor, resolution.y / fDivisor);
    }

    public Vector2 GetMousePosition()
    {
        Vector2 ret = Input.mousePosition;
        Vector2 activeResolution = GetActiveResolution();

        // Moves the origin to the top-left of the centred active area; outside that area the
        // values go negative or past its size.
        ret.x = Input.mousePosition.x - (Screen.width - activeResolution.x) / 2f;
        ret.y = Screen.height - Input.mousePosition.y - (Screen.height - activeResolution.y) / 2f;

        return ret;
    }

    public Vector2 GetMousePositionToRate()
    {
        Vector2 pos = GetMousePosition();
        Vector3 act = GetActiveResolution();

        return new Vector2(pos.x / act.x, pos.y / act.y);
    }

    private Vector2 GetActiveResolution()
    {
        // Height shrinks by mSize and width follows the target aspect, so 768 pixels high with
        // mSize 1.333 gives 576 by 1024.
        float resY = Screen.height / mSize;
        float resX = resY * (mResoultion.x / mResoultion.y);

        return new Vector2(resX, resY);
    }
}
