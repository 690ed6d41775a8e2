/*
 * Is a persistent singleton that saves a screenshot to a fixed relative path when K is pressed or
 * CaptureScreenShot is called. ScreenShotPath returns that same relative path joined to the
 * persistent data folder. Awake registers the instance for other scripts and keeps it across scene
 * loads.
 */
using UnityEngine;

public class ScreenshotCreator : MonoBehaviour
{
    public static ScreenshotCreator instance;
    public Sprite screenShot;
    /// <summary>
    /// The same relative path is used both to capture and, joined with persistentDataPath, to
    /// report the file location, so both must change together.
    /// </summary>
    readonly string filePath = "Assets/StreamingAssets/ScreenShots/screenShot.png";
    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if ( Input.GetKeyDown(KeyCode.K))
        {
            CaptureScreenShot();
        }
    }
    public void CaptureScreenShot()
    {
        Invoke("StartCapturing", 0);
    }
    void StartCapturing()
    {
        ScreenCapture.CaptureScreenshot(filePath);
    }
    public string ScreenShotPath()
    {
        // Joins the folder and the relative path with a "/" separator.
        return Application.persistentDataPath + "/" + filePath;
    }
}
