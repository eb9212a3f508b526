/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using CoreFramework;
using UnityEngine.EventSystems;
using GameAnalyticsSDK;

public class levelMapButtonScript : MonoBehaviour
{
}
