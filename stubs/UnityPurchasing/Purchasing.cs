// Stands in for Unity IAP (UnityEngine.Purchasing, .Security, .Extension) with the game's own
// additions to the codeless IAPButton and its IAPButtonStoreManager (GetProducts,
// HasPendingPurchases, ProcessPendingPurchases, CompletedPendingPurchase, StoreController,
// pendingPurchase, virtual PurchaseProduct/ProcessPurchase). Billing answers unpaid: the store
// sells the products of the game's catalog at its prices, every purchase fails, nothing is pending.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using PlayFab.Internal;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined, Unknown }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreController
    {
        void ConfirmPendingPurchase(Product product);
    }

    public class IAPButton : MonoBehaviour
    {
        public enum ButtonType { Purchase }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
        {
        }

        public string productId;
        public ButtonType buttonType = ButtonType.Purchase;
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();
        protected bool pendingPurchase;

        protected void Start()
        {
            Button button = GetComponent<Button>();
            if (buttonType == ButtonType.Purchase && button != null)
            {
                button.onClick.AddListener(PurchaseProduct);
            }
        }

        protected virtual void PurchaseProduct() { IAPButtonStoreManager.Instance.InitiatePurchase(this); }

        public virtual PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) { return PurchaseProcessingResult.Pending; }

        public class IAPButtonStoreManager : IStoreController
        {
            static IAPButtonStoreManager s_instance;

            /// <summary>
            /// The products the game ships in its catalog (Resources/IAPProductCatalog.json, as Unity
            /// IAP's codeless catalog), priced in US dollars from each product's Google price.
            /// </summary>
            readonly Product[] m_products = JObject.Parse(Resources.Load<TextAsset>("IAPProductCatalog").text)["products"]
                .Select(p => (id: (string)p["id"], price: (decimal)p["googlePrice"]["num"])).Select(p => new Product
            {
                definition = new ProductDefinition { id = p.id },
                metadata = new ProductMetadata { localizedPrice = p.price, isoCurrencyCode = "USD", localizedPriceString = "$" + p.price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) },
            }).ToArray();

            public static IAPButtonStoreManager Instance
            {
                get { return s_instance ?? (s_instance = new IAPButtonStoreManager()); }
            }

            public IStoreController StoreController { get { return this; } }

            public Product[] GetProducts() { return m_products; }
            public Product GetProduct(string productID) { return m_products.FirstOrDefault(p => p.definition.id == productID); }
            public bool HasProductInCatalog(string productID) { return GetProduct(productID) != null; }
            public bool HasPendingPurchases() { return false; }
            public void ProcessPendingPurchases(Action callback) { Later.Run(callback); }
            public void CompletedPendingPurchase() { Debug.Log("IAP: pending purchase completed"); }
            public void ConfirmPendingPurchase(Product product) { Debug.Log("IAP: confirmed " + product.definition.id); }

            /// <summary>
            /// For a test only: the store reports on a later frame that the button's product was
            /// paid, with this receipt (a Unity IAP receipt: {"Store","TransactionID","Payload"}).
            /// </summary>
            public void StandInPaid(IAPButton button, string receipt)
            {
                Product product = GetProduct(button.productId);
                Later.Run(() => button.ProcessPurchase(new PurchaseEventArgs(new Product
                {
                    definition = product.definition,
                    metadata = product.metadata,
                    receipt = receipt,
                    transactionID = Guid.NewGuid().ToString("N"),
                })));
            }

            /// <summary>Billing answers unpaid: the purchase fails on a later frame.</summary>
            internal void InitiatePurchase(IAPButton button)
            {
                Debug.Log("IAP: purchase of " + button.productId + " asked");
                Product product = GetProduct(button.productId);
                PurchaseFailureReason reason = product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined;
                Later.Run(() => button.onPurchaseFailed.Invoke(product, reason));
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    internal static class SecurityNamespace { }
}

namespace UnityEngine.Purchasing.Extension
{
    internal static class ExtensionNamespace { }
}
