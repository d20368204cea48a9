/*
 * Plays a looping hand gesture hint. Each cycle flips through the sprite frames, tweens the hand
 * to a target, and snaps it back, three times over. Then it hides the hand for 5 seconds before
 * the next cycle.
 */
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class FeedTipHandView : GameView {

    public Sprite[] showSprite;
    public Image yours;
    private Vector3 StartPosition;
    [Inject]
    public GamePlayerDressController dressController { get; set; }

    void Start()
    {
        StartPosition = transform.position;
        yours.enabled = false;
    }
    public void ShowAniGesture(Vector3 startPos,Vector3 endPos,bool rest)
    {
        transform.position = startPos;
        StartPosition = startPos;
        // The coroutine never ends, so each call starts another loop next to any that are already
        // running.
        StartCoroutine(AniGesture(endPos,rest));
        
    }
    
    IEnumerator AniGesture(Vector3 pos,bool rest)
    {
        yours.enabled = false;
        if (rest)
        {
            // With rest set, the first pass is held back by 5 seconds.
            yield return new WaitForSeconds(5f);
        }
        dressController.mCurCharacterController.MakeCharacterFaceToCamera();
        while (true)
        {
            for (int j = 0; j < 3; j++)
            {
                yours.enabled = true;

                for (int i = 0; i < showSprite.Length; i++)
                {
                    yours.sprite = showSprite[i];
                    yours.SetNativeSize();
                    // Each frame shows for 0.2 s, so 4 sprites take 0.8 s per pass.
                    yield return new WaitForSeconds(0.2f);
                }
                LeanTween.move(transform.gameObject, pos, 1f);
                yield return new WaitForSeconds(1f);

                // Snaps back to the start so every pass begins at the same spot.
                transform.position = StartPosition;
            }
            yours.enabled = false;
            yield return new WaitForSeconds(5f);
        }
    }
}
