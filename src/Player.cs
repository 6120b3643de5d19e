/*
 * Drives the player character each frame. Update reads keyboard, gamepad and mobile input, runs a
 * small state machine and adds a velocity straight to the position. Other objects push it into new
 * states through Bounce, Shrink, InCannon and OnGroundBubbleHit; these set velocity, state and an
 * input block, and often start a coroutine that tweens the body before Update takes over again.
 * GotHit ends a run, saves the death and play time to the active profile and restarts after a
 * death animation; Reset followed by Enable prepares the next run.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour 
{
    /// <summary>
    /// JUMP, SHOOT_CANNON and SHOOT_SHRINK are timed actions during which Update ramps steering
    /// back in. DISABLED and SHOOT_SHRINK_PREPRE skip all movement, and IN_CANNON only waits for a
    /// fire press.
    /// </summary>
    public enum CharacterState
    {
        DEFAULT,
        JUMP,
        IN_CANNON,
        SHOOT_CANNON,
        SHOOT_SHRINK,
        SHOOT_SHRINK_PREPRE,
        DISABLED,
        IN_BUBBLE
    }

    public Animator playerBubble;
    public GameObject playerDiePrefab;
    public GameObject codeHead;
    public GameObject codeBody;
    public SpriteRenderer robe;
    public Collider2D headCollider;
    public Collider2D bodyCollider;
    public CharacterState characterState;
    /// <summary>
    /// Starts true, so nothing hurts the player until Enable clears it; death, shrinking and
    /// entering a cannon set it again.
    /// </summary>
    public bool isInvincible = true;
    public bool isSmall;
    private bool isRobe;

    public AudioSource fallFastSource;
    public AudioSource effectsSource;
    public AudioSource playerSource;
    public AudioClip[] collectSounds;
    public AudioClip[] sndDie;
    public AudioClip sndHitSpikes;

    /// <summary>
    /// Displacement in world units, added to the position once per Update.
    /// </summary>
    private Vector2 velocity = new Vector2();
    /// <summary>
    /// Vertical tuning: velocity is steered toward -ySpeed (-ySpeedRobe with the robe on). yAccel
    /// or yAccelTurn pull it down from above that target, and yDeccel pulls it up from below.
    /// </summary>
    public float yAccelTurn = 0.05f;
    public float yAccel = 0.05f;
    public float yDeccel = 0.05f;
    public float ySpeed = 1f;
    public float ySpeedRobe = 2f;
    /// <summary>
    /// Horizontal tuning: xAccel steers, xAccelTurn applies against the current direction, xDeccel
    /// brakes without input and xSpeed caps; the Small variants replace xAccel and xSpeed while
    /// shrunk.
    /// </summary>
    public float xAccel = 0.025f;
    public float xAccelSmall = 0.025f;
    public float xAccelTurn = 0.25f;
    public float xDeccel = 0.025f;
    public float xSpeed = 0.25f;
    public float xSpeedSmall = 0.45f;
    public float jumpActionTime = 1f;
    public float shootActionTime = 0.5f;
    public float shrinkActionTime = 0.5f;
    private float baseScale = 1;

    /// <summary>
    /// Counts down in fixed steps; while it is positive, Update ignores steering and skips the
    /// speed cap.
    /// </summary>
    private float inputBlockTime;
    private float actionTime;
    private float shrinkTime;
    private float playTime;

    public PlayerCoinHolder coinHolderShadow;
    public PlayerCoinHolder coinHolderEarth;
    public PlayerCoinHolder coinHolderWonder;
    public MobileUI mobileUI;

    private bool inCannon;

    void OnCollisionEnter2D(Collision2D col)
    {
        // Any collision while vulnerable stops horizontal motion; vertical speed is kept.
        if (!isInvincible)
        {
            velocity.x = 0;
        }
    }

    public void PlayCollectSound()
    {
        // collectSounds needs at least one clip. The integer Random.Range excludes its upper
        // bound, so every index can be picked.
        effectsSource.clip = collectSounds[Random.Range(0, collectSounds.Length)];
        effectsSource.Play();
    }

    /// <summary>
    /// Puts the player in DISABLED with coroutines and tweens stopped, so no cannon or shrink
    /// animation writes state afterwards. Colliders are left as they are; Enable switches them on
    /// and lets Update move the player.
    /// </summary>
    public void Reset()
    {
        mobileUI.Reset();
        characterState = CharacterState.DISABLED;
        StopAllCoroutines();
        codeHead.SetActive(true);
        codeBody.SetActive(true);
        LeanTween.cancel(gameObject);
        velocity = Vector2.zero;
        isSmall = false;
        inCannon = false;
        isInvincible = true;
        actionTime = 0;
        shrinkTime = 0;
        inputBlockTime = 0;
        setRobeActive(false);
        // Stale bubble triggers are cleared first, so only 'disable' is pending for the next run.
        playerBubble.ResetTrigger("beforePop");
        playerBubble.ResetTrigger("pop");
        playerBubble.ResetTrigger("enabled");
        playerBubble.SetTrigger("disable");
        gameObject.transform.localScale = new Vector3(1*baseScale, 1*baseScale, 1); 
        gameObject.transform.localRotation = Quaternion.identity;
        UpdateCoinHolderOffsets();
    }

    void Start()
    {
        baseScale = transform.localScale.x;
    }

    public void Enable()
    {
        characterState = CharacterState.DEFAULT;
        isInvincible = false;
        headCollider.enabled = true;
        bodyCollider.enabled = true;
    }

    public bool isActionButtonDown()
    {
        return Input.GetButton("Action") || (mobileUI != null && mobileUI.IsActionButtonDown);
    }

    public bool isMobileLeftDown()
    {
        return mobileUI != null && mobileUI.IsButtonLeftDown;
    }

    public bool isMobileRightDown()
    {
        return mobileUI != null && mobileUI.IsButtonRightDown;
    }

    void Update() 
    {
        // convert values to fixed time steps
        float deltaT = FixedTimeUtil.FIXED_TIME_STEP;
        // timeFactor scales each acceleration step relative to a 0.015 s reference: a step of
        // 0.015 gives 1 and a step of 0.03 gives 2.
        float timeFactor = deltaT / 0.015f;

        // Counted before the DISABLED check, so time spent dead or waiting still accrues until
        // pollPlayTime.
        playTime += deltaT;

        // zero if you want react to input 
        bool blockInput = false;
        // The frame that takes the countdown past zero is still blocked. The next frame clears the
        // negative remainder and unblocks.
        if (inputBlockTime > 0)
        {
            inputBlockTime -= deltaT;
            blockInput = true;
        }
        else
        {
            inputBlockTime = 0;
        }

        if (characterState == CharacterState.DISABLED)
        {
            return;
        }
        else if (characterState == CharacterState.SHOOT_SHRINK_PREPRE) 
        {
            // During the shrink pull-in the coroutine tweens the position, so Update must not also
            // move the player.
            return;
        }
        else if (characterState == CharacterState.IN_CANNON) 
        {
            // The cannon coroutine places and rotates the player; here velocity is only zeroed and
            // a fire press is checked.
            velocity = Vector2.zero;
            if (isRobe)
            {
                // While the robe is still on and action or down is held, Update returns before
                // firing, so that held press can't shoot. Releasing it drops the robe; action or
                // up then fires once input is unblocked.
                if (isActionButtonDown() || Input.GetAxis("Vertical") < 0)
                {
                    return;
                }
                else
                {
                    setRobeActive(false);
                }
            }
            if (!blockInput)
            {
	            if (isActionButtonDown() || Input.GetAxis("Vertical") > 0)
	            {
	                // Only clears inCannon; the cannon coroutine sees this on its next frame and
	                // performs the launch.
	                shootMe();   
	            }
            
            }
            return;
        }
        
        // Outside the cannon the robe (fall-fast mode) is on exactly while action or down is held,
        // and it raises the fall speed to ySpeedRobe.
        if (isActionButtonDown() || Input.GetAxis("Vertical") < 0)
        {
            setRobeActive(true);
        }
        else
        {
            setRobeActive(false);
        }

        if (isSmall)
        {
            // Because the test is >= 0, the reset below runs on the first frame shrinkTime is
            // negative; the scale then eases back to baseScale over one second.
            if (shrinkTime >= 0)
            {
                shrinkTime -= deltaT;
            }
            else 
            {
                shrinkTime = 0;
                isSmall = false;
                LeanTween.scale (gameObject, new Vector3(1* baseScale, 1* baseScale, 1), 1);
            }
        }

        if (characterState == CharacterState.IN_BUBBLE) 
        {
            // The bubble lasts only while the player is small. It pops once the shrink ends, and
            // while shrinkTime is at most 1 the warning trigger fires every frame.
            if (!isSmall)
            {
                characterState = CharacterState.DEFAULT;
                playerBubble.SetTrigger("pop");
            }
            else if (shrinkTime <= 1)
            {
                playerBubble.SetTrigger("beforePop");
            }
        }

        Vector2 localVelocity = velocity;

        float timeFactorInAction = 0;
        bool actionRunable = true;
        bool maxVelocityXRunable = true;

        if (characterState == CharacterState.JUMP) 
        {
            actionRunable = false;
            // Steering ramps in linearly with time in the action, using actionTime from before
            // this frame's increment. For example, jumpActionTime 1, timeFactor 1 and actionTime
            // 0.25 give 0.25, so a quarter of each acceleration applies.
            timeFactorInAction = timeFactor * (actionTime / jumpActionTime);
            actionTime += deltaT;
            maxVelocityXRunable = true;
        }
        else if (characterState == CharacterState.SHOOT_CANNON) 
        {
            // Cannon and shrink shots also skip the vertical block below, so the launch velocity
            // keeps its y value until the action ends.
            actionRunable = false;
            timeFactorInAction = timeFactor * (actionTime / shootActionTime);
            actionTime += deltaT;
            maxVelocityXRunable = false;
        }
        else if (characterState == CharacterState.SHOOT_SHRINK) 
        {
            actionRunable = false;
            timeFactorInAction = timeFactor * (actionTime / shrinkActionTime);
            actionTime += deltaT;
            maxVelocityXRunable = false;
        }
        else 
        {
            timeFactorInAction = timeFactor;
        }

        // Once the action ramp is complete, the action ends and normal physics resumes.
        if (timeFactorInAction > timeFactor)
        {
            timeFactorInAction = timeFactor;
            actionRunable = true;
            maxVelocityXRunable = true;
            if (characterState == CharacterState.IN_BUBBLE) 
            {
                playerBubble.SetTrigger("pop");
            }
            characterState = CharacterState.DEFAULT;
        }

        // the value for regular walking
        float xAccelVector = isSmall ? xAccelSmall : xAccel;
        float xAccelTurnVector = xAccelTurn;
        float xDeccelVector = xDeccel;

        if (characterState == CharacterState.IN_BUBBLE) 
        {
            xAccelVector *= 0.5f;
        }

        if (!blockInput && (Input.GetAxis("Horizontal") < 0 || isMobileLeftDown()))
        {
            if (localVelocity.x <= 0)
            {
                localVelocity.x -= xAccelVector * timeFactorInAction;
            }
            else
            {
                localVelocity.x -= xAccelTurnVector * timeFactorInAction;
            }
        }
        else if (!blockInput && (Input.GetAxis("Horizontal") > 0 || isMobileRightDown()))
        {
            if (localVelocity.x >= 0)
            {
                localVelocity.x += xAccelVector * timeFactorInAction;
            }
            else
            {
                localVelocity.x += xAccelTurnVector * timeFactorInAction;
            }
        }
        else if (!blockInput)
        {
            // With no input the speed brakes by xDeccel per step and snaps to 0 once it is within
            // ±xDeccel.
            if (localVelocity.x > xDeccelVector)
            {
                localVelocity.x -= xDeccelVector * timeFactorInAction;
            }
            else if (localVelocity.x < -xDeccelVector)
            {
                localVelocity.x += xDeccelVector * timeFactorInAction;
            }
            else
            {
                localVelocity.x = 0;
            }
        }

        // The cap is skipped during actions and input blocks, so bounces and shots can exceed
        // walking speed.
        if (actionRunable && !blockInput)
        {
            // the value for max velocity
            float xSpeedVector = isSmall ? xSpeedSmall : xSpeed;
            // Removes a share of the excess instead of clamping: xSpeed 0.25, x 0.4 and factor 1
            // give 0.25, while factor 0.5 gives 0.325.
            if (localVelocity.x < -xSpeedVector)
            {
                localVelocity.x = localVelocity.x - ((localVelocity.x + xSpeedVector) * timeFactorInAction);
            }
            else if (localVelocity.x > xSpeedVector)
            {
                localVelocity.x = localVelocity.x - ((localVelocity.x - xSpeedVector) * timeFactorInAction);
            }
        }

        if (maxVelocityXRunable)
        {
            float ySpeedVector = isRobe ? ySpeedRobe : ySpeed;
            float yAccelVector = yAccel;
            float yDeccelVector = yDeccel;
            float yAccelTurnVector = yAccelTurn;
            // In a bubble the target becomes a rise of 0.75 times ySpeed, or 0 with the robe on,
            // so the bubble floats up or hovers.
            if (characterState == CharacterState.IN_BUBBLE) 
            {
                if (!isRobe)
                {
                    ySpeedVector = -ySpeedVector * 0.75f;
                }
                else
                {
                    ySpeedVector = 0;
                }
            }

            // If falling faster than the target by more than yDeccel, the fall slows by yDeccel.
            // If above the band, it uses yAccelTurn while still rising and yAccel otherwise.
            if (localVelocity.y < (-ySpeedVector - yDeccelVector))
            {
                localVelocity.y += yDeccelVector * timeFactorInAction;
            }
            else if (localVelocity.y > (-ySpeedVector + yAccelVector))
            {
                if (localVelocity.y > 0)
                {
                    localVelocity.y -= yAccelTurnVector * timeFactorInAction;
                }
                else
                {
                    localVelocity.y -= yAccelVector * timeFactorInAction;
                }
            }
            else
            {
                // Inside the band the gap closes proportionally: target -1, y -0.97 and factor 1
                // give exactly -1.
                localVelocity.y = localVelocity.y - ((localVelocity.y + ySpeedVector) * timeFactorInAction);
            }
        }
        
        velocity = localVelocity;

        transform.position += (Vector3) localVelocity;

        float divider = isRobe ? 0.5f : 1;

        // Leans against horizontal motion: at velocity.x equal to xSpeed the head turns -10° and
        // the body -25°, half that with the robe on.
        codeHead.transform.localRotation = Quaternion.Euler(0, 0, divider * 10 * -velocity.x/xSpeed);
        codeBody.transform.localRotation = Quaternion.Euler(0, 0, divider * 25 * -velocity.x/xSpeed);

        GetComponent<Animator>().SetBool("robe", isRobe);
        GetComponent<Animator>().SetFloat("yVel", velocity.y);
    }

    /// <summary>
    /// Ignored while invincible or already in a bubble. A small player is wrapped in a bubble and
    /// floats until the shrink runs out. A full-size player bursts the ground bubble and rebounds
    /// at half speed, so y -0.8 becomes 0.4.
    /// </summary>
    public void OnGroundBubbleHit(GroundBubble bubble) 
    {         
        if (isInvincible)
        {
            return;
        }
        if (characterState == CharacterState.IN_BUBBLE) 
        {
            return;
        }

        if (isSmall)
        {
            playerBubble.ResetTrigger("beforePop");
            playerBubble.ResetTrigger("pop");
            playerBubble.ResetTrigger("disable");
            playerBubble.SetTrigger("enabled");
            Destroy(bubble.gameObject);
            characterState = CharacterState.IN_BUBBLE;
            velocity.y = 0;
        }
        else
        {
            bubble.Burst();
            velocity.y = -velocity.y * 0.5f;
        }
    }

    /// <summary>
    /// An unforced hit kills only a vulnerable player. force kills through invincibility but never
    /// while DISABLED, so a dead player or one not yet enabled can't die twice.
    /// </summary>
    public void GotHit(bool force = false)
    {
        bool performDie = !isInvincible;
        if (!performDie && force && characterState != CharacterState.DISABLED)
        {
            performDie = true;
        }

        if (performDie)
        {
            headCollider.enabled = false;
            bodyCollider.enabled = false;

            effectsSource.PlayOneShot(sndHitSpikes);
            playerSource.PlayOneShot(sndDie[Random.Range(0, sndDie.Length)]);

            isInvincible = true;
            setRobeActive(false);
            // The death and the play time since the last poll go to the active profile and are
            // saved right away.
            Profiles.getActive().incDeaths();
            Profiles.getActive().incPlayTime(pollPlayTime());
            Profiles.getActive().Flush();

            if (characterState == CharacterState.IN_BUBBLE) 
            {
                playerBubble.ResetTrigger("beforePop");
                playerBubble.SetTrigger("pop");
            }
            
            characterState = CharacterState.DISABLED;

            // Ends any cannon, shrink or invincibility timer, so none of them moves, re-shows or
            // unprotects the body after death.
            StopAllCoroutines();
            LeanTween.cancel(gameObject);

            codeHead.SetActive(false);
            codeBody.SetActive(false);
            gameObject.transform.localScale = new Vector3(1 * baseScale, 1 * baseScale, 1);
            gameObject.transform.localRotation = Quaternion.identity;
            // Started after StopAllCoroutines, so it survives that call; a later Reset would
            // cancel it along with the restart.
            StartCoroutine(dieAnim());
        }
    }

    /// <summary>
    /// Returns and clears the accumulator, so each call hands out only time not reported before.
    /// </summary>
    public float pollPlayTime()
    {
        float time = playTime;
        playTime = 0;
        return time;
    }

    IEnumerator dieAnim()
    {
        GameObject go = (GameObject) GameObject.Instantiate(playerDiePrefab);
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;

        yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(1.3f));

        Destroy(go);

        // After 1.3 s the effect is removed and the Game component on the object tagged "Game"
        // restarts play.
        GameObject.FindGameObjectWithTag("Game").GetComponent<Game>().Restart();
    }

    /// <summary>
    /// Overwrites velocity with vec, 1.3 times as strong while small, so (0, 0.5) becomes (0,
    /// 0.65). Steering is blocked for 0.15 s and the player enters JUMP with actionTime 0, so
    /// control ramps back over jumpActionTime. A positive invincibleTime protects the player for
    /// that long.
    /// </summary>
    public void Bounce(Vector3 vec, float invincibleTime = 0f) 
    {
        if (invincibleTime > 0)
        {
            isInvincible = true;
            StartCoroutine(stopInvincible(invincibleTime));
        }

        float factor = 1f;
        if (isSmall)
        {
            factor *= 1.3f;
        }

        Debug.Log("Bounce : " + vec + " isSmall: " + isSmall + "shrinkTime: " + shrinkTime);

        velocity = vec * factor;
        inputBlockTime = 0.15f;

        if (characterState == CharacterState.IN_BUBBLE) 
        {
            playerBubble.SetTrigger("pop");
        }

        characterState = CharacterState.JUMP;
        actionTime = 0;
    }

    IEnumerator stopInvincible(float time)
    {
        yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(time));
        isInvincible = false;
    }

    /// <summary>
    /// SHOOT_SHRINK_PREPRE freezes Update while shrinkAnimation pulls the player to pos. Input is
    /// blocked for twice shrinkActionTime, and the block is shortened to shrinkActionTime at
    /// launch.
    /// </summary>
    public void Shrink(Vector3 pos,Quaternion rotation, float shootForce, float time) 
    {
        if (characterState == CharacterState.IN_BUBBLE) 
        {
            playerBubble.SetTrigger("pop");
        }

        characterState = CharacterState.SHOOT_SHRINK_PREPRE;
        inputBlockTime = shrinkActionTime * 2f;
        actionTime = 0;
        velocity = Vector2.zero;
        
        StartCoroutine(shrinkAnimation(pos, rotation, shootForce, time));
    }

    /// <summary>
    /// Any world other than EARTH and SHADOW goes to the wonder holder; offsets are recomputed
    /// after every change.
    /// </summary>
    public void AddCoin(WorldType worldType, Vector2 sourcePosition)
    {
        if (worldType == WorldType.EARTH)
        {
            coinHolderEarth.AddCoin(sourcePosition);
        }
        else if (worldType == WorldType.SHADOW)
        {
            coinHolderShadow.AddCoin(sourcePosition);
        }
        else
        {
            coinHolderWonder.AddCoin(sourcePosition);
        }
        UpdateCoinHolderOffsets();
    }

    public void RemoveCoins(WorldType worldType)
    {
        if (worldType == WorldType.EARTH)
        {
            coinHolderEarth.RemoveCoins();
        }
        else if (worldType == WorldType.SHADOW)
        {
            coinHolderShadow.RemoveCoins();
        }
        else
        {
            coinHolderWonder.RemoveCoins();
        }
        UpdateCoinHolderOffsets();
    }

    void UpdateCoinHolderOffsets()
    {
        float dx0 = 1.25f;
        float dx1 = 0.0f;

        float dy0 = 6f;
        float dy1 = 6f;

        // Two holders with coins sit side by side at ±1.25; otherwise every holder is centred. If
        // all three hold coins the first case wins and the wonder holder keeps its previous
        // offset.
        if (coinHolderEarth.numberOfCoins > 0 && coinHolderShadow.numberOfCoins > 0)
        {
            coinHolderEarth.offset = new Vector2(dx0, dy1);
            coinHolderShadow.offset = new Vector2(-dx0, dy1);
        }
        else if (coinHolderEarth.numberOfCoins > 0 && coinHolderWonder.numberOfCoins > 0)
        {
            coinHolderEarth.offset = new Vector2(-dx0, dy1);
            coinHolderWonder.offset = new Vector2(dx0, dy1);
        }
        else if (coinHolderWonder.numberOfCoins > 0 && coinHolderShadow.numberOfCoins > 0)
        {
            coinHolderWonder.offset = new Vector2(dx0, dy1);
            coinHolderShadow.offset = new Vector2(-dx0, dy1);
        }
        else
        {
            coinHolderEarth.offset = new Vector2(dx1, dy0);
            coinHolderWonder.offset = new Vector2(dx1, dy0);
            coinHolderShadow.offset = new Vector2(dx1, dy0);
        }
    }

    IEnumerator shrinkAnimation(Vector3 pos, Quaternion rotation, float shootForce, float time) 
    {
        // shrinkTime is set now but only counts down once isSmall is set at the end.
        shrinkTime = time;
        isInvincible = true;

        Vector3 shootDir = new Vector3(0, -1);

        LeanTween.cancel(gameObject);
        LeanTween.move(gameObject, (Vector2) pos, 0.19f);
        LeanTween.scale(gameObject, new Vector3(0.25f*baseScale, 0.25f*baseScale, 1), 0.19f);
        LeanTween.rotate(gameObject, rotation.eulerAngles, 0.1f);
        yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(0.05f));

        hide();

        yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(0.15f));

        characterState = CharacterState.SHOOT_SHRINK;
        // Launches along the rotated down direction: a rotation of 180° about z with shootForce
        // 0.5 gives about (0, 0.5).
        velocity = rotation * shootDir * shootForce;
        inputBlockTime = shrinkActionTime;
        actionTime = 0;

        LeanTween.rotate(gameObject, Vector3.zero, 0.25f); 

        yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(0.015f));

        // The finish applies only if the state is still SHOOT_SHRINK after the short wait, so a
        // bounce in between isn't overridden.
        if (characterState == CharacterState.SHOOT_SHRINK)
        {
            show(); 
            isInvincible = false;
            // The quarter scale from the pull-in stays until Update sees shrinkTime run out.
            isSmall = true;
        }
    }

    /// <summary>
    /// Ends any shrink early (the launch tween restores the scale), enters IN_CANNON and switches
    /// the mobile UI to its shoot action before the entry coroutine runs.
    /// </summary>
    public void InCannon(CannonMushroom cannonMushroom, float rotateSpeed, float pushForce, bool useFixedAngle, float fixedAngleZ) 
    {
        if (characterState == CharacterState.IN_BUBBLE) 
        {
            playerBubble.SetTrigger("pop");
        }

        if (isSmall)
        {
            shrinkTime = 0;
            isSmall = false;
        }

        characterState = CharacterState.IN_CANNON;
        actionTime = 0;
        velocity = Vector2.zero;

        mobileUI.SetShootAction();

        StartCoroutine(enterCannonAnimation(cannonMushroom, rotateSpeed, pushForce, useFixedAngle, fixedAngleZ));
    }

    IEnumerator enterCannonAnimation(CannonMushroom cannonMushroom, float rotateSpeed, float pushForce, bool useFixedAngle, float fixedAngleZ) 
    {
        isInvincible = true;

        Vector3 shootDir = new Vector3(0, 1);
        Quaternion rotate = Quaternion.Euler(0, 0, rotateSpeed);

        Quaternion rotation = cannonMushroom.transform.parent.localRotation;

        LeanTween.cancel(gameObject);
        LeanTween.move(gameObject, (Vector2) cannonMushroom.transform.parent.position, 0.2f);
        LeanTween.scale(gameObject, new Vector3(0.5f*baseScale, 0.5f*baseScale, 1), 0.2f);

        gameObject.transform.localScale = new Vector3(0.5f*baseScale, 0.5f*baseScale, 1);

        LeanTween.rotate(gameObject, rotation.eulerAngles, 0.1f);
        yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(0.2f));

        Quaternion fixedAngle = Quaternion.AngleAxis(fixedAngleZ, Vector3.forward);

        // inCannon is set only after the 0.2 s entry, so a fire press during the entry is
        // overwritten here and doesn't launch.
        inCannon = true;
        bool stop = false;
        while (inCannon)
        {
            yield return null;
            if (stop) continue;
            // With useFixedAngle the aim snaps to fixedAngleZ once it is within one step and stops
            // turning. Otherwise it turns rotateSpeed degrees each frame, so 2 per frame from 0°
            // snaps to 90° on the 45th frame.
            if (useFixedAngle && Mathf.Abs(Quaternion.Angle(fixedAngle, rotation)) <= Mathf.Abs(rotateSpeed))
            {
                rotation = fixedAngle;
                stop = true;
                cannonMushroom.StopRotation();
            }
            else
            {
                rotation = rotation * rotate;
            }
            gameObject.transform.localRotation = rotation;
            cannonMushroom.transform.parent.localRotation = rotation;
        }

        // Launches along the barrel's up direction: a rotation of 90° about z with pushForce 1
        // gives about (-1, 0).
        velocity = rotation * shootDir * pushForce;

        isInvincible = false;
        characterState = CharacterState.SHOOT_CANNON;
        // Steering stays blocked for twice shootActionTime, beyond the end of the ramp.
        inputBlockTime = shootActionTime * 2f;
        actionTime = 0;

        LeanTween.scale(gameObject, new Vector3(1*baseScale, 1*baseScale, 1), 0.5f);
        LeanTween.rotate(gameObject, Vector3.zero, 0.5f); 
        LeanTween.rotate(cannonMushroom.transform.parent.gameObject, cannonMushroom.originalRotation.eulerAngles, 0.2f).setDelay(1.0f); 

        cannonMushroom.ShootMe();
        mobileUI.SetDownAction();
    }

    private void shootMe()
    {
        inCannon = false;
    }

    /// <summary>
    /// The fall-fast sound starts or stops only on a change, so calling this every frame doesn't
    /// restart the clip.
    /// </summary>
    private void setRobeActive(bool value)
    {
        if (isRobe != value)
        {
            isRobe = value;

            if (value)
            {
                fallFastSource.Play();
            }
            else
            {
                fallFastSource.Stop();
            }
        }

        isRobe = value;
    }

    private void hide()
    {
        codeHead.SetActive(false);
        codeBody.SetActive(false);
    }

    private void show()
    {
        codeHead.SetActive(true);
        codeBody.SetActive(true);
    }

}
