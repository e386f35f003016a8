using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Saved toggles live in PlayerPrefs and default to on when no value is stored. The static flags
/// are shared by every script that reads them.
/// </summary>
public class SoundHandler : MonoBehaviour {

    public bool isMenu;

    private Toggle MusicToggle;
    private Toggle SoundsToggle;

    private string ENABLE_SOUNDS = "enableSounds";
    private string ENABLE_MUSIC = "enableMusic";
    private AudioSource musicSource;

    public static bool enableSounds;
    public static bool enableMusic;

    public static bool enableClicks;

    private void Awake()
    {
       // Both toggle objects must exist and be active, since GameObject.Find skips inactive
       // objects.
       MusicToggle = GameObject.Find("MusicToggle").GetComponent<Toggle>();
       SoundsToggle = GameObject.Find("SoundsToggle").GetComponent<Toggle>();
    }

    void OnEnable()
    {
        // The music is expected on an AudioSource attached to "Main Camera".
        musicSource = GameObject.Find("Main Camera").GetComponent<AudioSource>();
        
        enableSounds = PlayerPrefs.GetInt(ENABLE_SOUNDS, 1) > 0;  //default mode with sound (clicks and animations sounds)
        enableMusic = PlayerPrefs.GetInt(ENABLE_MUSIC, 1) > 0;  //default mode with music

        if (MusicToggle != null)
        {
            MusicToggle.isOn = enableMusic;
        }
        if (SoundsToggle != null)
        {
            SoundsToggle.isOn = enableSounds;
        }

        enableClicks = enableSounds; //no MusicScript there, so check only enableSounds flag
        musicSource.mute = !enableMusic;

        // enableClicks keeps the saved value, so menu clicks still sound while other sounds stay
        // off.
        if (isMenu) { enableSounds = false; } //if we are in menu we need to activate sound only when click before game starts
    }

    public void setSounds()
    {
        if (SoundsToggle.isOn)
        {
              enableSounds = true;
        }
        else
        {
             enableSounds = false;
        }

        enableClicks = enableSounds; //no MusicScript there, so check only enableSounds flag
        // The saved value is the toggle state, before the menu override below.
        PlayerPrefs.SetInt(ENABLE_SOUNDS, enableSounds ? 1 : 0);
        PlayerPrefs.Save();

        if (isMenu) { enableSounds = false; } //if we are in menu we need to activate sound only when click before game starts
    }

    public void setMusic()
    {
        if (MusicToggle.isOn)
        {
            enableMusic = true;
        }
        else
        {
            enableMusic = false;
        }

        PlayerPrefs.SetInt(ENABLE_MUSIC, enableMusic ? 1 : 0);
        PlayerPrefs.Save();
        musicSource.mute = !enableMusic;
    }
}
