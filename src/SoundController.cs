/*
 * Persistent audio player for the game. Start keeps one SoundController across scene loads and
 * destroys later copies, then reads the sound and music toggles from PlayerPrefs. PlaySound maps
 * each SoundType to its assigned clip and plays it as a one-shot on SoundSource, while music
 * always uses the first entry of Music on MusicSource. Both toggles are stored inverted, with 0
 * meaning on, so a missing key leaves sound and music on.
 */
using UnityEngine;

public enum SoundType
{
    Jump,
    PlayerDeath,
    BombExplosion,
    Move,
    CollectCoin,
    CoinFlyoutFinished,
    OpenChest,
    HitEnemy,
    SwordHit,
    BowShot,
    AxeThrow,
    TowerImprove,
    ButtonClick,
    SmallOrcDeath,
    BigOrcDeath,
    RetentionChest,
    RouletteChoose,
    NewSkin
}

public class SoundController : MonoBehaviour
{
    private const string SOUND_STATUS = "SoundSettings";
    private const string MUSIC_STATUS = "MusicSettings";

    public AudioSource SoundSource;
    public AudioSource MusicSource;

    public AudioClip Jump;
    public AudioClip Move;
    public AudioClip PlayerDeath;
    public AudioClip OpenChest;
    public AudioClip CollectCoin;
    public AudioClip CoinFlyoutFinished;
    public AudioClip HitEnemy;
    public AudioClip Explosion;
    public AudioClip AxeThrow;
    public AudioClip BowShot;
    public AudioClip SwordHit;
    public AudioClip TowerImprove;
    public AudioClip ButtonClick;
    public AudioClip SmallOrcDeath;
    public AudioClip BigOrcDeath;
    public AudioClip RetentionChestCollected;
    public AudioClip RouletteChoose;
    public AudioClip NewSkin;

    public AudioClip[] Music;

    private bool _soundIsOn;
    public bool SoundIsOn
    {
        get { return _soundIsOn; }
        private set { _soundIsOn = value; }
    }

    private bool _musicIsOn;
    public bool MusicIsOn
    {
        get { return _musicIsOn; }
        private set { _musicIsOn = value; }
    }

    /// <summary>
    /// Returns early while sound is off. A type with no case, or a clip left unassigned, plays
    /// nothing.
    /// </summary>
    public void PlaySound(SoundType soundType)
    {
        if (!SoundIsOn)
        {
            return;
        }
        AudioClip audioClip = null;
        switch (soundType)
        {
            case SoundType.BombExplosion:
                audioClip = Explosion;
                break;
            case SoundType.CollectCoin:
                audioClip = CollectCoin;
                break;
            case SoundType.CoinFlyoutFinished:
                audioClip = CoinFlyoutFinished;
                break;
            case SoundType.Jump:
                audioClip = Jump;
                break;
            case SoundType.Move:
                audioClip = Move;
                break;
            case SoundType.OpenChest:
                audioClip = OpenChest;
                break;
            case SoundType.PlayerDeath:
                audioClip = PlayerDeath;
                break;
            case SoundType.HitEnemy:
                audioClip = HitEnemy;
                break;
            case SoundType.AxeThrow:
                audioClip = AxeThrow;
                break;
            case SoundType.BowShot:
                audioClip = BowShot;
                break;
            case SoundType.SwordHit:
                audioClip = SwordHit;
                break;
            case SoundType.TowerImprove:
                audioClip = TowerImprove;
                break;
            case SoundType.ButtonClick:
                audioClip = ButtonClick;
                break;
            case SoundType.SmallOrcDeath:
                audioClip = SmallOrcDeath;
                break;
            case SoundType.BigOrcDeath:
                audioClip = BigOrcDeath;
                break;
            case SoundType.RetentionChest:
                audioClip = RetentionChestCollected;
                break;
            case SoundType.RouletteChoose:
                audioClip = RouletteChoose;
                break;
            case SoundType.NewSkin:
                audioClip = NewSkin;
                break;
        }
        if (audioClip != null)
        {
            SoundSource.PlayOneShot(audioClip);
        }
    }

    [ContextMenu("поменять звук")]
    public void ChangeSoundStatus()
    {
        SoundIsOn = !SoundIsOn;
        // Saves 0 when sound is on and 1 when off, matching the read in _loadSound.
        PlayerPrefs.SetInt(SOUND_STATUS, SoundIsOn ? 0 : 1);
    }

    [ContextMenu("поменять музыку")]
    public void ChangeMusicStatus()
    {
        MusicIsOn = !MusicIsOn;
        PlayerPrefs.SetInt(MUSIC_STATUS, MusicIsOn ? 0 : 1);
        // Turning music on always restarts from the first track, so Music must have at least one
        // entry.
        if (MusicIsOn)
        {
            var index = 0;
            MusicSource.clip = Music[index];
            MusicSource.Play();
        }
        else
        {
            MusicSource.Stop();
        }
    }

    /// <summary>
    /// Multiplies rather than sets, so calls compound: 1.0 becomes 0.6, then 0.36. Nothing here
    /// raises the volume again.
    /// </summary>
    public void LowerMusicVolume()
    {
        MusicSource.volume *= 0.6f;
    }
    /// <summary>
    /// When another instance is found, this object is destroyed. Destroy takes effect only at the
    /// end of the frame, so this copy still loads its settings.
    /// </summary>
    private void Start()
    {
        SoundController controller = FindObjectOfType<SoundController>();
        if (controller != null && controller != this)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
        }
        _loadMusic();
        _loadSound();
    }

    /// <summary>
    /// On, it assigns the first clip without calling Play. Off, it stops the music source.
    /// </summary>
    private void _loadMusic()
    {
        MusicIsOn = PlayerPrefs.GetInt(MUSIC_STATUS) == 0;
        if (MusicIsOn)
        {
            var index = 0;
            MusicSource.clip = Music[index];
        }
        else
        {
            MusicSource.Stop();
        }
    }

    private void _loadSound()
    {
        SoundIsOn = PlayerPrefs.GetInt(SOUND_STATUS) == 0;
    }

    private static SoundController _soundController;
    /// <summary>
    /// Looks up the controller on first access and marks it persistent. The result is then cached
    /// in a static field, shared across scenes.
    /// </summary>
    public static SoundController Instance
    {
        get
        {
            if (_soundController == null)
            {
                var sound = FindObjectOfType<SoundController>();
                DontDestroyOnLoad(sound);
                _soundController = sound;
            }
            return _soundController;
        }
    }
}
