/*
 * Destroys its GameObject on the first frame its AudioSource stops playing.
 */
using UnityEngine;

public class DestroyAudioOnStop : MonoBehaviour
{
    private AudioSource audioSource;

    private void Start () {
        audioSource = GetComponent<AudioSource>();
    }

    private void Update () {
        if (!audioSource.isPlaying) {
            Destroy(gameObject);
        }
    }
}
