// Stand-in for the device share sheet (StaticNativeShare): it keeps the last screenshot and logs
// what would be shared with it.
using UnityEngine;

public static class StaticNativeShare
{
    private static bool screenshotTaken;

    public static void CapruteScreenshot()
    {
        screenshotTaken = true;
        Debug.Log("Share: screenshot taken");
    }

    public static void ShareScreenshotWithText(string text) =>
        Debug.Log("Share: \"" + text + "\"" + (screenshotTaken ? " with the screenshot" : " without a screenshot"));
}
