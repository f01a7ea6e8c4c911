/*
 * Runs the dynamic objects' scripted components for a counted number of frames. Each LateUpdate
 * with pending runs switches them on and uses up one run. The next LateUpdate after the count
 * reaches zero switches them off and forgets the objects.
 */
using UnityEngine;

public class SingleRunLoopManager : MonoBehaviour
{
    private DynamicGameObjectScript[] dynamicGameObjectScripts;
    private int runCount;

    public void RunOnce(DynamicGameObjectScript[] aDynamicGameObjectScripts)
    {
        dynamicGameObjectScripts = aDynamicGameObjectScripts;
        // Calls add up. For example, two calls keep the components on through two LateUpdates, and
        // the third switches them off.
        runCount += 1;
    }

    private void LateUpdate()
    {
        if (dynamicGameObjectScripts != null)
        {
            if (runCount <= 0)
            {
                foreach (DynamicGameObjectScript dynamicGameObjectScript in dynamicGameObjectScripts)
                {
                    dynamicGameObjectScript.EnableCustomComponents(false);
                }
                dynamicGameObjectScripts = null;
                return;
            }

            foreach (DynamicGameObjectScript dynamicGameObjectScript in dynamicGameObjectScripts)
            {
                dynamicGameObjectScript.EnableCustomComponents(true);
            }
            runCount -= 1;
        }
    }
}
