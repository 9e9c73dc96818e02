/*
 * Turns taps into player movement in two stages. Update handles Escape for windows and then calls
 * _calculateTouch. While currentInputCount is 0, CalculateInput runs its gates and hit-tests each
 * new touch against interface buttons, the skins gallery and tower blocks before taking the touch
 * as the game's start tap. Once that tap sets MenuIsOff and currentInputCount to 1, every new
 * touch calls Player.PerformMovement directly.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
    /// <summary>
    /// Set only by the player's death event and never cleared here. It gates only CalculateInput,
    /// not the direct-movement path in _calculateTouch.
    /// </summary>
    private bool isPlayerDead;//умер ли игркок

    /// <summary>
    /// Once true, CalculateInput returns at once. _calculateTouch needs it true before it moves the
    /// player.
    /// </summary>
    public bool MenuIsOff;//закрыто ли стартовое меню 

    public bool InputBlocked;//заблокирован ли инпут

    public bool IsCharactersGalleryOpened;//открыта ли галлерея

    private bool isFirstInput = true;// первый ввод в игре

    public BoxCollider[] ButtonsColliders;//коллайдеры кнопок

    public BoxCollider CharactersGallery; //коллайдер галлереи скинов

    public Camera InterfaceCamera;

    private const string APPLICATION_HOLDER_PREFS = "applicationStart";

    private bool princessShowed;//показывали ли принцессу

    /// <summary>
    /// Stays 0 until the start tap sets it to 1. Nothing here lowers it again, so from then on
    /// _calculateTouch bypasses CalculateInput.
    /// </summary>
    private int currentInputCount; //текущий счетчик ввода для сброса

    //метод считывает ввод
    public void CalculateInput()
    {
        // The gates return in order. The princess branch needs no touch, and _calculateTouch calls
        // this every frame while currentInputCount is 0, so the princess check runs on the first
        // unblocked frame and that frame ends there.
        if(isFirstInput)//если это первый ввод
        {
            _showPrincess();//показываем принцессу
            isFirstInput = false;//уже не первый
            return;
        }
       
        if (MenuIsOff)//если меню закрыто
            return;

        if (CameraContoller.Instance.ShowingContent)//если показывает острова с контентом
        {
            return;
        }

        if (isPlayerDead)//если умер
            return;

        if (InputBlocked)//если ввод заблокирован
            return;

        if (currentInputCount == 0)//если текущий ввод равен нулю
        {
            foreach (Touch touch in Input.touches)//перебираем нажатия
            {
                if (touch.phase == TouchPhase.Began)//если началось касание
                {
                    // The main-camera world point is used for tower blocks. The interface-camera
                    // point below is used for buttons and the gallery.
                    Vector3 clickPosition = Camera.main.ScreenToWorldPoint(touch.position);

                    // The camera is looked up once from the scene's UICamera and then cached.
                    if (InterfaceCamera == null)
                    {
                        InterfaceCamera = FindObjectOfType<UICamera>().gameObject.GetComponent<Camera>();
                    }

                    Vector3 uiClickPosition = InterfaceCamera.ScreenToWorldPoint(touch.position);

                    if (_collidesInterface(uiClickPosition))//если с интерфейсом досигли какого то объекта выходим из метода
                        return;

                    if (IsCharactersGalleryOpened && _collidesCharacters(uiClickPosition))//аналогично для галлереи
                    {
                        return;
                    }

                    //если никуда не попали идем дальше и определяем местоположение клика
                    Vector2 clickPos = new Vector2(clickPosition.x, clickPosition.y);

                    // A tap on an active block selects that tower level and returns without
                    // starting the game, so the menu stays open. Blocks are ignored while the
                    // gallery is open.
                    if (Tower.Instance != null)
                    {
                        foreach (GameObject t in Tower.Instance.TowerBlocks)
                        {
                            TowelLevel level = t.GetComponent<TowelLevel>();

                            if (level.gameObject.activeSelf && level.Collider.OverlapPoint(clickPos) && !IsCharactersGalleryOpened)
                            {
                                level.OnClickThisLevel();
                                currentInputCount = 0;
                                LevelController.Instance.TowerFinger.SetActive(false);
                                return;
                            }
                        }
                    }

                    // While the gallery is open, a tap elsewhere closes it unless the camera is
                    // still moving for the gallery. The tap is consumed either way.
                    if (IsCharactersGalleryOpened)
                    {
                        if (!CameraContoller.Instance.StillInMovementForGallery)
                        { UIController.Instance.OnCloseCharactersGallery(); }

                        return;
                    }
                    //очистка
                    MenuIsOff = true;
                    UIController.Instance.OnCloseCharactersGallery();

                    LevelController.Instance.LevelFinger.SetActive(false);
                    LevelController.Instance.LevelText.SetActive(false);

                    LevelController.Instance.TowerFinger.SetActive(false);

                    //считаем, что ввод получен
                    currentInputCount += 1;
                    // The start tap itself also moves the player once.
                    CalculateInputForDevice();
                }
            }
        }
    }

    void Start()
    {
        // The key is set to 1 when the princess is revealed and back to 0 on quit. After a normal
        // quit, the next session therefore treats its first call as first input again.
        if (PlayerPrefs.GetInt(APPLICATION_HOLDER_PREFS, 0) == 0)//если первый запуск
        {
            isFirstInput = true;
        }
        else
        {
            isFirstInput = false;
        }

        currentInputCount = 0;//установим кол ввод в ноль

        MenuIsOff = false;//меню еще не закрыто
        isPlayerDead = false;//игрок жив

        Player.Instance.On_player_Death += _setPlayerDead;
    }
  //сохраним
    public void OnApplicationQuit()
    {
        PlayerPrefs.SetInt(APPLICATION_HOLDER_PREFS, 0);
    }
    //показать принцесса
    private  void _showPrincess()
    {
        // A stored 1 skips the reveal. Otherwise the key is written before showing, and
        // princessShowed stops a second reveal from this instance.
        if (PlayerPrefs.GetInt(APPLICATION_HOLDER_PREFS, 0) == 1)
        {
            return;
        }

        PlayerPrefs.SetInt(APPLICATION_HOLDER_PREFS, 1);

        if (princessShowed)
            return;

        GameController.Instance.ShowPrincessIsland();

        princessShowed = true;
    }

    void CalculateInputForDevice()
    {
        if (InputBlocked)
            return;

        Player.Instance.PerformMovement();
    }

    void CalculateInputForEditor()
    {
        if (InputBlocked)
            return;
        
        Player.Instance.PerformMovement();

    }

    private void _setPlayerDead()
    {
        isPlayerDead = true;
    }

    //методы определяют соудареения с коллайдерами интерфейса
    private bool _collidesInterface(Vector3 touchPosition)
    {
        // The first button whose world bounds contain the point counts as a hit. An empty array
        // gives no hit.
        for (int i = 0; i < ButtonsColliders.Length; i++)
        {
            if (ButtonsColliders[i].bounds.Contains(touchPosition))
            {
                return true;
            }
        }

        return false;
    }

    private bool _collidesCharacters(Vector3 touchPosition)
    {
        if (CharactersGallery == null)
            return false;

        if (CharactersGallery.bounds.Contains(touchPosition))
        {
            return true;
        }

        return false;
    }

    void Update()
    {
        // Escape closes every window if any is open, and otherwise toggles a window through
        // OpenCloseWindow. The context-menu method test below does the same.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (UIController.Instance.IsAnyWindowOpened)
            {
                UIController.Instance.CloseAllWindows();
            }
            else
            {
                UIController.Instance.OpenCloseWindow();
            }
        }

        _calculateTouch();

    }

    [ContextMenu("test")]
    public void test()
    {
        if (UIController.Instance.IsAnyWindowOpened)
        {
            UIController.Instance.CloseAllWindows();
        }
        else
        {
            UIController.Instance.OpenCloseWindow();
        }
    }

    //ввод с клавиатуры
    private void _calculateKeyboard()
    {
        // Right arrow follows the start-tap flow without gates or hit tests: the first press
        // closes the gallery or starts the game, and later presses move through
        // CalculateInputForEditor. The other keys restart, give a random bonus, shake the camera
        // or pause.
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            if (currentInputCount == 0)
            {
                if (IsCharactersGalleryOpened)
                {
                    if (!CameraContoller.Instance.StillInMovementForGallery)
                    { UIController.Instance.OnCloseCharactersGallery(); }

                    return;
                }

                MenuIsOff = true;
                UIController.Instance.OnCloseCharactersGallery();

                currentInputCount += 1;
                CalculateInputForDevice();
            }
            else
            {
                CalculateInputForEditor();
            }
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            UIController.Instance.OnClickRestartLevel();
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            UIController.Instance.OnClickGiveRandomBonus();
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            CameraContoller.Instance.Shake(false);
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Any timeScale other than exactly 1 becomes 1, and only 1 becomes 0.
            if (Time.timeScale == 1f)
            {
                Time.timeScale = 0f;
            }
            else
            {
                Time.timeScale = 1f;
            }
        }
    }

    //ввод касаниями
    private void _calculateTouch()
    {
        // Blocked input stops both the start flow and movement.
        if (InputBlocked)
            return;

        if (currentInputCount == 0)
        {
            CalculateInput();
            return;
        }

        // Each place that raises currentInputCount sets MenuIsOff first, so this check passes
        // after the start tap.
        if (!MenuIsOff)
            return;

        // Every touch that begins this frame moves the player once, so a two-finger tap moves
        // twice.
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                Player.Instance.PerformMovement();
            }
        }
    }
}
