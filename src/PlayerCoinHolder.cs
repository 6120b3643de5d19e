/*
 * Keeps a small stack of collected coins that follows an offset above its parent. The first two
 * coins fly from where they were collected into left and right slots. The third triggers a brief
 * flash of a full coin, after which the shown coins are destroyed and counting starts again.
 * RemoveCoins clears the stack at once, and the holder eases each frame toward the offset its
 * owner sets, at a fixed depth.
 */
using UnityEngine;
using System.Collections;

public class PlayerCoinHolder : MonoBehaviour 
{
    public GameObject coinPrefab;
    public GameObject fullCoinPrefab;
    public int numberOfCoins;

    public Transform mainCamera;

    private Vector3 velocity;

    public Vector2 offset;

    public void AddCoin(Vector2 fromPosition)
    {
        // The coin is created at the world position of the collected coin, then parented, so
        // moveLocal tweens it from there into its slot.
        GameObject coin = (GameObject) GameObject.Instantiate(coinPrefab, fromPosition, Quaternion.identity);
        coin.transform.parent = transform;
        numberOfCoins ++;
        float animTime = 0.25f;
        float sideX = 0.394f;

        // With sideX 0.394, the first coin goes to (-0.394, 0.394) tilted 60° and the second to
        // (0.394, 0.384) tilted -60°.
        if (numberOfCoins == 1)
        {
            LeanTween.moveLocal(coin, new Vector3(-sideX, sideX, 0), animTime);
            LeanTween.rotateZ(coin, 60, animTime);
        }
        else if (numberOfCoins == 2)
        {
            LeanTween.moveLocal(coin, new Vector3(sideX, sideX-0.01f, 0), animTime);
            LeanTween.rotateZ(coin, -60, animTime);
        }
        else
        {
            // Counter resets before the full-coin animation, which then destroys the coins it shows.
            numberOfCoins = 0;
            LeanTween.rotateZ(coin, 180, animTime);
            StartCoroutine(switchCoroutine());
        }
    }

    IEnumerator switchCoroutine()
    {
        float redrawTime = 0.25f;
        float showTime = 5f;
        float hideTime = redrawTime;

        // Every child, including the third coin and any leftover, shrinks, fades and moves back to
        // z 10.
        for (int i = 0; i < transform.childCount; i ++)
        {
            Transform child = transform.GetChild(i);
            LeanTween.moveLocal(child.gameObject, new Vector3(0,0,10), hideTime);
            LeanTween.scale(child.gameObject, new Vector3(0.01f, 0.01f, 1), hideTime);

            LeanTween.alpha(child.gameObject, 0, hideTime);
        }
        // Placed at the parent's position plus the wanted offset, which is where the holder is
        // heading.
        GameObject fullCoin = (GameObject) GameObject.Instantiate(fullCoinPrefab, transform.parent.position + getWantedPos(), Quaternion.identity);
        fullCoin.transform.parent = transform;
        // The count includes the full coin, so the loop at the end removes it too.
        int shownCoins = transform.childCount;

        // The full coin starts transparent at scale 0.1. It fades in over half of redrawTime while
        // growing to showTime scale over all of it, then fades out.
        Color previousColor = ((SpriteRenderer) fullCoin.renderer).color;
        ((SpriteRenderer) fullCoin.renderer).color = new Color(previousColor.r, previousColor.g, previousColor.b, 0.0f);

        fullCoin.transform.localScale = new Vector3(0.1f, 0.1f, 1);
        LeanTween.alpha(fullCoin, 1, redrawTime/2);
        LeanTween.scale(fullCoin, new Vector3(showTime, showTime, 1), redrawTime);

        yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(redrawTime/2));
            
        LeanTween.alpha(fullCoin, 0, redrawTime/2);

        yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(redrawTime/2));

        LeanTween.cancel(fullCoin);
        // Only the coins shown here go; one collected meanwhile stays.
        for (int i = 0; i < shownCoins && i < transform.childCount; i++)
        {
            // Destroy takes effect after the frame, so child indices stay stable while this loop
            // runs.
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    public void RemoveCoins()
    {
        numberOfCoins = 0;
        for (int i = 0; i < transform.childCount; i ++)
        {
            Transform child = transform.GetChild(i);
            Destroy(child.gameObject);
        }
    }
        
    public void Update() 
    {
        // Passes a fixed deltaTime of 1/60 and a 0.01 smooth time, so each frame closes nearly the
        // whole gap however long the frame took.
        transform.localPosition = Vector3.SmoothDamp(transform.localPosition, getWantedPos(), ref velocity, 0.01f, Mathf.Infinity, 1f / 60f);
    }

    public Vector3 getWantedPos()
    {
        Vector3 newPos = Vector3.zero;
        newPos += (Vector3) offset;
        // Depth is always 10, whatever the offset.
        newPos.z = 10;
        return newPos;
    }   
}
