/*
 * Singleton that drives all game audio through two AudioSources under /AudioPlayer. The Main Track
 * plays the menu, level, boss or level-lost music and also carries every one-shot effect. The Drum
 * Track is a layer that is synced to the menu music and faded in and out over it. Awake loads the
 * clips, reads the mute setting and registers the handler delegates on EventBus; after that the
 * class is driven only by events and the public mute methods. A SceneLoadedEvent picks the music,
 * and the drum fade coroutines coordinate through the shared _stopFadeIn flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Events;
using Units;
using UnityEngine;

internal class AudioManager : DestroyableScript
{
    /// <summary>
    /// Set by the first instance to reach Awake; any later copy destroys its GameObject before
    /// loading clips or registering handlers.
    /// </summary>
    public static AudioManager Instance { get; private set; }

    /// <summary>
    /// PlayerPrefs key that holds the mute state as the bool string SetMuted writes and Awake
    /// parses.
    /// </summary>
    private const string IsMutedPref = "IsMutedPref";

    private AudioClip _menuMusic;
    private AudioClip _drumTrack;
    private AudioClip _gunShot;
    private AudioClip _amyloidDeath;
    private AudioClip _playerDeath;
    private AudioClip _rescueCell;
    private AudioClip _mainMusic;
    private AudioClip _levelWon;
    private AudioClip _levelLost;
    private AudioClip _bossMusic;
    private AudioClip _powerUpCollect;

    /// <summary>
    /// Index 0 holds the space-bar clip and indices 1 to 15 hold the key clips, as Awake fills
    /// them; PlayRandomKeyboardSound depends on that layout.
    /// </summary>
    private readonly List<AudioClip> _keyboardSounds = new List<AudioClip>();

    /// <summary>
    /// The handlers are built once in the constructor and kept in fields, so the same delegate
    /// instances go to EventBus.Register and EventBus can remove exactly these when this object is
    /// destroyed.
    /// </summary>
    private readonly Action<IEvent> _enemyDiedAction;
    private readonly Action<IEvent> _cellRescuedAction;
    private readonly Action<IEvent> _playerDiedAction;
    private readonly Action<IEvent> _gunShotAction;
    private readonly Action<IEvent> _typeWriterAction;
    private readonly Action<IEvent> _levelOverAction;
    private readonly Action<IEvent> _pauseAction;
    private readonly Action<IEvent> _sceneLoadedAction;
    private readonly Action<IEvent> _powerUpCollectAction;

    /// <summary>
    /// Set when the player-death clip starts; PlayEnemyDied silences enemy deaths until
    /// _playerDeathStartTime plus that clip's length has passed, then clears it.
    /// </summary>
    private bool _playerDeathPlaying;
    private float _playerDeathStartTime;

    private GameObject _mainAudioObject;
    private GameObject _drumsMenuObject;

    // Menu music
    private float _startTime;
    private float _startIndex;
    private float _stopTime;
    private float _stopIndex;
    private bool _stopFadeIn;

    /// <summary>
    /// True holds both sources at volume 0; one-shots play through the main source, so its volume
    /// of 0 silences them too.
    /// </summary>
    public bool isMuted;

    public AudioManager()
    {
        // The casts assume the registered event type. EventBus.Raise finds callbacks by exact
        // runtime type, and it catches and logs any exception a handler throws.
        _enemyDiedAction = @event => PlayEnemyDied(((EnemyDiedEvent)@event).Unit);
        _cellRescuedAction = @event => PlayRescueCell();
        _playerDiedAction = @event => PlayPlayerDied();
        _gunShotAction = @event => PlayGunShot();
        _powerUpCollectAction = @event => PlayPowerUpCollectSound();
        _typeWriterAction = @event => PlayRandomKeyboardSound(((TypeWriterEvent)@event).SpaceBar);
        _levelOverAction = @event => PlayLevelWonSound();
        // A PauseEvent with Paused false calls Play only when the main source is not already
        // playing.
        _pauseAction = @event => { if (((PauseEvent)@event).Paused) { PauseMainMusic(); } else { ResumeMainMusic();} };
        // Scene names not listed below leave the audio unchanged.
        _sceneLoadedAction = @event =>
        {
            var sceneLoadedEvent = @event as SceneLoadedEvent;
            switch (sceneLoadedEvent.SceneName)
            {
                case "HomeScene":
                    StartMenuMusic();  
                    StopDrumTrack();
                    break;
                case "MainScene":
                    PlayMainMusic(sceneLoadedEvent.isBossLevel);
                    break;
                case "TutorialScene":
                case "LevelSelect":
                    // Resume runs first; StartMenuMusic then swaps in the menu clip if another is
                    // loaded, and StartDrumTrack syncs the drums to it and fades them in.
                    ResumeMainMusic();
                    StartMenuMusic();
                    StartDrumTrack();
                    break;
                case "LoadingScene":
                    StopMusic();
                    break;
            }
        };
    }
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        // Every clip is loaded by path from a Resources folder; a path with no asset yields null.
        _menuMusic = Resources.Load<AudioClip>("Sounds/menumusic");
        _drumTrack = Resources.Load<AudioClip>("Sounds/menumusic-drums");

        _amyloidDeath = Resources.Load<AudioClip>("Sounds/death-amyloid");
        _playerDeath = Resources.Load<AudioClip>("Sounds/death-player");

        _mainMusic = Resources.Load<AudioClip>("Sounds/main");
        _gunShot = Resources.Load<AudioClip>("Sounds/laser");

        _levelWon = Resources.Load<AudioClip>("Sounds/level-won");
        _levelLost = Resources.Load<AudioClip>("Sounds/level-lost");

        _rescueCell = Resources.Load<AudioClip>("Sounds/collect-healthy");

        _bossMusic = Resources.Load<AudioClip>("Sounds/boss-music");

        _powerUpCollect = Resources.Load<AudioClip>("Sounds/powerup");

        _keyboardSounds.Add(Resources.Load<AudioClip>("Sounds/Keyboard/Space"));

        // Adds 15 clips after the space clip, each named from "Key0" followed by i, so the list
        // ends with 16 entries.
        for (int i = 1; i < 16; i++)
        {
            _keyboardSounds.Add(Resources.Load<AudioClip>("Sounds/Keyboard/Key0" + i));
        }

        if (_mainAudioObject == null)
        {
            // Both objects must exist under /AudioPlayer when Awake runs; otherwise
            // GameObject.Find returns null and the .gameObject access throws.
            _mainAudioObject = GameObject.Find("/AudioPlayer/Main Track").gameObject;
        }

        if (_drumsMenuObject == null)
        {
            _drumsMenuObject = GameObject.Find("/AudioPlayer/Drum Track").gameObject;
        }

        _mainAudioObject.GetComponent<AudioSource>().clip = _menuMusic;
        _drumsMenuObject.GetComponent<AudioSource>().clip = _drumTrack;
        // The mute default is true when Platform.IsPC() returns true. It is written as
        // bool.TrueString or bool.FalseString so bool.Parse accepts it, just as it accepts the
        // strings SetMuted stores.
        string defaultMuted = Platform.IsPC() ? bool.TrueString : bool.FalseString;
        isMuted = bool.Parse(PlayerPrefs.GetString(IsMutedPref, defaultMuted));
        // Volumes are applied before the menu music starts, so a muted game never plays it
        // audibly; the drum track is not playing yet, so it gets 0.
        SetVolume();
        _mainAudioObject.GetComponent<AudioSource>().Play();

        EventBus.Register(this, typeof(EnemyDiedEvent), _enemyDiedAction);
        EventBus.Register(this, typeof(CellRescuedEvent), _cellRescuedAction);
        EventBus.Register(this, typeof(PlayerDiedEvent), _playerDiedAction);
        EventBus.Register(this, typeof(SceneLoadedEvent), _sceneLoadedAction);
        EventBus.Register(this, typeof(GunShotEvent), _gunShotAction);
        EventBus.Register(this, typeof(LevelCompletedEvent), _levelOverAction);
        EventBus.Register(this, typeof(TypeWriterEvent), _typeWriterAction);
        EventBus.Register(this, typeof(PauseEvent), _pauseAction);
        // The power-up handler is registered a second time here, once for each drug-collected
        // event type.
        EventBus.Register(this, typeof(SuperdrugCollectedEvent), _powerUpCollectAction);
        EventBus.Register(this, typeof(ProtectivedrugCollectedEvent), _powerUpCollectAction);

        // Keeps the object across scene loads so it can react to each SceneLoadedEvent; the
        // Instance check in Awake removes any copy a reloaded scene brings.
        DontDestroyOnLoad(this);
    }

    public void ToggleMuted()
    {
        SetMuted(!isMuted);
    }

    /// <summary>
    /// Stores the choice in PlayerPrefs at once, then applies it to both sources.
    /// </summary>
    public void SetMuted(bool muted)
    {
        isMuted = muted;
        PlayerPrefs.SetString(IsMutedPref, isMuted.ToString());
        SetVolume();
    }

    /// <summary>
    /// Unmuted, a drum track that is not playing is left at 0 so it stays silent until FadeIn
    /// raises it; a playing one is set to the full 0.7.
    /// </summary>
    private void SetVolume()
    {
        if (isMuted)
        {
            _mainAudioObject.GetComponent<AudioSource>().volume = 0;
            _drumsMenuObject.GetComponent<AudioSource>().volume = 0;
        }
        else
        {
            _mainAudioObject.GetComponent<AudioSource>().volume = 0.35f;
            _drumsMenuObject.GetComponent<AudioSource>().volume = _drumsMenuObject.GetComponent<AudioSource>().isPlaying ? 0.7f : 0f;
        }
    }

    /// <summary>
    /// Raises the drum volume by 0.05 every 0.3 seconds until it reaches 0.7, which is about 14
    /// steps or some 4 seconds. While muted it keeps counting but writes nothing, so after an
    /// unmute SetVolume decides the level. It ends early once FadeOut sets _stopFadeIn.
    /// </summary>
    IEnumerator FadeIn()
    {
        var volume = 0f;
        while (volume < 0.7)
        {
            if(_stopFadeIn)
                break;

            volume = volume + 0.05f;
            if (!isMuted)
                _drumsMenuObject.GetComponent<AudioSource>().volume = volume;
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Sets _stopFadeIn to halt any running FadeIn, then lowers the drum volume by 0.1 every 0.3
    /// seconds and stops the source; from 0.7 this takes seven steps, about 2 seconds. If the
    /// volume is already 0, as SetVolume leaves it when muted, the loop is skipped and the track
    /// stops at once. The flag is cleared only at the end, so a FadeIn started meanwhile quits on
    /// its first step.
    /// </summary>
    IEnumerator FadeOut()
    {
        _stopFadeIn = true;

        var volume = _drumsMenuObject.GetComponent<AudioSource>().volume;
        while (volume > 0)
        {
            volume = volume - 0.1f;
            if (volume < 0f)
            {
                volume = 0f;
                _drumsMenuObject.GetComponent<AudioSource>().Stop();
            }
            else
            {
                if(!isMuted)
                    _drumsMenuObject.GetComponent<AudioSource>().volume = volume;
                yield return new WaitForSeconds(0.3f);
            }
        }
        _drumsMenuObject.GetComponent<AudioSource>().Stop();

        _stopFadeIn = false;
    }

    /// <summary>
    /// Restarts the menu clip only when a different clip is loaded or nothing is playing, so moving
    /// between menu scenes keeps it going; _startTime records when it began so the drums can sync
    /// to it.
    /// </summary>
    private void StartMenuMusic()
    {
        if (_mainAudioObject.GetComponent<AudioSource>().clip != _menuMusic
            || !_mainAudioObject.GetComponent<AudioSource>().isPlaying)
        {
            _mainAudioObject.GetComponent<AudioSource>().clip = _menuMusic;
            _startTime = Time.time;
            _mainAudioObject.GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Starts the drums at the menu music's elapsed time so the two stay aligned: with a 60-second
    /// menu clip started 130 seconds ago, 130 % 60 gives an offset of 10 seconds. It does nothing
    /// if the drums are already playing. With fadeIn the volume starts at 0 for the FadeIn
    /// coroutine; without it, 0.7 is set directly.
    /// </summary>
    private void StartDrumTrack(bool fadeIn = true)
    {
        if (!_drumsMenuObject.GetComponent<AudioSource>().isPlaying)
        {
            var time = Time.time - _startTime;

            if (time > _menuMusic.length)
            {
                time %= _menuMusic.length;
            }

            _drumsMenuObject.GetComponent<AudioSource>().time = time;

            if(fadeIn)
                _drumsMenuObject.GetComponent<AudioSource>().volume = 0;
            else
                _drumsMenuObject.GetComponent<AudioSource>().volume = 0.7f;

            _drumsMenuObject.GetComponent<AudioSource>().Play();

            if(fadeIn)
                StartCoroutine(FadeIn());
        }
    }

    /// <summary>
    /// Stops both sources at once with no fade; the assigned clips stay in place.
    /// </summary>
    private void StopMusic()
    {
        _mainAudioObject.GetComponent<AudioSource>().Stop();
        _drumsMenuObject.GetComponent<AudioSource>().Stop();
    }

    private void StopDrumTrack()
    {
        StartCoroutine(FadeOut());
    }

    private void PlayRandomKeyboardSound(bool forceSpaceBar)
    {
        // A space plays the Space clip at 0; otherwise Random.Range with ints excludes the upper
        // bound, so this picks one of the key clips at indices 1 to 15.
        var clip = _keyboardSounds.ElementAt(forceSpaceBar ? 0 : UnityEngine.Random.Range(1, 16));
        _mainAudioObject.GetComponent<AudioSource>().PlayOneShot(clip);
    }

    private void PauseMainMusic()
    {
        _mainAudioObject.GetComponent<AudioSource>().Pause();
    }

    private void ResumeMainMusic()
    {
        if(!_mainAudioObject.GetComponent<AudioSource>().isPlaying)
            _mainAudioObject.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Swaps the clip only when the wanted one differs, so moving from one normal level to the next
    /// keeps the music running without a restart; ResumeMainMusic then starts it if it is stopped.
    /// </summary>
    private void PlayMainMusic(bool isBossLevel)
    {
        var toPlay = isBossLevel ? _bossMusic : _mainMusic;

        if (_mainAudioObject.GetComponent<AudioSource>().clip != toPlay)
        {
            _mainAudioObject.GetComponent<AudioSource>().Stop();
            _mainAudioObject.GetComponent<AudioSource>().clip = toPlay;
        }

        ResumeMainMusic();
    }

    private void PlayGunShot()
    {
        _mainAudioObject.GetComponent<AudioSource>().PlayOneShot(_gunShot);
    }

    /// <summary>
    /// Example: a 2-second player-death clip started at t = 10 silences an enemy death at t = 11,
    /// while one at t = 12.5 clears the flag and plays.
    /// </summary>
    private void PlayEnemyDied(BaseUnit enemy)
    {
        if (_playerDeathPlaying && _playerDeathStartTime + _playerDeath.length < Time.time)
        {
            _playerDeathPlaying = false;
        }

        if (!_playerDeathPlaying)
        {
            if (enemy.GetType() == typeof(Amyloid))
            {
                _mainAudioObject.GetComponent<AudioSource>().PlayOneShot(_amyloidDeath);
            }
            else
            {
                _mainAudioObject.GetComponent<AudioSource>().PlayOneShot(_amyloidDeath);
            }
        }
    }

    /// <summary>
    /// Replaces the music with the level-lost clip on the main source and layers the player-death
    /// one-shot on top; the recorded start time feeds the enemy-death silence in PlayEnemyDied.
    /// </summary>
    private void PlayPlayerDied()
    {
        _mainAudioObject.GetComponent<AudioSource>().Stop();
        _playerDeathPlaying = true;
        _playerDeathStartTime = Time.time;
        PlayLevelLostSoundMusic();
        _mainAudioObject.GetComponent<AudioSource>().PlayOneShot(_playerDeath);
    }

    private void PlayRescueCell()
    {
        _mainAudioObject.GetComponent<AudioSource>().PlayOneShot(_rescueCell);
    }

    /// <summary>
    /// The music stops first so the won clip plays alone as a one-shot; PlayOneShot does not need
    /// the source's own clip to be playing.
    /// </summary>
    private void PlayLevelWonSound()
    {
        StopMusic();
        _mainAudioObject.GetComponent<AudioSource>().PlayOneShot(_levelWon);
    }

    /// <summary>
    /// Assigning the clip here means a later PlayMainMusic sees a different clip and swaps the
    /// level music back in.
    /// </summary>
    private void PlayLevelLostSoundMusic()
    {
        _mainAudioObject.GetComponent<AudioSource>().clip = _levelLost;
        _mainAudioObject.GetComponent<AudioSource>().Play();
    }

    private void PlayPowerUpCollectSound()
    {
        _mainAudioObject.GetComponent<AudioSource>().PlayOneShot(_powerUpCollect);
    }
}
