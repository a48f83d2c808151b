/*
 * Wraps Unity IAP for four non-consumable packs. Awake deletes the UnityPurchasing folder under
 * persistentDataPath, starts initialisation only while the static controller is unset, and hides
 * the store panel. OnInitialized keeps the controller and extension provider and fills in the
 * localized titles, descriptions and prices. ProcessPurchase records a first purchase as a
 * PlayerPrefs value of 1 under the product id, and AvatarHandler and PanelStoreHandler read that
 * flag. DisplayStore and BuyProductID start initialisation again when it has not finished.
 */
using System;
using System.Collections.Generic;
using Root.DesignPatterns;
using UnityEngine;
using UnityEngine.Purchasing;

public class InAppManager : MonoBehaviour, IStoreListener
{
    [Space(20)]
    public GameObject StorePanel;
    /// <summary>
    /// Hidden on Android in Awake; RestorePurchases acts only on iPhone and macOS players.
    /// </summary>
    public GameObject RestoreButton;
    private const string RGPDLink = "http://studio.example/legal";

    /// <summary>
    /// Product ids double as PlayerPrefs keys, where a value of 1 marks the pack as owned.
    /// </summary>
    public static string inappId = "customisation1";
    public static string inappId2 = "customisation2";
    public static string inappId3 = "customisation3";
    public static string inappId4 = "customisation4";
    /// <summary>
    /// Rebuilt in OnInitialized. ProcessPurchase reads indices 0 to 3 for its unlock message, and
    /// the description and price lists must hold at least four entries.
    /// </summary>
    public List<string> ListTitle;
    public List<TMPro.TextMeshProUGUI> ListDescription;
    public List<TMPro.TextMeshProUGUI> ListPrices;

    /// <summary>
    /// Static, so a reloaded scene reuses a store that is already initialised; Awake checks it
    /// before calling InitializePurchasing.
    /// </summary>
    static IStoreController m_StoreController; // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    private void Awake()
    {
        //Clean persistance
        try
        { 
            var Path1 = System.IO.Path.Combine(Application.persistentDataPath, "Unity");
            var Path2 = System.IO.Path.Combine(Path1, "UnityPurchasing");

            // Deletes the folder recursively. An exception, such as one for a missing folder, is
            // only logged, so Awake carries on.
            System.IO.Directory.Delete(Path2, true);
        }
        catch(Exception e)
        {
            Debug.Log(e);
        }

        if (m_StoreController == null)
        {
            InitializePurchasing();
        }

        StorePanel.SetActive(false);
        if (Application.platform == RuntimePlatform.Android)
        {
            RestoreButton.SetActive(false);
        }
    }

    public void OpenRGPDLink()
    {
        Application.OpenURL(RGPDLink);
    }

    public void DisplayStore()
    {
        // When the store is not ready, this starts a new initialisation and shows an info message.
        // The panel only opens on a later call, after OnInitialized has run.
        if (!IsInitialized())
        {
            InitializePurchasing();
            SceneSingleton<GameManager>.Instance.SetInfoMessage("Impossible de charger le magasin");
            return;
        }
        StorePanel.SetActive(true);
    }

