/*
 * Owns the tower's block objects, where block index is level minus one, and the top piece.
 * SetTowerLevel shows the tower at a given level at once. ImproveLevel adds one level, raises the
 * new block over 2 seconds with input blocked, and meanwhile flies the camera to a new island
 * pattern. Both finish through _applyToPlayer, which clicks the saved or current block and puts
 * the player on top of it.
 */
using UnityEngine;
using System.Collections;

public class Tower : MonoBehaviour
{
    private  static Tower _tower;

    public GameObject[] TowerBlocks; //Подобранные кубики башни
    public GameObject TowerTop;
    public GameObject[] IslandPatterns;

    private const string LAST_TOWER_ACTIVE_LEVEL = "lastTowerLevel";

    public static Tower Instance
    {
        get
        {
            // Found lazily on first use, and stays null if no Tower is in the scene.
            if (_tower == null)
                _tower = FindObjectOfType<Tower>();

            return _tower;
        }
    }

    public int TowerLevel { get; private set; }//Индекс уровня башни

    //Сразу оставляем только нужное число блоков
    public void InstantlySetHeightAccordingToLevel()
    {
        // Turns on blocks 0 to TowerLevel-1 but does not turn off higher ones. TowerLevel must not
        // exceed TowerBlocks.Length.
        for (int i = 0; i < TowerLevel; i++)
        {
          TowerBlocks[i].SetActive(true);
          TowerBlocks[i].GetComponent<TowelLevel>().DeactivateVisually();
        }

        //Обновояем верхний шпиль соответственно
        if (TowerLevel > 0)
        {
           // Top height grows by 4.2 per level; for example, level 3 puts it at y 1.31 + 12.6 =
           // 13.91.
           TowerTop.transform.localPosition = new Vector3(0, 1.31f + TowerLevel *4.2f, 0.1f);
           TowerTop.SetActive(true); 

        }
        else
        {
           TowerTop.SetActive(false);
        }
    }

    private void _improveVisually()
    {
        if (TowerLevel > 0 && TowerLevel <= GameData.Instance.Tower.MaximumTowerLevel)
        {
            // The new block starts 4 lower and 0.2 further in z, with the top 4 above it.
            // blockMover then moves both by the same vector, so the block ends back at its placed
            // position.
            Vector3 _up = new Vector3(0, 4f, -0.2f);

            TowerBlocks[TowerLevel - 1].SetActive(true);
            TowerBlocks[TowerLevel - 1].transform.localPosition -= _up;
            TowerTop.transform.localPosition = TowerBlocks[TowerLevel - 1].transform.localPosition + new Vector3(0, 4f, -0.05f);
            TowerTop.SetActive(true);

            StartCoroutine(blockMover(TowerBlocks[TowerLevel  - 1], _up));
            CameraContoller.Instance.IncreazeCameraSizeOnTowerBuilding(2f);

        }
    }

    private IEnumerator blockMover (GameObject block, Vector3 movementVector)
    {
        UIController.Instance.InputController.InputBlocked = true;

        float length = 2f;
        float time = 0f;

        float step = 0.02f;

        // Takes 100 steps of 0.02 s over 2 s, each moving by 1/100 of the vector; here that is (0,
        // 0.04, -0.002).
        Vector3 stepMovement = movementVector * (step / length);

        while (time < length)
        {
            block.transform.localPosition += stepMovement;
            TowerTop.transform.localPosition += stepMovement;
            yield return new WaitForSeconds(step);
            time += step;
        }
     
        yield return new WaitForEndOfFrame();

        _putPlayerOnTheTop(TowerLevel);
        _givePlayerBonus(true);

        UIController.Instance.InputController.InputBlocked = false;

        LevelController.Instance.TowerFinger.GetComponent<TowerFinger>().StopJumping();
        LevelController.Instance.TowerFinger.GetComponent<TowerFinger>().StartJumping();
    }

    [ContextMenu("показать паттерн")]
    public void ShowPattern()
    {
        // The island spawns 100 units right and 4 below the camera at z 0, because adding minus
        // the camera z cancels it. TowerLevel must be at least 1 to pick a pattern.
        Vector3 newPoint = CameraContoller.Instance.transform.position + new Vector3(100, -4, -CameraContoller.Instance.transform.position.z);

        GameObject island = Instantiate(IslandPatterns[TowerLevel - 1], newPoint, Quaternion.identity);

        CameraContoller.Instance.ShowNewPattern(newPoint, island, true);
    }

    public void DeactivateAllVisually()
    {
        for (int i = 0; i < TowerBlocks.Length; i++)
        {
            TowerBlocks[i].GetComponent<TowelLevel>().DeactivateVisually();
        }
    }

    public void SetTowerLevel(int level)
    {
        this.TowerLevel = level;
        InstantlySetHeightAccordingToLevel();

        _givePlayerBonus(false);

        LevelController.Instance.TowerFinger.GetComponent<TowerFinger>().StopJumping();
        LevelController.Instance.TowerFinger.GetComponent<TowerFinger>().StartJumping();
    }

    [ContextMenu("improve")]
   public void ImproveLevel()
    {
        AchievementManager.IncrementAchievement(AchievementType.BuildTower, 1);

        this.TowerLevel++;

        SoundController.Instance.PlaySound(SoundType.TowerImprove);

        _improveVisually();
        // Runs right after the block animation starts, not after it ends.
        ShowPattern();
    }

    private void _givePlayerBonus (bool fromUpgrade)
    {
        StartCoroutine(_applyToPlayer(fromUpgrade));
    }

    private void _putPlayerOnTheTop(int level)
    {
        // Level 1 puts the player at y 2, and each higher level adds 4.2; for example, level 3
        // gives y 10.4.
        Player.Instance.transform.position = new Vector3(2f, 2 + ((level-1) * 4.2f), 0);
    }

    private IEnumerator _applyToPlayer(bool upgrade)
    {
        int lastLevel = 0;

        // A saved nonzero level wins over TowerLevel unless this call comes from an upgrade. For
        // example, saved 2 with TowerLevel 4 and no upgrade clicks block index 1 and puts the
        // player at y 6.2. The saved level must be within the built blocks.
        if (PlayerPrefs.GetInt(LAST_TOWER_ACTIVE_LEVEL, 0) != 0)
        {
            lastLevel = PlayerPrefs.GetInt(LAST_TOWER_ACTIVE_LEVEL, 0);
        }
        else
        {
            lastLevel = this.TowerLevel;
        }

        if (upgrade)
        {
            lastLevel = TowerLevel;
        }

        yield return new WaitForEndOfFrame();

        // Clicking the block also saves its level again, applies its bonus and adds to its tap
        // count.
        if (TowerLevel > 0 && TowerLevel <= 5)
        {
            DeactivateAllVisually();
            TowerBlocks[lastLevel - 1].GetComponent<TowelLevel>().OnClickThisLevel();
        }

        if (TowerLevel != 0)
        { 
            _putPlayerOnTheTop(lastLevel);
            yield break;
        }
    }
}
