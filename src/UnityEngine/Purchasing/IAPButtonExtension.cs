using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using UnityEngine.Events;
using System;


namespace UnityEngine.Purchasing
{
    public class IAPButtonExtension : IAPButton
    {
        [System.Serializable]
        public class OnButtonClickedEvent : UnityEvent
        {

        }

        [Tooltip("Event fired when button is clicked")]
        public OnButtonClickedEvent onButtonClicked;

        [System.Serializable]
        public class OnPurchaseConsumedEvent : UnityEvent<Product, int>
        {

        }

        [Tooltip("Event fired when purchase consumed")]
        public OnPurchaseConsumedEvent onPurchaseConsumed;

        // keep purchased product here
        private Product purchasedProduct;

        protected override void PurchaseProduct()
        {
            if (buttonType == ButtonType.Purchase)
            {
                onButtonClicked.Invoke();
            }

            base.PurchaseProduct();
        }

        /// <summary>
        /// Processes a purchase (which has passed validation). Used to update the product catalog's receipts.
        /// </summary>
        public override PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log("Process Purchase...");
            Debug.Log(e.purchasedProduct.receipt);
            Debug.Log(e.purchasedProduct.transactionID);
            Debug.Log(e.purchasedProduct.definition.id);
            purchasedProduct = e.purchasedProduct;


            #region PlayFab Receipt Validation

            unityReceipt unifiedReceipt = null;
#if UNITY_SAMSUNG
            unifiedReceipt = new unityReceipt();
            unifiedReceipt.Store = "samsung";
            unifiedReceipt.TransactionID = GalaxyClient.Api.ChargePaymentResultItemId;
            unifiedReceipt.Payload = "{" + GalaxyClient.Api.ChargePaymentResultReceipt + "}";
#else
            unifiedReceipt = JsonUtility.FromJson<unityReceipt>(e.purchasedProduct.receipt);
#endif

            Debug.Log("unifiedReceipt.Payload - " + unifiedReceipt.Payload);

            Debug.Log("NEW LOG");
            if (unifiedReceipt != null && !string.IsNullOrEmpty(unifiedReceipt.Payload))
            {
                Debug.Log("STORE = " + unifiedReceipt.Store);
                if (unifiedReceipt.Store == "fake")
                {
                    ProcessReceiptResult(1500);
                }
                else if (globals.isKindle())
                {
                    Debug.Log(unifiedReceipt.Payload);
                    amazonPayload KPL = JsonUtility.FromJson<amazonPayload>(unifiedReceipt.Payload);
                    if (KPL != null)
                    {
                        if (KPL.isSandbox && Debug.isDebugBuild)
                        {
                            Debug.Log("Kindle Sandbox");
                            string tmpProduct = e.purchasedProduct.definition.id;
                            tmpProduct = tmpProduct.Replace("com.dorsalia.trivialist.credits_", string.Empty);

                            int CreditAmount = 100;
                            if (!int.TryParse(tmpProduct, out CreditAmount))
                            {
                                CreditAmount = 100;
                            }

                            Debug.Log(tmpProduct);
                            Debug.Log(CreditAmount);
                            saveDataManager.Instance.PlayerData.AddCredits(CreditAmount);

                            onPurchaseConsumed.Invoke(purchasedProduct, CreditAmount);
                        }
                        else
                        {
                            Debug.Log(KPL.receiptId);
                            Debug.Log(KPL.userId);
                            playfabManager.Instance.processAmazonReceipt(productId, KPL.receiptId, KPL.userId, ProcessReceiptResult);
                        }
                    }
                }
                else
                {
                    Debug.Log("GOOGLE PLAY PAYLOAD - " + unifiedReceipt.Payload);
                    googlePlayPayload GPL = JsonUtility.FromJson<googlePlayPayload>(unifiedReceipt.Payload);
                    if (GPL != null)
                    {
                        Debug.Log("GPL NOT NULL");
                        string receipt = GPL.json;
                        Debug.Log("receipt = " + receipt);
                        if (!string.IsNullOrEmpty(receipt))
                        {
                            var dec = JsonUtility.FromJson<googlePayloadJson>(receipt);
                            if (dec != null)
                            {
                                Debug.Log("playfabManager.Instance.processGoogleReceip" + receipt);
                                playfabManager.Instance.processGoogleReceipt(dec.productId, GPL.json, GPL.signature, ProcessReceiptResult);
                            }
                            else
                            {
                                receipt = null;
                            }
                        }
                    }
                }
            }

            #endregion

            return base.ProcessPurchase(e);
        }
        
        
        public void ProcessReceiptResult(int result)
        {
            Debug.Log("ProcreesGooglePlayerReceiptResult RES = " + result.ToString());
            if (result == 0)
            {
                playfabManager.Instance.convertVirtualCurrency(ConvertedVirtualCurrencyResult, PlayfabErrorCallback);
            }
            //additional valid responses
            else if (result == 1021 || result == 1022 || result == 1023 || result == 1340)
            {
                playfabManager.Instance.convertVirtualCurrency(ConvertedVirtualCurrencyResult, PlayfabErrorCallback);
            }
            else
            {
                PurchaseFailureReason fail = PurchaseFailureReason.Unknown;

                onPurchaseFailed.Invoke(purchasedProduct, fail);
            }
        }

        void ConvertedVirtualCurrencyResult(int currency)
        {
            Debug.Log("Confirming purchase of " + purchasedProduct.definition.id);
            IAPButtonStoreManager.Instance.StoreController.ConfirmPendingPurchase(purchasedProduct);

            if (pendingPurchase)
            {
                if (purchasedProduct.definition.id == "com.dorsalia.trivialist.starterpack")
                {
                    saveDataManager.Instance.PlayerData.AddHints(99);
                    saveDataManager.Instance.PlayerData.SetHasPurchased();
                }
                
                saveDataManager.Instance.PlayerData.AddCredits(currency);
                IAPButtonStoreManager.Instance.CompletedPendingPurchase();
            }
            else
            {
                onPurchaseConsumed.Invoke(purchasedProduct, currency);
            }
        }

        void PlayfabErrorCallback(object value)
        {
        }
    }
}
