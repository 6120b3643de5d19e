/*
 * Runs the intro mushroom scene. Start switches to intro music when a MusicChanger exists and
 * flashes two stripe objects on a timer. FlyDown slows the clouds animator in two steps, the
 * second 1 s later through a LeanTween delayed call. Escape returns to the main menu.
 */
using System.Collections;
using UnityEngine;

public class IntroSceneMushroom : MonoBehaviour
{
	public Animator clouds;
	public GameObject stripes1;
    public GameObject stripes2;

    public void FlyDown()
	{
		clouds.SetTrigger("slow");

		LeanTween.delayedCall (1f, () => {
			clouds.SetTrigger("slower");
		});
	}

    void Update () {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
			Time.timeScale = 1.0f;
			MainScreen.firstTime = false;
        	Application.LoadLevel ("MainMenu");
        }
	}

	public void Start() {
		if(MusicChanger.getInstance() != null) {
			MusicChanger.getInstance().ToIntroMusic();
		}
		StartCoroutine(stripes());
	}

	private IEnumerator stripes()
    {
        // Timeline: stripes1 turns on at 0.7 s and stripes2 at 0.9 s; they turn off at 2.7 s and
        // 3.1 s.
        yield return new WaitForSeconds(0.70f);
        stripes1.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        stripes2.SetActive(true);

        yield return new WaitForSeconds(1.8f);
        stripes1.SetActive(false);
        yield return new WaitForSeconds(0.4f);
        stripes2.SetActive(false);
    }
}
