/*
 * Runs the ending scene. It switches to menu music, fills the stats text from the active profile,
 * and steps Alice's jump, fall and happy animations through animation-event hooks. It also fades
 * the eruption sound in and out, and returns to the main menu on Escape.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Ending : MonoBehaviour
{
	public Animator alice;
	public UnityEngine.UI.Text endingText;
	public AudioSource magmaErrupts;

	private float dt = 0;

   	void Update () {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
	        // timeScale is global and survives LoadLevel, so it is restored to 1 before leaving.
	        Time.timeScale = 1.0f;
			MainScreen.firstTime = false;
        	Application.LoadLevel ("MainMenu");
        }
        // Volume rises linearly over the first 6 s and falls over the next 2: at dt 3 it is 0.5,
        // at dt 7 it is 0.5 again, and from 8 s on it is 0.
        if(dt < 6.0f)
        {
        	magmaErrupts.volume = Mathf.Lerp(0f, 1f, dt/6.0f);
        } else if(dt <= 8.0f)
        {
        	magmaErrupts.volume = Mathf.Lerp(1f, 0f, (dt-6.0f)/2.0f);
        } else {
        	magmaErrupts.volume = 0f;
        }
        // dt grows after the volume is set, so the first frame plays at volume 0.
        dt += Time.deltaTime;
   	}

	private void Start()
	{
		if(MusicChanger.getInstance() != null) {
			MusicChanger.getInstance().ToMenuMusic();
		}
		alice.SetBool("jumpup", true);
		endingText.text = String.Format("Play Time: {0}\nDeaths*: {1}\nCheats Used: {2}/{3}", Profiles.getActive().getPlayTimeString(), Profiles.getActive().getDeaths(), Profiles.getActive().getCheatsUsed(), Game.MAX_CHEATS);
	}
	/// <summary>
	/// Each hook advances the Alice animator one step: jump, then fall, then happy, then idle.
	/// </summary>
	public void AliceJumpComplete()
	{
		alice.SetBool("fallDownDirect", true);
	}

 	public void AliceFallComplete()
 	{
 		alice.SetBool("jumpup", false);
	 	alice.SetBool("fallDownDirect", false);
	 	alice.SetBool("happy", true);
 	}

 	public void AliceStopHappy()
	{
		alice.SetBool("happy", false);
	}
}
