/*
 * Keeps one audio manager alive across scene loads: the object's own AudioSource plays short
 * effects, while the AudioSource on its first child plays music and ambience. Awake must run
 * before any call, since it caches both sources and fills the clip list whose positions the enum
 * values index. Play and PlayMusic both read that shared list, Stops silences both sources, and
 * the two volume methods take UI slider values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Guarantees the AudioSource that Awake fetches for effects exists.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Sonido : MonoBehaviour
{
    #region Singleton
    /// <summary>
    /// Stays null until the first Awake runs, so callers reached earlier in a scene's start find
    /// nothing.
    /// </summary>
    public static Sonido Instance;
    #endregion


    /// <summary>
    /// Public, but Initialize replaces it with a new list in Awake, so any clips assigned in the
    /// Inspector are discarded.
    /// </summary>
    public List<AudioClip> ac_audios;

    AudioSource as_audios;
    /// <summary>
    /// Taken from the first child, so the prefab needs a child with an AudioSource.
    /// </summary>
    AudioSource _musicChildAudioSource;

    /// <summary>
    /// The order of the Add calls fixes each clip's index, 0 through 17, which the enum casts
    /// depend on; inserting a clip in the middle shifts every later index. A missing resource loads
    /// as null but still takes its slot, keeping later positions intact.
    /// </summary>
    void Initialize()
    {
        ac_audios = new List<AudioClip>();

        ac_audios.Add(Resources.Load<AudioClip>("Audio/brisca_ganar"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/brisca_perder"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/brisca_barajar"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/brisca_repartir"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/brisca_tirarMoneda"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/brisca_mazo_aMuestra"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/brisca_lanzarCarta"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/ganar2_215773__sampleuser__win"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/perder2"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/MoveOutCards"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/menuprincipal_aceptar"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/menuprincipal_atras"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/menuprincipal_jugar"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/menuprincipal_seleccionado"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/bar_ambience"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/cityambience"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/park_ambience"));
        ac_audios.Add(Resources.Load<AudioClip>("Audio/main_menu_music"));

    }

    /// <summary>
    /// The first Sonido stays the one callers reach; a copy awakened later, when its scene loads
    /// again, removes itself.
    /// </summary>
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;

        DontDestroyOnLoad(gameObject);

        as_audios = GetComponent<AudioSource>();
        // GetChild(0) throws if the object has no children.
        _musicChildAudioSource = transform.GetChild(0).GetComponent<AudioSource>();

        Initialize();

    }

    // SOUND METHODS
    public void Play(SONIDO_NOMBRE audio)
    {
        // Any value without a case, including the music and ambience names, falls to default and
        // stops the effects source instead of playing.
        switch (audio)
        {
            case SONIDO_NOMBRE.GANAR:
                // Every name shares its position with its clip, so the enum value can be used as
                // the index.
                as_audios.PlayOneShot(ac_audios[(int)SONIDO_NOMBRE.GANAR]);
                break;
            case SONIDO_NOMBRE.PERDER:
                as_audios.PlayOneShot(ac_audios[(int)SONIDO_NOMBRE.PERDER]);
                break;
            case SONIDO_NOMBRE.BARAJAR:
                as_audios.PlayOneShot(ac_audios[(int)SONIDO_NOMBRE.BARAJAR]);
                break;
            case SONIDO_NOMBRE.REPARTIR:
                as_audios.PlayOneShot(ac_audios[(int)SONIDO_NOMBRE.REPARTIR]);
                break;
            case SONIDO_NOMBRE.MONEDA:
                as_audios.PlayOneShot(ac_audios[(int)SONIDO_NOMBRE.MONEDA]);
                break;
            case SONIDO_NOMBRE.MUESTRA:
                as_audios.PlayOneShot(ac_audios[(int)SONIDO_NOMBRE.MUESTRA]);
                break;
            case SONIDO_NOMBRE.JUGARCARTA:
                as_audios.PlayOneShot(ac_audios[(int)SONIDO_NOMBRE.JUGARCARTA]);
                break;
            case SONIDO_NOMBRE.MOVEOUTCARDS:
                as_audios.PlayOneShot(ac_audios[(int)SONIDO_NOMBRE.MOVEOUTCARDS]);
                break;
            case SONIDO_NOMBRE.ACEPTAR:
                as_audios.PlayOneShot(ac_audios[(int)SONIDO_NOMBRE.ACEPTAR]);
                break;
            case SONIDO_NOMBRE.ATRAS:
                as_audios.PlayOneShot(ac_audios[(int)SONIDO_NOMBRE.ATRAS]);
                break;
            case SONIDO_NOMBRE.JUGAR:
                as_audios.PlayOneShot(ac_audios[(int)SONIDO_NOMBRE.JUGAR]);
                break;
            case SONIDO_NOMBRE.SELECCIONADO:
                as_audios.PlayOneShot(ac_audios[(int)SONIDO_NOMBRE.SELECCIONADO]);
                break;
            case SONIDO_NOMBRE.WIN_SHORT:
                as_audios.PlayOneShot(ac_audios[(int)SONIDO_NOMBRE.WIN_SHORT]);
                break;
            case SONIDO_NOMBRE.LOSE_SHORT:
                as_audios.PlayOneShot(ac_audios[(int)SONIDO_NOMBRE.LOSE_SHORT]);
                break;
            case SONIDO_NOMBRE.STOP:
            default:
                as_audios.Stop();
                break;

        }
    }

    /// <summary>
    /// Indexes the list by the enum's numeric value directly, as Play does; e.g. BAR_MUSIC plays
    /// position 14.
    /// </summary>
    public void PlayMusic(SONIDO_NOMBRE audio)
    {
        // Only STOP is handled specially; every other value is cast straight to an index, so a
        // value of 18 or more throws.
        switch (audio)
        {
            case SONIDO_NOMBRE.STOP:
                _musicChildAudioSource.Stop();
                return;
        }

        // Assigning the clip replaces whatever track was playing.
        _musicChildAudioSource.clip = ac_audios[(int)audio];
        _musicChildAudioSource.Play();
    }

    public void Stops()
    {
        // Clearing the clip means the music source has nothing to resume until PlayMusic assigns a
        // new one.
        _musicChildAudioSource.clip = null;
        _musicChildAudioSource.Stop();
        as_audios.Stop();
    }


    public void ChangeSoundVolume(Slider slider)
    {
        // Clamping guards sliders with wider ranges; a slider set to 3 on a 0–10 range gives
        // volume 1.
        as_audios.volume = Mathf.Clamp(slider.value, 0f, 1f);
    }

    public void ChangeMusicVolume(Slider slider)
    {
        // Clamped the same way, but affects only the child music source, leaving effects volume
        // unchanged.
        _musicChildAudioSource.volume = Mathf.Clamp(slider.value, 0f, 1f);
    }
}
