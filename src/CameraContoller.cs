/*
 * Drives a 2D orthographic camera that follows the player through its Rigidbody2D velocity and
 * fits its size to screen orientation. Coroutines run the death zoom, the shake, the gallery
 * flights and the fly-over that shows new content. Start loads tuning values from GameData and
 * places the camera. Each FixedUpdate first re-checks orientation; only when the menu is off and
 * the player allows camera movement does it set the horizontal velocity and then add the vertical
 * one. The gallery and content coroutines toggle shared UI state (InputBlocked, StarterMenu,
 * LevelGenerator) and isCharacterGalleryOpened, which suspends following while a gallery is shown.
 */
using System.Collections;
using UnityEngine;

public class CameraContoller : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key; when its stored int is 1, Start schedules oneFramerAfterRespawn to place
    /// the camera again and re-enable input.
    /// </summary>
    private const string GAME_AFTER_RESPAWN = "gameAfterRespawn";

    public Transform CoinHolderTransform;
    private Transform _playerTransform;
    private float _distanceDelta;
    private float _heightDeltaTop;
    /// <summary>
    /// Upper edge of the vertical dead zone used by _solveY and downwardsMover; it is scaled by 1.5
    /// for portrait and by 2/3 back for landscape so that it keeps pace with the orthographic size.
    /// </summary>
    private float _maxHeightDelta = 3f;

    private float _shakeRadius;
    private float _shakeDuration;

    public GameObject LevelGenerator;
    private float _delayBeforeShowingNewPattern;
    private float _showingNewPatternLength;
    private float _showingNewPatternMovementSpeed;

    public float CameraSpeed;
    /// <summary>
    /// Resolution cached at Start and after each orientation change; _solveOrientation compares its
    /// height with the current one to detect rotation.
    /// </summary>
    private Resolution res;
    private const float sizePortrait = 15f;
    private const float sizeLandscape = 10f;
    /// <summary>
    /// Target size for the ChangeSize tween; _solveOrientation sets it to sizePortrait or
    /// sizeLandscape, and portrait Start sets it to the scaled actual size.
    /// </summary>
    private float currentSize;

    public Rigidbody2D _rigidbody;
    public float VerticalSpeed;

    private bool isCharacterGalleryOpened;
    private Vector3 CameraPreviousPosition;
    public bool StillInMovementForGallery;
    private float previousCameraSize;

    public bool ShowingContent;
    private static CameraContoller _cameraController;
    public static CameraContoller Instance
    {
        get
        {
            // Searched for lazily on first access and cached afterwards; if the scene has no
            // camera controller, an error is logged and null is returned.
            if (_cameraController == null)
            {
                _cameraController = FindObjectOfType<CameraContoller>();
                if (_cameraController == null)
                {
                    Debug.LogError("no camera in scene");
                }
            }
            return _cameraController;
        }
    }

    private void Start()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        // Must run before the placement below, because it supplies _playerTransform,
        // _distanceDelta and _heightDeltaTop.
        _setData();

        Vector3 positionMover = Vector3.zero;

        // A portrait screen enlarges the size by 1.5 and scales the height offsets to match, so a
        // size of 10 becomes 15 and a delta of 3 becomes 4.5. In landscape the size instead grows
        // by one unit per tower level, and the camera is raised by the same amount.
        if (Screen.currentResolution.height > Screen.currentResolution.width)
        {
            GetComponent<Camera>().orthographicSize *= 1.5f;
            _maxHeightDelta *= 1.5f;
            _heightDeltaTop *= 1.5f;

            positionMover = new Vector3(-2f, 2f);
            currentSize = GetComponent<Camera>().orthographicSize;
        }
        else
        {
            if (Tower.Instance != null)
            {
                GetComponent<Camera>().orthographicSize += Tower.Instance.TowerLevel;
                positionMover = new Vector3(0, Tower.Instance.TowerLevel);
            }
 
            currentSize = sizeLandscape;
        }

        res = Screen.currentResolution;

        // Puts the camera _distanceDelta ahead of the player, at height 1 plus the top offset and
        // at z -50 in front of the 2D scene, then adds the orientation offset.
        transform.position = new Vector3(_playerTransform.position.x + _distanceDelta, 1f + _heightDeltaTop, -50f);
        transform.position += positionMover;

        if (PlayerPrefs.GetInt(GAME_AFTER_RESPAWN, 0) == 1)
        {
            StartCoroutine(oneFramerAfterRespawn());
        }
    }

    private IEnumerator oneFramerAfterRespawn()
    {
        // Repeats Start's placement one frame later without resizing again, then releases input,
        // clears ShowingContent and hides the tower finger.
        yield return new WaitForEndOfFrame();

        Vector3 positionMover = Vector3.zero;

        if (Screen.currentResolution.height > Screen.currentResolution.width)
        {
            positionMover = new Vector3(-2f, 2f);
        }
        else if (Tower.Instance != null)
        {
            positionMover = new Vector3(0, Tower.Instance.TowerLevel);
        }

        transform.position = new Vector3(_playerTransform.position.x + _distanceDelta, 1f + _heightDeltaTop, -50f);
        transform.position += positionMover;

        UIController.Instance.InputController.InputBlocked = false;
        UIController.Instance.InputController.MenuIsOff = false;

        ShowingContent = false;

        LevelController.Instance.TowerFinger.SetActive(false);
    }

    private void _setData()
    {
        _playerTransform = Player.Instance.transform;
        _distanceDelta = GameData.Instance.Camera.DistanceDelta;
        _shakeRadius = GameData.Instance.Camera.ShakeRadius;
        _shakeDuration = GameData.Instance.Camera.ShakeDuration;
        _heightDeltaTop = GameData.Instance.Camera.HeighDeltaTop;
        _delayBeforeShowingNewPattern = GameData.Instance.Camera.DelayBeforeShowingNewPattern;
        _showingNewPatternLength = GameData.Instance.Camera.ShowingNewPatternLength;
        _showingNewPatternMovementSpeed = GameData.Instance.Camera.ShowingNewPatternMovementSpeed;
    }

    private void FixedUpdate()
    {
        // While the character gallery is open, the camera stays wherever the gallery coroutine
        // left it.
        if (isCharacterGalleryOpened)
        {
            return;
        }

        if (Player.Instance.IsDead)
        {
            // Both published speeds are zeroed, so readers of CameraSpeed or VerticalSpeed see the
            // camera as stopped.
            CameraSpeed = 0; 
            VerticalSpeed = 0;

            _rigidbody.velocity = Vector2.zero;

            return;
        }   

        // Orientation is handled before the menu and camera-move checks, so the size follows
        // rotation even while a menu is shown.
        _solveOrientation();

        if (!UIController.Instance.InputController.MenuIsOff)
        {
            return;
        }

        if (!Player.Instance.CameraCamMove)
        {
            return;
        }

        // The order matters: _solveX assigns the velocity and CameraSpeed, and _solveY then adds a
        // vertical part only when CameraSpeed is non-zero.
        _solveX();
        _solveY();
    }

    private void _solveOrientation()
    {
        // Only the height is compared: a taller screen means portrait and a shorter one means
        // landscape. The factors 1.5 and 2/3 undo each other, so a size of 10 goes to 15 and back
        // to 10. A change in width alone leaves the camera as it is.
        if (res.height != Screen.currentResolution.height)
        {
            if (Screen.currentResolution.height > res.height)
            {
                GetComponent<Camera>().orthographicSize *= 1.5f;
                _maxHeightDelta *= 1.5f;
                _heightDeltaTop *= 1.5f;
                transform.position += new Vector3(0, 2);
                currentSize = sizePortrait;
            }
            else if (Screen.currentResolution.height < res.height)
            {
                GetComponent<Camera>().orthographicSize *= 2/3f;
                _maxHeightDelta *= 2/3f;
                _heightDeltaTop *= 2/3f;
                transform.position -= new Vector3(0, 2);
                currentSize = sizeLandscape;
            }

            res = Screen.currentResolution;
        }
    }

    private void _solveX()
    {      
        float playerPositionX = _playerTransform.position.x;

        if (Player.Instance.IsDead)
        {
            _rigidbody.velocity = Vector2.zero;
            Debug.LogError(_rigidbody.velocity.x);
            return;
        }

        // The target x is the player's x plus _distanceDelta, and the camera only ever chases
        // forward. With a delta of 5, a player at 10 and the camera at 12, mover is -2, so the
        // velocity is (10-12+5)*2 = 6, or 12 in portrait. Once the camera reaches 15, mover equals
        // -5 and the velocity drops to zero.
        var mover = playerPositionX - transform.position.x;

        if (mover > -_distanceDelta)
        {

            _rigidbody.velocity = new Vector2
                (
                (playerPositionX - transform.position.x + _distanceDelta) * 2f
                , 0f)
                *
                // Controlling camera movement
                (Screen.height > Screen.width ? 2f : 1f)
                ;

            CameraSpeed = _rigidbody.velocity.x;
        }
        else
        {   

            _rigidbody.velocity = new Vector2
                (
                    0
                    , 0f)
                    ;


            CameraSpeed = 0;
        }

    }

    private void _solveY()
    {
        // heightDelta measures the player's height above the line sitting _heightDeltaTop below
        // the camera. There is no vertical speed from -0.3 times max up to max. Above that zone,
        // speed grows by 5 per unit past the edge: with a max of 3 and a delta of 4, speedY is 5.
        float heightDelta = _playerTransform.position.y - (transform.position.y - _heightDeltaTop);
        float speedY = 0f;

        if (heightDelta > _maxHeightDelta)
        {
            speedY = (heightDelta - _maxHeightDelta) * 5;
        }
        else if (heightDelta < -_maxHeightDelta * 0.3f)
        {
            // Below the zone the speed grows from its lower edge; with max 3 and a delta of -2,
            // speedY is (-2+0.9)*5 = -5.5.
            speedY = (heightDelta + _maxHeightDelta * 0.3f) * 5;
        }

        // Vertical following happens only while the camera moves horizontally; a stopped camera
        // reports VerticalSpeed as 0 and keeps a zero velocity.
        if (CameraSpeed == 0f)
        {
            VerticalSpeed = 0f;
        }
        else
        {
            VerticalSpeed = speedY;
            _rigidbody.velocity += new Vector2(0, speedY);
        }
    }

    public void MoveDownwards(float duration)
    {
        StartCoroutine(downwardsMover(duration));
    }

    /// <summary>
    /// Every 0.05 s for the given duration, moves the camera by the upper-edge formula with no dead
    /// zone, so a player below that edge pulls the camera down. With a delta of 1 and a max of 3,
    /// speed is -10, and each tick moves the camera by -0.5.
    /// </summary>
    private IEnumerator downwardsMover(float duration)
    {
        float  time = 0f;
        float step = 0.05f;

        while (time < duration)
        {
            yield return new WaitForSeconds(step);

            time += step;
            float heightDelta = _playerTransform.position.y - (transform.position.y - _heightDeltaTop);
            float speed = ((heightDelta) - _maxHeightDelta) * 5;
            transform.position += new Vector3(0, speed * step);
        }
    }

    public void ChangeSize()
    {
        StartCoroutine(sizeChanger());
    }

    private IEnumerator sizeChanger()
    {
        float step = 0.02f;
        float time = 0f;
        float length = 0.5f;
        // The increment comes from the gap at the start and is applied on each 0.02 s tick for 0.5
        // s, about 25 ticks, which brings the size close to currentSize.
        float sizeStep = (currentSize - GetComponent<Camera>().orthographicSize) * (step / length);
        
        while (time < length)
        {
            GetComponent<Camera>().orthographicSize += sizeStep;
            time += step;
            yield return new WaitForSeconds(step);
        }

    }

    public void IncreazeCameraSizeOnTowerBuilding(float length)
    {
        // Runs only in landscape; the size grows by 0.02 every 0.02 s, about one unit per second
        // of length, so a length of 2 adds roughly 2.
        if (Screen.currentResolution.height < Screen.currentResolution.width)
        {
            StartCoroutine(towerCameraIncreaser(length));
        }
    }

    private IEnumerator towerCameraIncreaser(float length)
    {
        float step = 0.02f;
        float time = 0f;

        while (time < length)
        {
            GetComponent<Camera>().orthographicSize += step;
            time += step;
            yield return new WaitForSeconds(step);
        }
    }

    public void OnPlayerDeath()
    {
        StartCoroutine(playerDeahCameraMover());
    }

    private IEnumerator playerDeahCameraMover()
    {
        // The target and per-tick delta are captured before the slow motion, so the camera heads
        // for where the player stood at death. WaitForSeconds counts scaled time, so the 0.8 s
        // pause lasts about 1.6 real seconds at half speed. Then 20 ticks each cover 1/20 of the
        // gap and multiply the main camera's size by 0.975, leaving about 0.60 of it, before a
        // screenshot is captured.
        Vector3 playerPosition = Player.Instance.transform.position;
        Vector3 finalPosition = playerPosition + new Vector3(0f, 0f, -50f);

        Time.timeScale = 0.5f;

        float time = 0f;
        float step = 0.01f;
        float length = 0.2f;

        Vector3 positionStep = (finalPosition - transform.position) * (step / length);

        yield return new WaitForSeconds(0.8f);

        Time.timeScale = 1f;
        while (time < length)
        {
            transform.position += positionStep;
            GameController.Instance.mainCamera.orthographicSize *= 0.975f;

            yield return new WaitForSeconds(step);
            time += step;
        }

        StaticNativeShare.CapruteScreenshot();

        Time.timeScale = 1f;
    }

    public void Shake(bool isDeath)
    {
        StartCoroutine(shakeController(isDeath));
    }

    private IEnumerator shakeController(bool isDeath)
    {
        // Every 0.03 s adds a random offset inside a sphere of _shakeRadius, at full strength for
        // a death and at 0.7 otherwise; offsets add up across ticks. Time advances 1.5 or 3.5
        // steps per tick, so a duration of 1 gives 34 death ticks or 15 ordinary ones.
        float time = 0f;
        float step = 0.03f;

        while (time < _shakeDuration * 1.5f)
        {
            yield return new WaitForSeconds(step);

            Vector3 randomPoint = Random.insideUnitSphere;
            transform.position +=  randomPoint * _shakeRadius * (isDeath ? 1f : 0.7f);

            time += step * (isDeath ? 1.5f : 3.5f) ;
        }
    }

    [ContextMenu("CameraTest1")]
    public void OnCharacterGalleryOpened()
    {
        // Stops following and blocks input, then flies over 0.5 s to size 5 centred on the player,
        // 2 units lower in landscape or 1 in portrait.
        UIController.Instance.InputController.InputBlocked = true;
        LevelGenerator.SetActive(false);

        isCharacterGalleryOpened = true;
        CameraPreviousPosition = transform.position;

        // The size is saved only when it is above 6, so the gallery's own size of 5 never replaces
        // the game size that closing restores.
        if (GetComponent<Camera>().orthographicSize > 6)
        {
            previousCameraSize = GetComponent<Camera>().orthographicSize;
        }

        float verticalMover = Screen.width > Screen.height ? -2f : -1;

        StartCoroutine(smoothMovement(0.5f, _playerTransform.position + new Vector3(0, verticalMover, - 50f), 5f, true));
    }

    [ContextMenu("CameraTest2")]
    public void OnCharacterGalleryClosed()
    {
        // A size above 6 means the gallery zoom is not active, so there is nothing to close.
        if(GetComponent<Camera>().orthographicSize > 6)
        {
            return;
        }

        StartCoroutine(smoothMovement(1f, CameraPreviousPosition, previousCameraSize));
    }

    public void OnShowSeasonsGallery()
    {
        // Flies to the position and size saved by the last OnCharacterGalleryOpened, keeping input
        // blocked throughout.
        StartCoroutine(seasonsGalleryShower(0.5f, CameraPreviousPosition, previousCameraSize, true));


        UIController.Instance.StarterMenu.SetActive(false);
        UIController.Instance.InputController.InputBlocked = true;
    }

    private IEnumerator smoothMovement(float duration, Vector3 finalPosition, float finalSize, bool blockInput = false)
    {
        // Does nothing while MenuIsOff is set, which covers gameplay.
        if (UIController.Instance.InputController.MenuIsOff)
        {
            yield break;
        }

        StillInMovementForGallery = true;
        UIController.Instance.InputController.IsCharactersGalleryOpened = true;

        float currentCamSize = GetComponent<Camera>().orthographicSize;
        Vector3 currentPosition = transform.position;

        float time = 0f;
        float step = 0.02f;

        while (time < duration)
        {
            yield return new WaitForSeconds(step);

            // A linear tween: each 0.02 s tick adds step/duration of the total gap, measured from
            // the starting values, so 0.5 s takes about 25 ticks.
            GetComponent<Camera>().orthographicSize += (finalSize - currentCamSize) * (step / duration);
            transform.position += (finalPosition - currentPosition) * (step / duration);
            time += step;
        }

        // A final size above 6 means leaving the gallery, which resumes following and shows the
        // starter menu unless the daily window is open; a smaller size means entering it, which
        // initialises and shows the characters gallery.
        if (finalSize > 6)
        {
            isCharacterGalleryOpened = false;
            LevelGenerator.SetActive(true);

            if (!UIController.Instance.DailyWindow.gameObject.activeSelf)
            {
                UIController.Instance.StarterMenu.SetActive(true);
            }
        }
        else
        {
            UIController.Instance.StarterMenu.SetActive(false);
            UIController.Instance.Gallery.Init();
            UIController.Instance.CharactersGallery.SetActive(true);
        }

        // When opening, blockInput keeps the gallery flag and the input lock in place. When
        // closing, input is released only if neither the settings nor the roulette window is open.
        if (!blockInput)
        {
            UIController.Instance.InputController.IsCharactersGalleryOpened = false;
        }

        StillInMovementForGallery = false;

        if (!blockInput && !UIController.Instance.SettingsWindow.activeSelf && !UIController.Instance.RouletteWindow.activeSelf)
        {
            UIController.Instance.InputController.InputBlocked = false;
        }

    }

    private IEnumerator seasonsGalleryShower(float duration, Vector3 finalPosition, float finalSize, bool blockInput = false)
    {
        // Input is blocked before the MenuIsOff check, and the coroutine always ends with the
        // seasons gallery shown and input still blocked.
        UIController.Instance.InputController.InputBlocked = true;

        if (UIController.Instance.InputController.MenuIsOff)
        {
            yield break;
        }

        StillInMovementForGallery = true;

        float currentCamSize = GetComponent<Camera>().orthographicSize;
        Vector3 currentPosition = transform.position;

        float time = 0f;
        float step = 0.02f;

        while (time < duration)
        {
            yield return new WaitForSeconds(step);

            GetComponent<Camera>().orthographicSize += (finalSize - currentCamSize) * (step / duration);
            transform.position += (finalPosition - currentPosition) * (step / duration);
            time += step;
        }

        if (finalSize > 6)
        {
            isCharacterGalleryOpened = false;
            LevelGenerator.SetActive(true);
        }

        UIController.Instance.StarterMenu.SetActive(false);

        LevelController.Instance.TowerFinger.SetActive(false);

        UIController.Instance.SeasonsGallery.SetActive(true);
        UIController.Instance.SeasonsGallery.GetComponent<SeasonsGallery>().Init();

        StillInMovementForGallery = false;
        UIController.Instance.InputController.InputBlocked = true;
        UIController.Instance.InputController.IsCharactersGalleryOpened = false;
    }

    public void ShowNewPattern(Vector3 newPatternSpawnPosition, GameObject pattern, bool isPattern = true)
    {
        ShowingContent = true;

        UIController.Instance.InputController.InputBlocked = true;
        StartCoroutine(patternShowController(newPatternSpawnPosition, pattern, isPattern));
    }

    private IEnumerator patternShowController(Vector3 finalPosition, GameObject pattern, bool isPattern = true)
    {
        UIController.Instance.StarterMenu.SetActive(false);
        LevelGenerator.SetActive(false);

        Vector3 previousPosition = transform.position;

        if(isPattern)
        {
            yield return new WaitForSeconds(_delayBeforeShowingNewPattern);
        }
        else
        {
            // Non-pattern content stops 2 units short of its position and skips the initial delay.
            finalPosition -= new Vector3(2f, 0);
        }

        float step = 0.03f;

        float cameraSize = GetComponent<Camera>().orthographicSize;
        // For a size of 10 in landscape, a pattern targets 20 and other content 20/3 ≈ 6.7;
        // portrait doubles these again.
        float finalSize = cameraSize * 2;

        if (!isPattern)
        {
            finalSize /= 3f;
        }

        if (Screen.width < Screen.height)
        {
            finalSize *= 2f;
        }
        // The size change per tick is constant, and the return loop removes the same amount per
        // tick, so outbound and return trips of equal tick counts restore the size.
        float stepSizeChanger = (finalSize - cameraSize) * (step / _showingNewPatternMovementSpeed);

        while (transform.position.x < finalPosition.x)
        {
            GetComponent<Camera>().orthographicSize += stepSizeChanger;
            transform.position += new Vector3(_showingNewPatternMovementSpeed, 0);
            yield return new WaitForSeconds(step);
        }

        if(isPattern)
        {
            UIController.Instance.NewIslandLabel.SetActive(true);
        }

        float length = 0f;
        if(isPattern)
        {
            length = 2f;
        }
        else
        {
            length = 1f;

            // A pattern is held for twice _showingNewPatternLength with the new-island label
            // shown. Other content is held once, or three times during the first two plays
            // (TimesPlayed 0 or 1).
            if(GameController.Instance.TimesPlayed == 1 || GameController.Instance.TimesPlayed == 0)
            {
                length *= 3f;
            }
        }    

        yield return new WaitForSeconds(_showingNewPatternLength * length);

        if (isPattern)
        {
            UIController.Instance.NewIslandLabel.SetActive(false);
        }

        // Slides back until the camera is no further right than where it started, then destroys
        // the shown object and restores the level generator, input, starter menu and level hints.
        while (transform.position.x > previousPosition.x)
        {
            GetComponent<Camera>().orthographicSize -= stepSizeChanger;
            transform.position -= new Vector3(_showingNewPatternMovementSpeed, 0);
            yield return new WaitForSeconds(step);
        }

        Destroy(pattern);
        LevelGenerator.SetActive(true);
        UIController.Instance.InputController.InputBlocked = false;

        UIController.Instance.StarterMenu.SetActive(true);
        UIController.Instance.SetOnlyTowerButtonActive(false);

        LevelController.Instance.LevelFinger.SetActive(true);
        LevelController.Instance.LevelText.SetActive(true);

        ShowingContent = false;
    }
}
