/*
 * Fires once when the player enters the trigger and takes control of both the player and the mixam
 * copy from EndCredits. It slows both, steers each to its own mark, restores their speeds, turns
 * them and has them wave, and then starts EndCredits.ThankYouCoroutine. It needs EndCredits to
 * have spawned mixam beforehand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class EndCredits_TikiBar : MonoBehaviour
{
    /// <summary>
    /// Set on the first player contact, so later entries are ignored.
    /// </summary>
    bool hasBeenActivated = false;
    public Transform playerPos;
    public Transform mixamPos;
    Camera cam;
    public float walkSpeed = 3;
    void Start()
    {
        cam = Camera.main;
    }
    void Update()
    {
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!hasBeenActivated && other.CompareTag("Player"))
        {
            hasBeenActivated = true;
            PlayerManager p = other.GetComponent<PlayerManager>();
            if (p)
            {
                StartCoroutine(WalkToTheEnd());
            }
        }
    }

    IEnumerator WalkToTheEnd()
    {
        bool playerPlaced = false;
        bool mixamPlaced = false;
        PlayerManager p = Manager.MasterGame.player;
        PlayerManager m = EndCredits.instance.mixam;
        float runspeedStart = p._params.runSpeed;
        // Halves the run speed over 2 s for both characters and scales both animators by the
        // ratio. Starting at 6, a speed of 4 gives an animator speed of about 0.67, and the final
        // 3 gives 0.5.
        Tween slowDown = DOTween.To(() => p._params.runSpeed, x => { p._params.runSpeed = x; m._params.runSpeed = x; p.anim.speed = x / runspeedStart; m.anim.speed = x / runspeedStart;}, p._params.runSpeed / 2, 2);

        // Both characters switch to manual input. Mixam also stops copying the player's animator
        // and gets its PlayerManager back, so it can walk on its own.
        p._inputs.inputType = InputManager.InputType.manual;
        m._states.canPlay = true;
        m._animRead.enabled = false;
        m._inputs.inputType = InputManager.InputType.manual;
        EndCredits.instance.mixam.enabled = true;

        float distToMixam = mixamPos.position.x - m.transform.position.x;
        float distToPlayer = mixamPos.position.x - m.transform.position.x;
        // Runs each frame until both characters are within 0.2 units on x of their marks; each one
        // stops being steered once it is placed.
        while (!mixamPlaced || !playerPlaced)
        {
            distToMixam = mixamPos.position.x - m.transform.position.x;
            distToPlayer = playerPos.position.x - p.transform.position.x;
            if (!mixamPlaced)
            {
                if (Mathf.Abs(distToMixam) < .2f)
                {
                    mixamPlaced = true;
                }
                else
                {
                    m._inputs.GoTowards(mixamPos.position);
                }
            }

            if (!playerPlaced)
            {
                if (Mathf.Abs(distToPlayer) < .2f)
                {
                    playerPlaced = true;
                }
                else
                {
                    p._inputs.GoTowards(playerPos.position);
                }
            }

            yield return null;
        }

        // Stops the tween, if still running, and restores the speeds it changed, for both characters.
        slowDown.Kill();
        p.anim.speed = 1;
        m.anim.speed = 1;
        p._params.runSpeed = runspeedStart;
        m._params.runSpeed = runspeedStart;
        yield return Helpers.waitOneSecond;


        // Both characters turn to fixed yaws of 80° and 100°; the wait covers only mixam's turn,
        // which takes the same 1 s.
        p.transform.DORotate(Vector3.up * 80, 1);
        yield return m.transform.DORotate(Vector3.up * 100, 1).WaitForCompletion();
        m.anim.SetTrigger("GoodBye");
        yield return new WaitForSeconds(.3f);
        p.anim.SetTrigger("GoodBye");

        // Runs as a coroutine of this component, so it stops if this object is disabled.
        StartCoroutine(EndCredits.instance.ThankYouCoroutine());

        yield return null;
    }
}
