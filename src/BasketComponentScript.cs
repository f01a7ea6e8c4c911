/*
 * Passes this object to BasketMadeScript.TriggerHitListeners whenever any collider enters its
 * trigger.
 */
using UnityEngine;

public class BasketComponentScript : MonoBehaviour
{
    private bool triggerHit;
    private void OnTriggerEnter(Collider other)
    {
        BasketMadeScript.TriggerHitListeners(gameObject);
    }
}
