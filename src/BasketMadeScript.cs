using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A basket is made once every BasketComponentScript below this object has been hit since the last
/// reset. It is reported once, as a debug text.
/// </summary>
public class BasketMadeScript : MonoBehaviour
{
    public static System.Action<GameObject> TriggerHitListeners;

    private GameObject[] basketComponents;
    private List<GameObject> hitBasketComponents = new List<GameObject>();

    private void Awake()
    {
        basketComponents = GetComponentsInChildren<BasketComponentScript>().Select(basketComponent => basketComponent.gameObject).ToArray();
        TriggerHitListeners += TriggerHit;
        Singleton<Delegates>.Instance.ResetListeners += ClearHits;
    }

    private void OnDestroy()
    {
        TriggerHitListeners -= TriggerHit;
        if (Singleton<Delegates>.Instance != null)
        {
            Singleton<Delegates>.Instance.ResetListeners -= ClearHits;
        }
    }

    private void TriggerHit(GameObject basketComponent)
    {
        if (!basketComponents.Contains(basketComponent) || hitBasketComponents.Contains(basketComponent))
        {
            return;
        }
        hitBasketComponents.Add(basketComponent);
        if (hitBasketComponents.Count == basketComponents.Length)
        {
            Singleton<Delegates>.Instance.NewDebugTextListeners("Basket Made!", false, false);
        }
    }

    private void ClearHits()
    {
        hitBasketComponents.Clear();
    }
}
