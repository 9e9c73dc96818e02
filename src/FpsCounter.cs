using UnityEngine;

/// <summary>
/// Frames per second of real (unscaled) time, measured over half-second spans; read from the first frame on.
/// </summary>
public class FpsCounter : MonoBehaviour
{
    public float CurrentFPS { get; private set; }

    private int frames;
    private float time;

    void Update()
    {
        frames++;
        time += Time.unscaledDeltaTime;
        CurrentFPS = frames / time;
        if (time >= 0.5f)
        {
            frames = 0;
            time = 0;
        }
    }
}
