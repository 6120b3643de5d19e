/*
 * Runs the scripted intro in one coroutine. It pans the camera down to the land, crashes the first
 * mushroom with a shake, and walks Alice and the rabbit in. The rabbit carries the mushroom off
 * and Alice chases it, then an earthquake drops the actors and mushrooms and Intro3 loads.
 * Movement uses LeanTween, and each WaitForSeconds matches or overlaps a tween, so changing one
 * duration shifts every cue after it. Escape goes to the main menu at any point.
 */
using System.Collections;
using UnityEngine;

public class IntroScene2 : MonoBehaviour
{

	public CameraShake cameraShake;
	public GameObject mushroom1;
	public GameObject alice;
	public GameObject rabbit;
	public GameObject rabbitBody;
	public GameObject[] mushrooms;
	public GameObject mushroomsHolder1;
	public GameObject mushroomsHolder2;
	public Animator endscreenAnimator;
	public AudioSource audioFallDown;
	public AudioSource audioEarthQuake;
	public AudioSource audioManyMushrooms;
	public AudioClip sndCrash;

	private void Start()
	{
		// The actors start hidden and are activated by the coroutine at their cue.
		rabbit.SetActive(false);
        alice.SetActive(false);
        mushroom1.SetActive(false);
        StartCoroutine(intro());
	}

