/*
 * Sells heads (skins) and seasons through Unity IAP as a singleton kept across scenes. Start
 * registers one non-consumable product per GameData.AndroidIds entry, named by its index, and one
 * per season, named by its index plus "_season", all mapped to Google Play ids. It then
 * initializes the store, which reports back through OnInitialized. BuyHeadByNumber and
 * BuySeasonByNumber record CurrentPurchaseType and a number before starting a purchase, and
 * ProcessPurchase reads that state when the store reports success to decide what to unlock.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

//для покупок
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Both are set only by OnInitialized, and IsInitialized requires both.
    /// </summary>
    private IStoreController m_StoreController;
    private IExtensionProvider m_StoreExtensionProvider;

    //внутренний тип покупки
    private PurchaseType _currentPurchase;

    //возможные типы покупки
    public enum PurchaseType
    {
        None, Head, Season
    }

    //номер купленного сезона
    public int BuyingHeadNumber;
    /// <summary>
    /// Read by ProcessPurchase for a season purchase and reset to 0 afterwards.
    /// </summary>
    public int BuyingSeasonNumber;
    //id последней покупки
    public string LastPurchaseId;

    //статичный  инстанс
    public static Purchaser Instance { get; set; }

    private void Awake()
    {
        // A second instance destroys its own GameObject and leaves the first in place.
        if (Instance != null && Instance != this)
        {
            Debug.LogError("GameController.Instance.Purchaser != null && GameController.Instance.Purchaser != this");
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    void Start()
    {
        // Keeps this object across scene loads so later IAP callbacks still reach it.
        DontDestroyOnLoad(this);

        InitializePurchasing();
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // -1 marks that no head number has been chosen yet.
        BuyingHeadNumber = -1;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());


        //id каждой покупки в зависимости от платформы
        string[] idAnd = GameData.Instance.AndroidIds;

        // Product id i maps to store id AndroidIds[i] on Google Play, so id "3" maps to
        // AndroidIds[3]. Season i becomes "i_season", mapped to AndroidSeasonIds[i].
        if (builder.products.Count == 0)
        {

            for (int i = 0; i < idAnd.Length; i++)
            {
                builder.AddProduct(i.ToString(), ProductType.NonConsumable, new IDs
                {
                    { idAnd[i], GooglePlay.Name },
                });
            }

            // The loop count comes from iOSSeasonsIds but the ids come from AndroidSeasonIds, so
            // AndroidSeasonIds needs at least as many entries.
            for (int i = 0; i < GameData.Instance.iOSSeasonsIds.Length; i++)
            {
                builder.AddProduct(i.ToString() + "_season", ProductType.NonConsumable, new IDs
                {
                    { GameData.Instance.AndroidSeasonIds[i] , GooglePlay.Name},
                });
            }
        }

        // Initialization is asynchronous. Results arrive in OnInitialized or OnInitializeFailed,
        // and until OnInitialized runs, purchases only log.
        UnityPurchasing.Initialize(this, builder);
    }
    //покупка готова к покупке
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    //метод покупки
    public void BuyNonConsumable(string ProductId)
    {
        BuyProductID(ProductId);
    }

    //задать тип покупки
    public PurchaseType CurrentPurchaseType
    {
        get { return _currentPurchase; }
        set { _currentPurchase = value; }
    }

    //задать номер головы, которую нужно купить
    public void BuyHeadByNumber(int number)
    {
        // The type and number must be set before BuyProductID, because ProcessPurchase reads them
        // when the store reports success. For example, number 4 buys product "4", store id
        // AndroidIds[4].
        CurrentPurchaseType = PurchaseType.Head;

        UIController.Instance.SetOpenedWindowTypeToNone();

        BuyingHeadNumber = number;

        LastPurchaseId = number.ToString();
        BuyProductID(number.ToString());
    }

    //метод купить сезон
    public void BuySeasonByNumber(int number)
    {
        // For example, number 2 buys product "2_season". BuyingSeasonNumber is what
        // ProcessPurchase later passes to the seasons gallery.
        CurrentPurchaseType = PurchaseType.Season;

        BuyingSeasonNumber = number;

        BuyProductID(number.ToString() + "_season");
    }

    //метод купить id
    void BuyProductID(string productId)
    {
        // Failures here only log. CurrentPurchaseType keeps the value the caller set, and
        // exceptions from the store are caught.
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    //метод восстановления покупок
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Only Apple platforms restore here, and the callback only logs. Unity IAP hands restored
        // products to ProcessPurchase, which acts only when CurrentPurchaseType is Head or Season.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {

                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    //функция ответа на иниц
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    //обработка покупки
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        //обработка покупки в зависимости от типа покупки
        if (CurrentPurchaseType == PurchaseType.Head)
        {
            // Maps the store id back to its index in AndroidIds. The last match wins, and 0 is
            // kept when nothing matches.
            int number = 0;

            string id = args.purchasedProduct.definition.storeSpecificId;

            for (int i = 0; i < GameData.Instance.AndroidIds.Length; i++)
            {
                if (GameData.Instance.AndroidIds[i].Equals(id))
                {
                    number = i;
                }
            }

            if (CurrentPurchaseType == PurchaseType.Head)
            {

                // For a living player, this unlocks the skin found by store id, selects it in the
                // gallery and closes the gallery. Gallery elements are matched by comparing
                // numbers as strings.
                if (!Player.Instance.IsDead)
                {
                    GameController.Instance.UnlockSkin(number);

                    GalleryElement[] buttons = GameController.Instance.uiController.CharactersGallery.GetComponentsInChildren<GalleryElement>();

                    foreach(GalleryElement element in buttons)
                    {
                        if (element.Number.ToString().Equals(number.ToString()))
                        {
                            element.IsUnlocked = true;
                            element.OnClickElement();

                            UIController.Instance.OnCloseCharactersGallery();

                            SoundController.Instance.PlaySound(SoundType.NewSkin);
                        }
                    }
                }
                else if (Player.Instance.IsDead)//если игрок мертв, то разблокируем этот скин на вру и закроем окно смерти
                {
                    // For a dead player, the store id is ignored and the skin shown by the death
                    // screen's BuyTestedSkinController is unlocked instead. The level then
                    // restarts.
                    number = UIController.Instance.DeathScreen.GetComponentInChildren<BuyTestedSkinController>().skinNumber;

                    UIController.Instance.GetSkinsData();

                    GameController.Instance.UnlockSkin(number);

                    

                    GalleryElement[] buttons = GameController.Instance.uiController.CharactersGallery.GetComponentsInChildren<GalleryElement>();

                    foreach (GalleryElement element in buttons)
                    {
                        if (element.Number.ToString().Equals(number.ToString()))
                        {
                            element.IsUnlocked = true;
                            element.OnClickElement();

                            UIController.Instance.OnCloseCharactersGallery();

                            SoundController.Instance.PlaySound(SoundType.NewSkin);
                        }
                    }

                    UIController.Instance.OnClickRestartLevel();

                    Debug.Log("purchase COMPLETED: " + this.LastPurchaseId);

                    // Returns before the reset to None at the end, so CurrentPurchaseType stays
                    // Head after this branch.
                    return PurchaseProcessingResult.Complete;
                }

                // Reached only after a head purchase while the player is alive.
                LevelController.Instance.LevelFinger.SetActive(true);
                LevelController.Instance.LevelText.SetActive(true);

                Debug.Log("purchase COMPLETED: " + this.LastPurchaseId);
            }
        }
        else if (CurrentPurchaseType == PurchaseType.Season)
        {
            // Passes the recorded season number to the seasons gallery and then clears it to 0.
            UIController.Instance.SeasonsGallery.GetComponent<SeasonsGallery>().OnSeasonPurchaseSuccessfull(this.BuyingSeasonNumber);
            Debug.Log("purchase COMPLETED: " + this.BuyingSeasonNumber);
            this.BuyingSeasonNumber = 0;
        }

        CurrentPurchaseType = PurchaseType.None;

        // Complete tells Unity IAP the purchase is finished. A purchase arriving while the type is
        // None also gets Complete, with no unlock.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Clearing the type keeps a later ProcessPurchase from acting on this failed attempt.
        CurrentPurchaseType = PurchaseType.None;

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
