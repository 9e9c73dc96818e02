/*
 * Places the logo relative to the main camera and hangs LevelText and LevelFinger below it,
 * repeating the layout once after the first frame. The first Move call swaps particle systems and
 * accelerates the logo to the right until it deactivates. firstMoveAlreadyHappened is never
 * cleared, so each instance moves at most once.
 */
using UnityEngine;
using System.Collections;

public class Logo : MonoBehaviour
{
    #region Properties

    public Rigidbody2D _rigidbody;

    bool firstMoveAlreadyHappened;
    #endregion

    #region SerializeFields

    public ParticleSystem ps1, ps2;

    #endregion

    #region UnityMethods

    void Start()
    {
        firstMoveAlreadyHappened = false;
        StartCoroutine(cameraSetter());
    }

    IEnumerator cameraSetter()
    {
        // Logo is 4 above the camera and 10 along z; text is 6.7 and finger 4.8 below the logo, so
        // 2.7 below and 0.8 below the camera's y.
        transform.position = GameController.Instance.mainCamera.transform.position + new Vector3(0, 4, 10);
        LevelController.Instance.LevelText.transform.position = transform.position - new Vector3(0, 6.7f, 0);
        LevelController.Instance.LevelFinger.transform.position = transform.position - new Vector3(0, 4.8f, 0);

        yield return new WaitForEndOfFrame();

        // Repeated after the frame so the layout follows the camera if it moved meanwhile.
        transform.position = GameController.Instance.mainCamera.transform.position + new Vector3(0, 4, 10);
        LevelController.Instance.LevelText.transform.position = transform.position - new Vector3(0, 6.7f, 0);
        LevelController.Instance.LevelFinger.transform.position = transform.position - new Vector3(0, 4.8f, 0);
    }

    #endregion


    #region Methods

    public void Move()
    {
        if (firstMoveAlreadyHappened)
        {
            return;
        }

        ps2.gameObject.SetActive(true);
        ps2.Play(true);
        ps1.Stop();
        

        firstMoveAlreadyHappened = true;
        // An inactive logo is flagged as moved but its flight never starts.
        if (gameObject.activeSelf)
        {
            StartCoroutine(move());
        }
    }

    IEnumerator move()
    {
        firstMoveAlreadyHappened = true;
        // Adds 1 to x velocity per wait until it reaches 100, which is 100 steps from rest; each
        // wait lasts at least a frame, so the time depends on frame rate.
        while (_rigidbody.velocity.x <100)
        {
           yield return new WaitForSeconds(0.01f);
            _rigidbody.velocity += new Vector2(1, 0);
        }
        // After 5 more seconds the logo stops and deactivates itself.
        yield return new WaitForSeconds(5);
        _rigidbody.velocity = Vector2.zero;
        gameObject.SetActive(false);
    }
    #endregion
}
