/*
 * Runs a paid skin roulette: a click charges RotationCost, picks a random skin index, unlocks it,
 * selects its gallery entry and copies that sprite to FallingSkin, then starts the slot-machine
 * animation. 1.8 seconds later a second coroutine sets the animator to Idle, spawns a copy of
 * FallingSkin that grows and rises to FinalHeadPosition, destroys it and closes the roulette
 * window. UnlockedSkin holds that copy so Initialize or a new click can remove one still on
 * screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Roulette : MonoBehaviour {

    public UILabel CostLabel;
    public GameObject Price;
    public GameObject Finger;

    public SpriteRenderer FallingSkin;
    private const int skinNumberIncreaser = 1;

    public Animator SlotMachineAnimator;
    public Vector3 coinsStartPosition;
    public Vector3 coinsFinalPosition;
    public GameObject FlyingCoinPrefab;
    public GameObject FinalHeadPosition;

    /// <summary>
    /// Spawned copy of FallingSkin from the last spin, or null when none exists.
    /// </summary>
    private GameObject UnlockedSkin;

    [ContextMenu("инициализировать")]
    public void Initialize(bool fromStart) {
        if (UnlockedSkin != null) {
            Destroy(UnlockedSkin);
            UnlockedSkin = null;
        }
        Finger.SetActive(true);
        Price.SetActive(true);
        CostLabel.text = GameData.Instance.Roulette.RotationCost.ToString();
    }

    [ContextMenu("выбрать скин")]
    public void OnClickSlotMachine() {
        // Without the price the machine does not spin, as the wheel's Roll refuses.
        if (GameController.Instance.CurrentCoins < GameData.Instance.Roulette.RotationCost) return;
        SoundController.Instance.PlaySound(SoundType.ButtonClick);
        // The spend amount is RotationCost, which is what the label shows.
        GameController.Instance.SpendSomeCoins(GameData.Instance.Roulette.RotationCost);

        if (UnlockedSkin != null) {
            Destroy(UnlockedSkin);
            UnlockedSkin = null;
        }
        int currentUnlockedSkinsCount = GameData.Instance.Roulette.CurrentSkinsCount;
        // Integer Random.Range excludes the upper bound, so with a count of 5 the index is 0 to 4.
        int unlockSkinNumber = UnityEngine.Random.Range(0, currentUnlockedSkinsCount);
        _unlockSkin(unlockSkinNumber);
        _setSkin(unlockSkinNumber);
        StartCoroutine(slotMachineController());
        // Both coroutines start together, and the falling skin begins at 1.8 seconds, before the 2
        // second wait in slotMachineController ends.
        StartCoroutine(fallingSkinController());
        UIController.Instance.StarterMenu.SetActive(false);
    }

    IEnumerator slotMachineController() {
        _playAnimation();
        yield return new WaitForSeconds(2);
    }

    private void _setSkin(int skinNumber) {
        // Every SpriteRenderer under CharactersGallery is checked by sprite name; a match sets
        // FallingSkin's sprite and calls that element's OnClickElement, and with no match
        // FallingSkin keeps its previous sprite.
        string spriteName = _getSpiteNameFromSkinNumber(skinNumber);
        SpriteRenderer[] skinRenderers = UIController.Instance.CharactersGallery.GetComponentsInChildren<SpriteRenderer>();
        UIController.Instance.GetSkinsData();

        for(int i = 0; i< skinRenderers.Length; i++) {
            if (skinRenderers[i].sprite.name.Equals(spriteName)) {
                FallingSkin.sprite = skinRenderers[i].sprite;
                skinRenderers[i].gameObject.GetComponent<GalleryElement>().OnClickElement();
            }

        }
    }

    private void _unlockSkin(int skinNumber) {
        GameController.Instance.UnlockSkin(skinNumber);
    }

    IEnumerator fallingSkinController() {

        yield return new WaitForSeconds(1.8f);

        SlotMachineAnimator.ResetTrigger("StartAnimation");
        int animationHash = Animator.StringToHash("Idle");
        SlotMachineAnimator.Play(animationHash);

        // The copy appears at FallingSkin's position with the sprite _setSkin gave it, at scale
        // 0.2 and sorting order 50.
        GameObject fallingSkin = Instantiate(FallingSkin.gameObject, FallingSkin.gameObject.transform.position, Quaternion.identity);
        UnlockedSkin = fallingSkin;
        fallingSkin.transform.localScale = new Vector3(0.2f, 0.2f);
        fallingSkin.GetComponent<SpriteRenderer>().sortingOrder = 50;

        Vector3 finalSize = new Vector3(0.3f, 0.3f);
        Vector3 finalPosition = FinalHeadPosition.transform.position;

        float step = 0.02f;
        float time = 0;
        float length = 0.3f;

        // Each 0.02 second step covers step / length = 1/15 of the change, so scale grows by 0.1 /
        // 15, about 0.0067, per step and y moves 1/15 of the gap; about 15 steps reach the target,
        // though float sums of time may add one.
        float sizeStep = (finalSize.x - fallingSkin.transform.localScale.x) * (step / length);
        float positionStep = (finalPosition.y - fallingSkin.transform.position.y) * (step / length);

        while(time < length) {
            fallingSkin.transform.localScale += Vector3.one * sizeStep;
            fallingSkin.transform.position += new Vector3(0, positionStep);
            time += step;
            yield return new WaitForSeconds(step);
        }
        yield return new WaitForSeconds(0.3f);
        Destroy(UnlockedSkin);
        UnlockedSkin = null;
        // A dead player gets a level restart instead of the starter menu.
        if (!Player.Instance.IsDead) {
            UIController.Instance.CloseRouletteWindow();
            UIController.Instance.StarterMenu.SetActive(true);
        }
        else {
            UIController.Instance.CloseRouletteWindow();
            UIController.Instance.OnClickRestartLevel();
        }
    }

    private string _getSpiteNameFromSkinNumber(int number) {
        // Index 0 gives "char_player_1".
        string spriteName = "char_player_" + (number + skinNumberIncreaser).ToString();
        return spriteName;
    }

    private void _playAnimation() {
        Finger.SetActive(false);
        Price.SetActive(false);
        int hash = Animator.StringToHash("StartAnimation");
        SlotMachineAnimator.SetTrigger(hash);
        int animationHash = Animator.StringToHash("SlotMachine");
        SlotMachineAnimator.Play(animationHash);
    }
}
