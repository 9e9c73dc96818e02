/*
 * Measures a pattern from the left island's outer edge to the right island's outer edge.
 */
using UnityEngine;

public class Pattern : MonoBehaviour
{
    #region Properties

    public Island LeftIsland;
    public Island RightIsland;

    public float Length
    {
        get
        {
            // Centre distance plus two half-widths; e.g. centres at 0 and 20 with widths 4 and 6
            // give 20 + 2 + 3 = 25.
            return (RightIsland.gameObject.transform.position.x - LeftIsland.transform.position.x + LeftIsland.Lenght / 2 + RightIsland.Lenght / 2);
        }
    }


    #endregion

}
