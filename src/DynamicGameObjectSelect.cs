using UnityEngine;

public class DynamicGameObjectSelect : MonoBehaviour
{
    private void OnMouseDown()
    {
        
        // This throws if nobody has subscribed to selection.
        Singleton<Delegates>.Instance.GameObjectSelectedListeners(gameObject);
    }
}
