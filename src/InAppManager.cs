/*
 * Connects the game to Unity IAP. It registers every product code from the store and VIP settings
 * as a consumable, starts purchases, and forwards completed receipts to the game server either as
 * a payment verification or as a chip purchase. Init sets the chip-purchase mode and initializes
 * purchasing after a four-second delay unless a store controller already exists. Unity IAP then
 * calls OnInitialized, ProcessPurchase and OnPurchaseFailed through IStoreListener. After a
 * purchase starts, the blockPush flag rejects further purchases for waitTime seconds; a processed
 * or failed purchase or a restore clears it early. Steps are reported to the server as LogData
 * entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using JsonFx.Json;
using Newtonsoft.Json;

public class InAppManager : MonoBehaviour, IManager, UnityEngine.Purchasing.IStoreListener {

    [HideInInspector]
    public InappSettings inApSettings;

    /// <summary>
    /// Selects how ProcessPurchase reports the next receipt. Verification sends it for payment
    /// verification; any other value sends a chip purchase and resets the mode to Purch.
    /// </summary>
    [HideInInspector]
    public static Purchase purchase;
    
    /// <summary>
    /// These are static, so an initialized store connection is shared by every instance;
    /// IsInitialized needs both of them.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    bool blockPush = false;
    /// <summary>
    /// Kept so ProcessPurchase can match purchased ids against the registered product definitions.
    /// </summary>
    ConfigurationBuilder builder;

    float startWaitTime;
    /// <summary>
    /// Seconds that a started purchase blocks further purchases.
    /// </summary>
    float waitTime = 7.0f;

    [HideInInspector] public string playerId;
    [HideInInspector] public string productId;

    /// <summary>
    /// closePause is set here and reset to false by ProcessPurchase and OnPurchaseFailed.
    /// </summary>
    public void buy (string productId) {
        BuyProductID (productId);
        Provider.Instance.ApplicationManager.closePause = true;
    }

    public IStoreController GetStoreController() {
        return m_StoreController;
    }

    public void Init () {
        purchase = Purchase.Purch;

        StartCoroutine (WaitAndInit ());
    }

    IEnumerator WaitAndInit(){
        // Initialization runs only after the four-second wait, and it is skipped if a controller
        // was set in the meantime.
        yield return new WaitForSeconds (4.0f);
        if (m_StoreController == null) {
            InitializePurchasing ();
        }
    }

    public void InitializePurchasing () {
        if (IsInitialized ()) {
            return;
        }

        builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());

        // With an empty store list nothing is registered and Initialize is never called, even if
        // VIP products exist, so IsInitialized stays false.
        if (Provider.Instance.InAppManager.inApSettings.store.Count > 0) {

            foreach (var item in Provider.Instance.InAppManager.inApSettings.store) {
                builder.AddProduct (item.code, ProductType.Consumable);
            }

            foreach (var item in Provider.Instance.InAppManager.inApSettings.vip) {
                builder.AddProduct (item.code, ProductType.Consumable);
            }
            
            UnityPurchasing.Initialize (this, builder);
        }
    }

    public bool IsInitialized () {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    void BuyProductID (string productId) {
        // While blocked, the request is only logged.
        if (!blockPush) {

            if (IsInitialized ()) {
                Product product = m_StoreController.products.WithID (productId);

                Debug.Log(" buy product: " + product);

                // WithID gives null for an unknown id; only products the store lists as available
                // are bought.
                if (product != null && product.availableToPurchase) {
                    Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));

                    // The block is set before InitiatePurchase, so a second tap during the store
                    // dialog is rejected. ActionToDefault lifts it after waitTime seconds unless a
                    // callback clears it first.
                    blockPush = true;
                    StartCoroutine ("ActionToDefault");

                    m_StoreController.InitiatePurchase (product);

                    LogData data = new LogData ();
                    // Time is logged as UTC seconds since the Unix epoch, as a decimal string; for
                    // example, 1.5 days after the epoch gives "129600".
                    data.time = DateTime.UtcNow.Subtract (new DateTime (1970, 1, 1)).TotalSeconds.ToString ();
                    data.key = productId;
                    data.step = "SEND_TO_STORE";

                    Provider.Instance.ConnectionManager.ServerLog (data);

                } else {
                    Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            } else {
                Debug.Log ("BuyProductID FAIL. Not initialized.");
            }
        }
        else{
            // The remaining time is waitTime minus the time elapsed since startWaitTime; with
            // waitTime 7 and 3 seconds elapsed it logs 4.
            float waitTimer = Time.time - startWaitTime;
            Debug.Log("Block from in-app spam filter, wait " + (waitTime - waitTimer) + " seconds");
        }
    }

    IEnumerator ActionToDefault () {
        yield return new WaitForSeconds (waitTime);

        blockPush = false;
    }

    public void RestorePurchases () {

        LogData data = new LogData ();
        data.time = DateTime.UtcNow.Subtract (new DateTime (1970, 1, 1)).TotalSeconds.ToString ();
        data.step = "RESTORE_PURCHASES";

        // This returns before ServerLog, so an uninitialized restore reports nothing to the
        // server.
        if (!IsInitialized ()) {
            Debug.Log ("RestorePurchases FAIL. Not initialized.");
            data.status = "RestorePurchases FAIL. Not initialized.";
            return;
        }
        blockPush = false;

        // A restore is attempted only on iOS and macOS players, through the Apple extension;
        // elsewhere only the failure status is logged.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.Log ("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions ((result) => {
                Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                data.status = "RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.";
            });
        }else{
            Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            data.status = "RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform;
        }

        Provider.Instance.ConnectionManager.ServerLog (data);
    }

    /// <summary>
    /// Stores the controller and extensions and marks in-app as loaded. It then replays any
    /// purchase screen requested before the store was ready (the chip shop popup, a leaderboard
    /// send-chips click, or a profile chips click) and clears each pending flag and stored button.
    /// </summary>
    public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
        Debug.LogError ("[InAppManager][OnInitialized] time:" + Time.time);
        Provider.Instance.ApplicationManager.inAppLoaded = true;
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        if (StartScreenUserData.Instance != null && StartScreenUserData.Instance.openBeforeInitInApp) {
            Singleton<PopupViewManager>.Instance.OpenPopup (WindowType.BuyChips, WindowState.BuyChips);
            StartScreenUserData.Instance.openBeforeInitInApp = false;
        }
        if(SingletonCustom<LeaderBoardController>.Instance != null && SingletonCustom<LeaderBoardController>.Instance.openBeforeInitInApp) {
            SingletonCustom<LeaderBoardController>.Instance.openBeforeInitInApp = false;
            SingletonCustom<LeaderBoardController>.Instance.tempOpenSendChips.Click();
            SingletonCustom<LeaderBoardController>.Instance.tempOpenSendChips = null;
        }

        if(SingletonCustom<ProfileController>.Instance != null && SingletonCustom<ProfileController>.Instance.chipsInit) {
            SingletonCustom<ProfileController>.Instance.chipsInit = false;
            SingletonCustom<ProfileController>.Instance.tempChipsData.Click();
            SingletonCustom<ProfileController>.Instance.tempChipsData = null;
        }
    }

    public void OnInitializeFailed (InitializationFailureReason error) {
        Debug.LogError("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Matches the purchased id against the registered definitions, parses the receipt JSON into
    /// RecieprData, and sends its Payload with the transaction id, currency code and localized
    /// price to the server. It always returns Complete, so the store treats the purchase as
    /// finished even when parsing or sending fails.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args) {
        LogData data = new LogData ();
        data.time = DateTime.UtcNow.Subtract (new DateTime (1970, 1, 1)).TotalSeconds.ToString ();
        data.key = args.purchasedProduct.definition.id;
        bool unrecognizedProduct = true;
        blockPush = false;

        foreach (ProductDefinition product in builder.products) {
            // Matching uses Contains, so a registered id matches any purchased id that is a
            // substring of it; the loop stops at the first match.
            if (product.id.Contains (args.purchasedProduct.definition.id)) {
                unrecognizedProduct = false;

                try {
                    // A parse error is caught and only logged, and the server log then goes out
                    // with no step set.
                    var info = JsonConvert.DeserializeObject<RecieprData>(args.purchasedProduct.receipt);
                    if(info != null) {
                        
#region VERIFICATION
                        if (InAppManager.purchase == Purchase.Verification) {

                            data.step = "SEND_VERIFICATION";

                            // Currency and price come from the controller's product metadata for
                            // the same id.
                            Provider.Instance.ConnectionManager.PaymentVerification (
                                info.Payload, 
                                args.purchasedProduct.definition.id, 
                                args.purchasedProduct.transactionID,
                                "android",
                                GetStoreController().products.WithID(args.purchasedProduct.definition.id).metadata.isoCurrencyCode,
                                GetStoreController().products.WithID(args.purchasedProduct.definition.id).metadata.localizedPrice.ToString(),
                                string.Empty
                                );

                        } else {

                            InAppManager.purchase = Purchase.Purch;

                            data.step = "SEND_BUY_CHIPS";

                            Provider.Instance.ConnectionManager.SendBuyChips (
                                info.Payload,
                                args.purchasedProduct.definition.id,
                                args.purchasedProduct.transactionID,
                                "android",
                                GetStoreController().products.WithID(args.purchasedProduct.definition.id).metadata.isoCurrencyCode,
                                GetStoreController().products.WithID(args.purchasedProduct.definition.id).metadata.localizedPrice.ToString()
                            );

                        }
#endregion
                    }
                } catch (Exception e){
                    Debug.LogError ("Exeption: " + e);
                }

                break;
            }
        }

        // This is set only when no registered definition matched the purchased id.
        if (unrecognizedProduct) {
            data.step = "PROCESS_PURCHASE";
            data.status = "FAIL. Unrecognized product";
            Debug.Log (string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        Provider.Instance.ConnectionManager.ServerLog (data);
        Provider.Instance.ApplicationManager.closePause = false;

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason) {
        blockPush = false;
        Provider.Instance.ApplicationManager.closePause = false;
        Debug.Log (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Mirrors the Store, TransactionID and Payload keys of the receipt JSON; a field stays an
    /// empty string when its key is absent.
    /// </summary>
    private class RecieprData {
        public string Store = string.Empty;
        public string TransactionID = string.Empty;
        public string Payload = string.Empty;
    }
}
