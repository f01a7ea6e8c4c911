using UnityEngine;

public class BasketBallBounceScript : MonoBehaviour
{
    private Rigidbody rigidbody;
    private AudioSource[] bounceAudioSources;

    private void Start()
    {
        rigidbody = GetComponent<Rigidbody>();
        bounceAudioSources = GetComponentsInChildren<AudioSource>();
    }

    /// <summary>
    /// Each threshold that is reached adds 1, so the index goes from 0 to 6. For example, a squared
    /// speed of 12 gives 2. The ball therefore needs at least seven child AudioSources.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        int index = 0;
        float sqrMagnitude = rigidbody.velocity.sqrMagnitude;
        if (sqrMagnitude >= 55) { index++; }
        if (sqrMagnitude >= 50) { index++; }
        if (sqrMagnitude >= 20) { index++; }
        if (sqrMagnitude >= 15) { index++; }
        if (sqrMagnitude >= 10) { index++; }
        if (sqrMagnitude >= 5) { index++; }
        
        bounceAudioSources[index].Play();
    }
}