    public void InitializePurchasing()
    {
        Debug.Log("Initilize purchase");
        if (IsInitialized())
        {
            Debug.Log("Already initilized");
            return;
        }
        
        // Registers all four ids as non-consumable products. UnityPurchasing.Initialize finishes
        // asynchronously through OnInitialized or OnInitializeFailed.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(inappId, ProductType.NonConsumable);
        builder.AddProduct(inappId2, ProductType.NonConsumable);
        builder.AddProduct(inappId3, ProductType.NonConsumable);
        builder.AddProduct(inappId4, ProductType.NonConsumable);

       
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Both references are set together in OnInitialized, so this is true only after a
        // successful initialisation.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProductID(string productId)
    {
        Debug.Log("productId : " + productId);
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            Debug.Log("Ok Store is initialized");
            // A product must exist and be availableToPurchase before InitiatePurchase is called.
            // The outcome arrives later in ProcessPurchase or OnPurchaseFailed.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Ok Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                if(product == null)
                {
                    Debug.Log("-- Product [" + productId + "] is null");
                }
                if(product != null && !product.availableToPurchase)
                {
                    Debug.Log("-- Product is not avalable to purchase");
                }
                Debug.Log("-- BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("-- BuyProductID FAIL. Not initialized.");
            InitializePurchasing();
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("-- RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("Ok RestorePurchases started ...");

            // Apple's restore replays owned transactions through ProcessPurchase; this callback
            // only logs the result.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((bool result) =>
            {
                Debug.Log("Ok RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("-- RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("Ok OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // Titles are read in id order, so indices 0 to 3 match inappId to inappId4.
        ListTitle = new List<string>(4);
        ListTitle.Add(m_StoreController.products.WithID(inappId).metadata.localizedTitle);
        ListTitle.Add(m_StoreController.products.WithID(inappId2).metadata.localizedTitle);
        ListTitle.Add(m_StoreController.products.WithID(inappId3).metadata.localizedTitle);
        ListTitle.Add(m_StoreController.products.WithID(inappId4).metadata.localizedTitle);

        ListDescription[0].text = m_StoreController.products.WithID(inappId).metadata.localizedDescription;
        ListDescription[1].text = m_StoreController.products.WithID(inappId2).metadata.localizedDescription;
        ListDescription[2].text = m_StoreController.products.WithID(inappId3).metadata.localizedDescription;
        ListDescription[3].text = m_StoreController.products.WithID(inappId4).metadata.localizedDescription;

        ListPrices[0].text = m_StoreController.products.WithID(inappId).metadata.localizedPriceString;
        ListPrices[1].text = m_StoreController.products.WithID(inappId2).metadata.localizedPriceString;
        ListPrices[2].text = m_StoreController.products.WithID(inappId3).metadata.localizedPriceString;
        ListPrices[3].text = m_StoreController.products.WithID(inappId4).metadata.localizedPriceString;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("-- OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Each branch acts only while its flag is still 0, so buying or restoring an owned pack
        // again changes nothing. A first purchase sets the flag to 1, then calls RefreshAll, which
        // updates the lock display. It also shows the pack's title from ListTitle and closes the
        // store panel.
        if (String.Equals(args.purchasedProduct.definition.id, inappId, StringComparison.Ordinal))
        {
            if(PlayerPrefs.GetInt(inappId) == 0)
            {
                Debug.Log(string.Format("Ok ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                PlayerPrefs.SetInt(inappId, 1);
                SceneSingleton<GameManager>.Instance.AvatarHandler.RefreshAll();
                SceneSingleton<GameManager>.Instance.SetInfoMessage("Tu as débloqué : " + ListTitle[0]);
                StorePanel.SetActive(false);

            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, inappId2, StringComparison.Ordinal))
        {
            if (PlayerPrefs.GetInt(inappId2) == 0)
            {
                Debug.Log(string.Format("Ok ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                PlayerPrefs.SetInt(inappId2, 1);
                SceneSingleton<GameManager>.Instance.AvatarHandler.RefreshAll();
                SceneSingleton<GameManager>.Instance.SetInfoMessage("Tu as débloqué : " + ListTitle[1]);
                StorePanel.SetActive(false);
            }
           
          }
        else if (String.Equals(args.purchasedProduct.definition.id, inappId3, StringComparison.Ordinal))
        {
            if (PlayerPrefs.GetInt(inappId3) == 0)
            {
                Debug.Log(string.Format("Ok ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                PlayerPrefs.SetInt(inappId3, 1);
                SceneSingleton<GameManager>.Instance.AvatarHandler.RefreshAll();
                SceneSingleton<GameManager>.Instance.SetInfoMessage("Tu as débloqué : " + ListTitle[2]);
                StorePanel.SetActive(false);
            }

        }
        else if (String.Equals(args.purchasedProduct.definition.id, inappId4, StringComparison.Ordinal))
        {
            if (PlayerPrefs.GetInt(inappId4) == 0)
            {
                Debug.Log(string.Format("Ok ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                PlayerPrefs.SetInt(inappId4, 1);
                SceneSingleton<GameManager>.Instance.AvatarHandler.RefreshAll();
                SceneSingleton<GameManager>.Instance.SetInfoMessage("Tu as débloqué : " + ListTitle[3]);
                StorePanel.SetActive(false);
            }

        }
        else
        {
            Debug.Log(string.Format("-- ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Flags are saved before Complete is returned, which tells the store the purchase is
        // finished.
        PlayerPrefs.Save();
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("-- OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }
}
