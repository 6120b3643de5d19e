/*
 * Tracks which of three numbered profiles, or the slot-0 fallback, is active. The value lives on
 * an object that survives scene loads and is found through its "Profiles" tag.
 */
using UnityEngine;

public class Profiles : MonoBehaviour
{
    public static PlayerProfile PROFILE1 = new PlayerProfile(1);
    public static PlayerProfile PROFILE2 = new PlayerProfile(2);
    public static PlayerProfile PROFILE3 = new PlayerProfile(3);
    public static PlayerProfile FALLBACK = new PlayerProfile(0);

    private PlayerProfile activeProfile = FALLBACK;

    public void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Without a tagged object, both lookups fall back: getActive returns FALLBACK and setAcitve
    /// does nothing.
    /// </summary>
    public static PlayerProfile getActive()
    {
        GameObject go = GameObject.FindGameObjectWithTag("Profiles");
        if (go == null)
        {
            return FALLBACK;
        }
        return go.GetComponent<Profiles>().activeProfile;
    }

    public static void setAcitve(PlayerProfile profile)
    {
        GameObject go = GameObject.FindGameObjectWithTag("Profiles");
        if (go != null)
        {
            go.GetComponent<Profiles>().activeProfile = profile;
        }
    }
}