	void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
			// timeScale persists across scene loads, so it is set back to 1 before leaving.
			Time.timeScale = 1.0f;
			MainScreen.firstTime = false;
        	Application.LoadLevel ("MainMenu");
        }
    }

    private IEnumerator intro()
    {
    	bool skipFirst = false;
    	if(!skipFirst) {
		    //turn camera to see land
		    cameraShake.camera.transform.position = new Vector3(0, 70, cameraShake.transform.position.z);
		    yield return new WaitForSeconds(0.5f);

			//move camera down, show AliceLand
			LeanTween.move(cameraShake.gameObject, new Vector2(0, 0), 2f).setEase(LeanTweenType.easeOutExpo);
	        // Only half of the 2 s pan is waited out, so the falling sound starts while the camera
	        // is still easing.
	        yield return new WaitForSeconds(1f);

	        audioFallDown.Play();
	        yield return new WaitForSeconds(1f);

	        // ufo mushroom crashes
	        mushroom1.SetActive(true);
	        yield return new WaitForSeconds(0.5f);
	        // Start is called directly before each Shake, here and again at the earthquake.
	        cameraShake.Start();
			cameraShake.Shake(0.2f, 0.01f);
			audioFallDown.Stop();
			audioFallDown.PlayOneShot(sndCrash);
			yield return new WaitForSeconds(1f);
		} else {
			mushroom1.SetActive(true);
			cameraShake.camera.transform.position = new Vector3(0, 0, cameraShake.transform.position.z);
		}

		//Alice appears, walks to middle
		alice.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		Animator aliceAnim = alice.GetComponent<Animator>();
		aliceAnim.SetBool("walk", true);
		yield return new WaitForSeconds(0.2f);
		// Only x is tweened, to -5.5, and y is kept. The 1.5 s wait below matches the tween, so
		// the walk stops on arrival.
		LeanTween.move(alice, new Vector2(-5.5f, alice.transform.position.y), 1.5f).setEase(LeanTweenType.easeInOutSine);

		// Alice stops walking, looks at Mushroom
		yield return new WaitForSeconds(1.5f);
		aliceAnim.SetBool("walk", false);
		aliceAnim.SetBool("happy", true);
		yield return new WaitForSeconds(1f);

		//show mushroom in camera, zoom in on mushroom
		LeanTween.move(cameraShake.gameObject, new Vector2(5.5f, 0), 0.5f).setEase(LeanTweenType.easeInOutSine);
		yield return new WaitForSeconds(0.75f);

		// rabbit appears, walks to center
		rabbit.SetActive(true);
		Animator rabbitAnim = rabbit.GetComponent<Animator>();
		rabbitAnim.SetBool("walk", true);
		// The rabbit walks to x 10 over 2 s, and the next wait matches that time.
		LeanTween.move(rabbit, new Vector2(10f, rabbit.transform.position.y), 2f).setEase(LeanTweenType.easeInOutSine);

		// Rabbit stops walking, looks at Mushroom
		yield return new WaitForSeconds(2f);
		rabbitAnim.SetBool("walk", false);
		rabbitAnim.SetBool("happy", true);
		aliceAnim.SetBool("happy", false);
		yield return new WaitForSeconds(1.2f);
		rabbitAnim.SetBool("happy", false);

		// Rabbit runs to mushroom
		rabbitAnim.SetBool("run", true);
		LeanTween.move(rabbit, new Vector2(-0.3f, rabbit.transform.position.y), 2f).setEase(LeanTweenType.linear);

		// Rabbit changes animation just before mush and picks up mushroom
		yield return new WaitForSeconds(2f);
		// The pickup animations on the rabbit and the mushroom start in the same frame.
		rabbitAnim.SetBool("pickup", true);
		mushroom1.GetComponent<Animator>().SetTrigger("pickup");
		
		//Rabbit runs away with ufo mushroom
		yield return new WaitForSeconds(0.75f);
		// The mushroom's animator is turned off and the mushroom is reparented to rabbitBody, so
		// it rides along on the rabbit's 5.5 s run to x 34.
		mushroom1.GetComponent<Animator>().enabled = false;
		mushroom1.transform.parent = rabbitBody.transform;
		rabbitAnim.SetBool("pickupWalk", true);
		LeanTween.move(rabbit, new Vector2(34f, rabbit.transform.position.y), 5.5f).setEase(LeanTweenType.linear);

		//Pan back to Alice
		yield return new WaitForSeconds(1f);
		LeanTween.move(cameraShake.gameObject, new Vector2(2f, 0), 0.5f).setEase(LeanTweenType.easeInOutSine);

		//Alice reacts angry!
		yield return new WaitForSeconds(0.25f);
		aliceAnim.SetBool("angry", true);

		//Alice runs (for her stuff), camera pans slowly with her
		yield return new WaitForSeconds(1f);
		aliceAnim.SetBool("runAngry", true); 
		// Alice's 3.5 s run overlaps the camera pan that starts 2.5 s later.
		LeanTween.move(alice, new Vector2(22f, alice.transform.position.y), 3.5f).setEase(LeanTweenType.easeInSine);
		
	    yield return new WaitForSeconds(2.5f);
	    LeanTween.move(cameraShake.gameObject, new Vector2(28f, 0), 0.75f).setEase(LeanTweenType.easeInOutSine);

		//Alice stops, camera shows earthquake
		yield return new WaitForSeconds(1f);
		aliceAnim.SetBool("fear", true);
		rabbitAnim.SetBool("fear", true);
		cameraShake.Start();
		cameraShake.Shake(0.2f, 0.001f);
		audioEarthQuake.Play();
		// The mushroom is detached from the rabbit to this object's parent, so it can be flung 20
		// right and 10 up while turning 90 degrees.
		mushroom1.transform.parent = this.transform.parent;
		LeanTween.move(mushroom1, new Vector2(mushroom1.transform.position.x+20, mushroom1.transform.position.y+10), 1f).setEase(LeanTweenType.linear);
		LeanTween.rotateZ(mushroom1, 90f, 0.5f).setEase(LeanTweenType.easeInExpo);
		
		//Alice and rabbit fall
		yield return new WaitForSeconds(0.5f);
		// The drop targets are read now, but the moves start later: the rabbit's after 1 s,
		// Alice's after 2 s.
		LeanTween.move(alice, new Vector2(alice.transform.position.x, alice.transform.position.y-4), 1f).setEase(LeanTweenType.easeInBack).setDelay(2);
		LeanTween.move(rabbit, new Vector2(rabbit.transform.position.x, rabbit.transform.position.y-4), 1f).setEase(LeanTweenType.easeInBack).setDelay(1);

		//Mushrooms fall from top
		LeanTween.move(mushroomsHolder1, new Vector2(mushroomsHolder1.transform.position.x, mushroomsHolder1.transform.position.y-10), 1f).setEase(LeanTweenType.linear);
		LeanTween.move(mushroomsHolder2, new Vector2(mushroomsHolder2.transform.position.x, mushroomsHolder2.transform.position.y-10), 1f).setEase(LeanTweenType.linear).setDelay(1);
		audioManyMushrooms.Play();
		// Mushrooms appear 0.2 s apart. The ending animator is enabled after the fifth mushroom's
		// wait and set again on each later pass, and it is never enabled if there are fewer than
		// five.
		for(int i=0; i<mushrooms.Length; i++)
		{
			GameObject mushroom=mushrooms[i];
			mushroom.SetActive(true);
			yield return new WaitForSeconds(0.2f);
			if(i > 3)
			{
				// activate ending screen physics
				endscreenAnimator.enabled = true;
			}
		}

		//Show End-Screen
		yield return new WaitForSeconds(1.75f);

		//Continue with real game
		Application.LoadLevel ("Intro3");
    }
}
