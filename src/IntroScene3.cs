/*
 * Runs the falling intro. Start puts Alice and the rabbit into their fall animations, then a
 * coroutine slows the walls twice, slides the foreground 40 units down and zooms in on Alice.
 * Finally it loads the level named by the active profile. Escape returns to the main menu.
 */
using System.Collections;
using UnityEngine;

public class IntroScene3 : MonoBehaviour
{
	public Animator aliceAnimator;
	public Animator rabbitAnimator;
	public Animator walls;
	public GameObject foreground;

	private void Start()
	{
		aliceAnimator.SetBool("fallDown", true);
		rabbitAnimator.SetBool("fallDown", true);
		StartCoroutine(intro());
	}

	void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
			Time.timeScale = 1.0f;
			MainScreen.firstTime = false;
        	Application.LoadLevel ("MainMenu");
        }
    }

	private IEnumerator intro()
	{
		yield return new WaitForSeconds(2f);
		aliceAnimator.SetBool("fallDownDirect", true);
		aliceAnimator.SetBool("fallDownRobe", true);
		walls.SetTrigger("slower");
		LeanTween.move(foreground, new Vector2(foreground.transform.position.x, foreground.transform.position.y-40f), 5f).setEase(LeanTweenType.easeOutSine);

		yield return new WaitForSeconds(1f);
		walls.SetTrigger("slowest");
		// show head of Alice, zoom in
		yield return new WaitForSeconds(2f);
		foreground.audio.Stop();
		// Alice is centered and doubled in size over 1 s, then held for 2 s.
		LeanTween.move(aliceAnimator.gameObject, new Vector2(0, aliceAnimator.transform.position.y), 1f);
		LeanTween.scale(aliceAnimator.gameObject, new Vector2(2f, 2f), 1f);
		yield return new WaitForSeconds(3f);

		// Alice is then moved 10 units down and returned to scale 1.
		LeanTween.move(aliceAnimator.gameObject, new Vector2(0, aliceAnimator.transform.position.y-10f), 1f);
		LeanTween.scale(aliceAnimator.gameObject, new Vector2(1f, 1f), 1f);
		// Disabling the walls animator stops it updating, so the walls hold their current frame
		// for the last 2 s.
		walls.enabled = false;
		yield return new WaitForSeconds(2f);
		Application.LoadLevel (Profiles.getActive().getCurrentLevelname());
	}
}
