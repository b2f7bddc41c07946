using UnityEngine;

public enum GameSoundType
{
    UIScrollTap,
    UIGetWing,
    UIGachaResult
}

/// <summary>
/// Plays the game's sounds through the AudioSource beside it.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    // One clip a GameSoundType, in its order.
    public AudioClip[] clips;
    private AudioSource source;

    void Awake()
    {
        Instance = this;
        source = GetComponent<AudioSource>();
    }

    public void PlaySoundByType(GameSoundType type)
    {
        source.PlayOneShot(clips[(int)type]);
    }
}
