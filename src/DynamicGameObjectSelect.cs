/*
 * Raises GameObjectSelectedListeners with this object when it is clicked.
 */
using UnityEngine;

public class DynamicGameObjectSelect : MonoBehaviour
{
    private void OnMouseDown()
    {
        Singleton<Delegates>.Instance.GameObjectSelectedListeners(gameObject);
    }
}
