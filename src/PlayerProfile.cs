/*
 * Stores one save slot's progress in PlayerPrefs under keys prefixed with the slot number, and
 * formats it for display. Each getter reads with a default and each setter writes immediately.
 * Flush and Clear commit with PlayerPrefs.Save.
 */
using UnityEngine;
public class PlayerProfile
{
  public static int NUMBER_OF_LEVELS = 32;

  private int number;

  public PlayerProfile(int number)
  {
    this.number = number;
  }

  public string getProgressString()
  {
    // Rounds up: level 8 of 32 gives "25%", and level 9 gives ceil(28.125), which is "29%".
    return string.Format("{0}%", (int) Mathf.Ceil((this.getCurrentLevel() * 100f) / NUMBER_OF_LEVELS));
  }

  public string getPlayTimeString()
  {
    float time = getPlayTime();
    int seconds = (int) time;

    // Anything under one whole second shows "-".
    if (seconds == 0) return "-";

    // The result reads hours:minutes; under a minute raw seconds are shown.
    int minutes = seconds / 60;
    if (minutes > 0)
    {
      // For example, 3725 s is 62 minutes, which gives h 1, m 2 and "01:02"; hours are not capped,
      // so past 99 they take more digits.
      int m = minutes % 60;
      int h = (minutes - m) / 60;
      return string.Format("{0}:{1}", h.ToString("D2"), m.ToString("D2"));
    }
    else
    {
      // Under a minute the raw float is formatted, so 5.25 reads "05.25".
      return(getPlayTime().ToString("00.##"));
    }
  }

  public int getCurrentLevel()
  {
    int level = PlayerPrefs.GetInt(number+"_level", 0);
    // Reaching the "Ending" level name reports full progress whatever the stored counter holds.
    if (getCurrentLevelname() == "Ending")
    {
      return NUMBER_OF_LEVELS;
    }
    return level;
  }

  public string getCurrentLevelname()
  {
    return PlayerPrefs.GetString(number+"_levelName", "Tutorial00");
  }

  public float getPlayTime()
  {
    return PlayerPrefs.GetFloat(number+"_time", 0.0f);
  }

  public int getDeaths()
  {
    return PlayerPrefs.GetInt(number+"_deaths", 0);
  }

  public void incCurrentLevel()
  {
    Debug.Log("set level: " + getCurrentLevel());
    // Increments from getCurrentLevel, so at "Ending" it stores NUMBER_OF_LEVELS + 1.
    PlayerPrefs.SetInt(number+"_level", getCurrentLevel() + 1);
  }

  public void setCurrentLevelname(string levelName)
  {
    PlayerPrefs.SetString(number+"_levelName", levelName);
  }

  public void incPlayTime(float time)
  {
    PlayerPrefs.SetFloat(number+"_time", getPlayTime() + time);
  }

  public void incDeaths()
  {
    PlayerPrefs.SetInt(number+"_deaths", getDeaths() + 1);
  }

  public void incCheatsUsed()
  {
    PlayerPrefs.SetInt(number+"_cheats_used", getCheatsUsed() + 1);
  }

  public int getCheatsUsed()
  {
    return PlayerPrefs.GetInt(number+"_cheats_used", 0);
  }

  public void Flush()
  {
    PlayerPrefs.Save();
  }

  public void Clear()
  {
    // Removes only this slot's five keys.
    PlayerPrefs.DeleteKey(number+"_level");
    PlayerPrefs.DeleteKey(number+"_time");
    PlayerPrefs.DeleteKey(number+"_deaths");
    PlayerPrefs.DeleteKey(number+"_levelName");
    PlayerPrefs.DeleteKey(number+"_cheats_used");
    PlayerPrefs.Save();
  }
}
