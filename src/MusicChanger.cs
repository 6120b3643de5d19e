/*
 * Keeps one persistent music object, found by the MusicBox tag, that stores the mute flag in
 * PlayerPrefs and cross-fades between four music sources. SwitchTo and ToIntroMusic only pick a
 * target source in to and reset time to 0. Update then spends one second fading, raising the
 * target and lowering the rest, and snaps all volumes once time passes 1. ToMenuMusic switches
 * straight to the menu track with no fade.
 */
using UnityEngine;

public class MusicChanger : MonoBehaviour {

    public static float FULL_VOLUME = 0.6f;

    public AudioSource musicMenu;
    public AudioSource musicShadow;
    public AudioSource musicDefault;
    public AudioSource musicWonder;

    public bool isMuted;

    public static MusicChanger getInstance()
    {
        GameObject o = GameObject.FindGameObjectWithTag("MusicBox");
        if (o == null)
        {
            return null;
        }
        return o.GetComponent<MusicChanger>();
    }

    public void Start()
    {
        DontDestroyOnLoad(gameObject);
        // A missing muted key reads as 0, so the first run is unmuted.
        isMuted = PlayerPrefs.GetInt("muted", 0) > 0;
        Debug.Log("Start Muted" + isMuted);
        AudioListener.volume = isMuted ? 0f : FULL_VOLUME;
    }

    public void ToggleMute()
    {
        isMuted = !isMuted;
        PlayerPrefs.SetInt("muted", isMuted ? 1 : 0);
        PlayerPrefs.Save();
        AudioListener.volume = isMuted ? 0f : FULL_VOLUME;
    }

    public void ToMenuMusic()
    {
        musicMenu.enabled = true;
        musicShadow.enabled = false;
        musicDefault.enabled = false;
        musicWonder.enabled = false;



        musicShadow.time = 0;
        musicDefault.time = 0;
        musicWonder.time = 0;

        // Setting time to 1 keeps Update from running a fade.
        time = 1;

        musicShadow.volume= 0;
        musicDefault.volume = 0;
        musicWonder.volume= 0;
        musicMenu.volume = FULL_VOLUME;

        if (to != null) // to means from in this case
        {
            musicMenu.time = 0;
            to = null;
        }

    }


    public void ToIntroMusic()
    {
        // ToMenuMusic leaves to null and the menu track at full volume, so the fade below always
        // starts from that state.
        ToMenuMusic();

        time = 0f;
        to = musicMenu;
    }

    public void SwitchTo(WorldType worldType)
    {
        musicShadow.enabled = true;
        musicDefault.enabled = true;
        musicWonder.enabled = true;

        Debug.Log("SwitchTo: " + worldType);

        if (worldType != WorldType.NONE)
        {
            if (worldType == WorldType.EARTH)
            {
                // The fade restarts only when the target changes, so repeated calls for the same
                // world leave a running fade alone.
                if(to != musicDefault)
                {
                    time = 0f;
                    to = musicDefault;
                }
            }
            else if (worldType == WorldType.SHADOW)
            {
                if (to != musicShadow)
                {
                    time = 0f;
                    to = musicShadow;
                }
            }
            else if (worldType == WorldType.WONDER)
            {
                if (to != musicWonder)
                {
                    to = musicWonder;
                    time = 0;
                }
            }
        }
        else
        {
            to = null;
            musicShadow.volume = 0;
            musicDefault.volume = 0;
            musicWonder.volume = 0;
        }
    }
    /// <summary>
    /// Fade progress in seconds; Update only works while it is below 1.
    /// </summary>
    float time = 0;
    /// <summary>
    /// Source being faded in; null means no fade runs.
    /// </summary>
    AudioSource to = null;

    public void Update()
    {
        if (to != null && time < 1)
        {
            time += Time.deltaTime;
            if (time > 1)
            {
                to.volume = FULL_VOLUME;
                if(to != musicShadow)
                    musicShadow.volume = 0;
                if (to != musicWonder)
                    musicWonder.volume = 0;
                if (to != musicDefault)
                    musicDefault.volume = 0;
                if(to != musicMenu && musicMenu.enabled)
                    musicMenu.enabled = false;
            }
            else
            {
                if (to == musicMenu)
                {
                    // The menu target dips and returns: at time 0.25 its volume is Lerp(0.6, 0,
                    // 0.5) = 0.3, at 0.5 it is 0, and at 0.75 it is back to 0.3. From the midpoint
                    // on, playback resumes no earlier than 120 seconds in.
                    if (time < 0.5f)
                        to.volume = Mathf.Lerp(FULL_VOLUME, 0f, time*2);
                    else
                    {
                        to.volume = Mathf.Lerp(0f, FULL_VOLUME, (time - 0.5f)*2);
                        if (to.time < 120)
                        {
                            to.time = 120;
                        }
                    }
                    
                }
                else
                    to.volume = Mathf.Lerp(0f, FULL_VOLUME, time);

                // Other sources fall from full toward 0 at the same rate, for example to 0.3 at
                // time 0.5, whatever their current level; once one reaches 0 it is skipped.
                if (to != musicShadow && musicShadow.volume > 0)
                    musicShadow.volume = Mathf.Lerp(FULL_VOLUME, 0f, time);

                if (to != musicWonder && musicWonder.volume > 0)
                    musicWonder.volume = Mathf.Lerp(FULL_VOLUME, 0f, time);

                if (to != musicDefault && musicDefault.volume > 0)
                    musicDefault.volume = Mathf.Lerp(FULL_VOLUME, 0f, time);

                if (to != musicMenu && musicMenu.volume > 0)
                    musicMenu.volume = Mathf.Lerp(FULL_VOLUME, 0f, time);
            }
        }
    }
}
