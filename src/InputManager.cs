using UnityEngine;
using Rewired;

/// <summary>
/// The player's input. With inputType device (the default) each Update reads Rewired player
/// playerId: axes "Horizontal" (h) and "Vertical" (v, for ladders), button "Jump" (jumpTouchDown on
/// the frame it is pressed). With manual, the callers set h, v and jumpTouchDown
/// and nothing here overwrites them, but GoTowards: it points h at a point's x and, since its
/// callers stop calling it once near the mark, sets h back to 0 itself when the point is within
/// 0.1 or has been passed.
/// </summary>
public class InputManager : MonoBehaviour
{
    public enum InputType
    {
        device,
        manual
    }

    public InputType inputType = InputType.device;
    public int playerId;
    public float h;
    public float v;
    public bool jumpTouchDown;

    bool goingTo;
    float targetX;

    public void GoTowards(Vector3 target)
    {
        targetX = target.x;
        goingTo = true;
        h = Mathf.Sign(targetX - transform.position.x);
    }

    void Update()
    {
        if (inputType == InputType.manual)
        {
            if (goingTo && (targetX - transform.position.x) * h < 0.1f)
            {
                h = 0;
                goingTo = false;
            }
            return;
        }
        goingTo = false;
        Player p = ReInput.players.GetPlayer(playerId);
        h = p.GetAxis("Horizontal");
        v = p.GetAxis("Vertical");
        jumpTouchDown = p.GetButtonDown("Jump");
    }
}
