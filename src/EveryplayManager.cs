/*
 * Holds a thumbnail texture and a snapshot coroutine. The coroutine hides the UI camera, renders
 * the main camera and waits for the end of the frame. It then copies screen-sized pixels into a
 * new ARGB32 texture, hands that texture to the death screen and shows the UI camera again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class EveryplayManager
{
    public static Texture2D EveryplayThumbnail;
    #region Recording
    public static void StartRecording()
    {
    }
    
    public static void StopRecording()
    {
    }
    #endregion
    #region snapshotting

    private static IEnumerator oneFramer()
    {
        GameController.Instance.UiCamera.gameObject.SetActive(false);
        RenderTexture rendTexture = new RenderTexture(Screen.width, Screen.height, 0);
        GameController.Instance.mainCamera.Render();
        // Pixels are read only after rendering for the frame has finished, which is why the wait
        // comes first.
        yield return new WaitForEndOfFrame();
        GameController.Instance.mainCamera.targetTexture = null;

        Texture2D texture2d = new Texture2D(rendTexture.width, rendTexture.height, TextureFormat.ARGB32, false);
        texture2d.ReadPixels(new Rect(0, 0, rendTexture.width, rendTexture.height), 0, 0);
        texture2d.Apply();
        UIController.Instance.DeathScreen.GetComponent<DeathScreen>().SetSnapshot(texture2d);
        GameController.Instance.UiCamera.gameObject.SetActive(true);
    }
    #endregion

    public static void OpenInterface()
    {
    }
    
    #region sharing the recorded video
    public static void Share()
    {
    }

    #endregion


}
