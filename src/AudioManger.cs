/*
 * Holds one music source and one effects source with the game's clips. Start begins the background
 * track, and other scripts call playSFX with one of the public clips.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManger : MonoBehaviour
{
    [SerializeField] private AudioSource musicSource;
    [SerializeField] private AudioSource sfxSource;
    public AudioClip BackgroundMusic;
    public AudioClip Slash;
    public AudioClip EnemyDead;
    public AudioClip GameOver;
    public AudioClip PlayerWalk;
    // Start is called before the first frame update
    void Start()
    {
        musicSource.clip = BackgroundMusic;
        musicSource.Play();
    }
    public void playSFX(AudioClip clip)
    {
        sfxSource.PlayOneShot(clip);
    }
}
