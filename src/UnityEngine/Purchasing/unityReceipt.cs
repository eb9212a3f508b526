/*
 * Serializable data classes whose public fields hold receipt data: an outer record with store,
 * transaction and payload strings, and payload shapes with their own fields, one holding a json
 * string and a signature. The fields are public and marked serializable so Unity's serializer can
 * read and write them. Each constructor sets every field to null, zero or false, so absent values
 * stay at those defaults.
 */
using UnityEngine;

namespace UnityEngine.Purchasing
{
[System.Serializable]
class unityReceipt
{
    public string Store;
    public string TransactionID;
    public string Payload;
    public unityReceipt()
    {
        Store = null;
        TransactionID = null;
        Payload = null;
    }
}

[System.Serializable]
class amazonPayload
{
    public string receiptId;
    public string userId;
    public bool isSandbox;


    public amazonPayload()
    {
        receiptId = null;
        userId = null;
        isSandbox = false;
    }
}

[System.Serializable]
class googlePlayPayload
{
    public string json;
    public string signature;

    public googlePlayPayload()
    {
        json = null;
        signature = null;
    }
}

[System.Serializable]
class googlePayloadJson
{
    public string orderId;
    public string packageName;
    public string productId;
    public uint purchaseTime;
    public uint purchaseState;
    public string purchaseToken;

    public googlePayloadJson()
    {
        orderId = null;
        packageName = null;
        productId = null;
        purchaseTime = 0;
        purchaseState = 0;
        purchaseToken = null;
    }
}
}
