/*
 * Keeps one AudioManager alive across scene loads. The first instance to wake becomes the shared
 * Instance, and any later duplicate destroys its own GameObject. It holds an effect audio source
 * and a background-music audio source.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager instance = null;

    public static AudioManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(this.gameObject);
    }
    private AudioClip ac;
    private AudioClip acBGM;
    public AudioSource audioEffect = new AudioSource();
    public AudioSource audioBGM = new AudioSource();
    private string curMusicName = string.Empty;
    private string curBGMName = string.Empty;
}
