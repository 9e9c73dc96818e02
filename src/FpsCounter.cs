using UnityEngine;

/// <summary>
/// Frames per second of real (unscaled) time, measured over half-second spans.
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
        if (time >= 0.5f)
        {
            CurrentFPS = frames / time;
            frames = 0;
            time = 0;
        }
    }
}
