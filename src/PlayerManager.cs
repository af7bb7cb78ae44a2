using UnityEngine;

/// <summary>
/// The player. While _states.canPlay it runs by its InputManager's h at _params.runSpeed through
/// its CharacterController2D, jumps on the jump press when grounded, and keeps _states.grounded
/// and _velocity (the camera reads them).
/// canPlay off freezes it (and drops its speed), activeInputs off only ignores its input; in a cart (inChariot) the cart
/// carries it and it does not move itself (grounded is the cart's), and when the cart lets it go
/// Orient comes back on. flip(right, instant) sets facing (1 right, -1 left) and turns the player's
/// yaw to 0 or 180 (as the cart's crash turns it back to 0 and the credits to 80/100, and so a
/// copy following its transform faces the same way), at once or over turnTime; while Orient it
/// turns to the way it runs. ResetOrientation puts the model back at its starting local place and
/// rotation (originModelPos).
/// Ladder: up pressed (not held over) while an Echelle has dummies touched by the player's
/// "VerticalHang" collider calls InitLadder; then it climbs with FerrPathFollow.MoveDummy (v, or h
/// on a horizontal ladder, at _params.climbSpeed) and sits on the path's dummy; a jump, or pushing
/// on past an end of the path, calls ExitLadder. It dies (Manager.MasterGame.KillPlayer, if it is the Manager's player, not a copy) in a
/// trigger tagged DeathZone, or when a collider on the enemies' layers overlaps its hurt zone (the
/// child collider on layer playerHurtZone), checked each frame and as the collider enters. When a
/// roll ends (bouleState clears _states.isRolling) its box gets back the size DownCollider halved.
/// </summary>
public class PlayerManager : MonoBehaviour
{
    public PlayerStates _states = new PlayerStates();
    public InputManager _inputs;
    public PlayerParams _params = new PlayerParams();
    public AnimReader _animRead;
    public Vector3 _velocity;
    public PlayerDummies _dummies = new PlayerDummies();
    public Animator anim;
    public Transform model;
    public Vector3 originModelPos;
    public PlayerSounds sounds = new PlayerSounds();
    public Collider2D hurtZone;
    public float turnTime = 0.15f;

    CharacterController2D controller;
    BoxCollider2D box;
    Vector2 boxSize, boxOffset;
    Quaternion originModelRot;
    Echelle ladder;
    float lastV;
    bool wasInChariot, turning, wasRolling;
    Vector3 lastPos;

    void Awake()
    {
        if (!_inputs) _inputs = GetComponent<InputManager>();
        if (!anim) anim = GetComponentInChildren<Animator>();
        controller = GetComponent<CharacterController2D>();
        box = GetComponent<BoxCollider2D>();
        if (box)
        {
            boxSize = box.size;
            boxOffset = box.offset;
        }
        if (model)
        {
            originModelPos = model.localPosition;
            originModelRot = model.localRotation;
        }
        if (!hurtZone)
        {
            foreach (Collider2D c in GetComponentsInChildren<Collider2D>(true))
            {
                if (c.gameObject.layer == LayerMask.NameToLayer("playerHurtZone")) hurtZone = c;
            }
        }
        lastPos = transform.position;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        if (turning)
        {
            // Half a turn in turnTime, toward the facing's yaw.
            float yaw = transform.eulerAngles.y, d = Mathf.DeltaAngle(yaw, _states.facing == 1 ? 0 : 180);
            transform.eulerAngles = Vector3.up * (yaw + Mathf.MoveTowards(0, d, 180 / turnTime * dt));
            turning = Mathf.Abs(d) > 180 / turnTime * dt;
        }
        // bouleState halves the box on entering a roll and clears isRolling on leaving it.
        if (wasRolling && !_states.isRolling) resetCollider();
        wasRolling = _states.isRolling;
        if (!_states.canPlay)
        {
            if (controller) controller.velocity = Vector3.zero;
            _velocity = Vector3.zero;
            lastPos = transform.position;
            return;
        }
        if (hurtZone && hurtZone.enabled && hurtZone.gameObject.activeInHierarchy)
        {
            Bounds b = hurtZone.bounds;
            if (Physics2D.OverlapArea(b.min, b.max, layerList.layers.ennemys))
            {
                Die();
                return;
            }
        }
        if (_states.inChariot || _states.onLadder)
        {
            if (dt > 0) _velocity = (transform.position - lastPos) / dt;
            lastPos = transform.position;
        }
        if (_states.inChariot)
        {
            wasInChariot = true;
            _states.grounded = _states.chariot && _states.chariot.grounded;
            return;
        }
        if (wasInChariot)
        {
            wasInChariot = false;
            _states.Orient = true;
        }

        bool input = _states.activeInputs && _inputs;
        float h = input ? _inputs.h : 0, v = input ? _inputs.v : 0;
        bool jump = input && _inputs.jumpTouchDown;
        bool upPressed = v > 0.5f && lastV <= 0.5f;
        lastV = v;

        if (_states.onLadder && ladder)
        {
            Climb(ladder.AxeEchelle == Echelle.axe.Horizontal ? h : v, jump);
            return;
        }
        _states.onLadder = false;
        if (upPressed && FindLadder()) return;

        if (_states.Orient && h != 0 && Mathf.Sign(h) != _states.facing) flip(h > 0, false);
        controller.velocity.x = h * _params.runSpeed;
        if (jump && controller.isGrounded) controller.SetVerticalForce(_params.jumpForce);
        controller.Step(dt);
        _states.grounded = controller.isGrounded;
        _states.timeOnFlat = _states.grounded ? _states.timeOnFlat + dt : 0;
        _velocity = controller.velocity;
        lastPos = transform.position;
        if (anim)
        {
            anim.SetFloat("Speed", Mathf.Abs(_velocity.x));
            anim.SetFloat("VSpeed", _velocity.y);
            anim.SetBool("Grounded", _states.grounded);
        }
    }

    bool FindLadder()
    {
        foreach (Echelle e in FindObjectsOfType<Echelle>())
        {
            if (e.dummies.Count == 0) continue;
            e.InitLadder(this);
            if (_states.onLadder)
            {
                ladder = e;
                controller.velocity = Vector3.zero;
                _velocity = Vector3.zero;
                if (anim) anim.SetBool("OnLadder", true);
                return true;
            }
        }
        return false;
    }

    void Climb(float amount, bool jump)
    {
        FerrPathFollow path = ladder.pathFollow;
        path.MoveDummy(amount, _params.climbSpeed);
        transform.position = new Vector3(path.dummy.position.x, path.dummy.position.y, transform.position.z);
        bool atEnd = amount != 0 && (path.alpha <= 0 || path.alpha >= 1);
        if (jump || atEnd)
        {
            ExitLadder();
            if (jump) controller.SetVerticalForce(_params.jumpForce);
        }
    }

    void ExitLadder()
    {
        if (ladder) ladder.ExitLadder();
        ladder = null;
        _states.onLadder = false;
        controller.velocity = Vector3.zero;
        if (anim) anim.SetBool("OnLadder", false);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // An enemy collider entering the hurt zone kills as the overlap in Update does, even when it
        // is taken out on that contact (a projectile pooled) before Update looks.
        Bounds b = col.bounds;
        bool enemyOnHurtZone = _states.canPlay && hurtZone && (layerList.layers.ennemys & 1 << col.gameObject.layer) != 0
            && Physics2D.OverlapArea(b.min, b.max, 1 << hurtZone.gameObject.layer) == hurtZone;
        if (col.CompareTag("DeathZone") || enemyOnHurtZone) Die();
    }

    void Die()
    {
        if (_states.onLadder) ExitLadder();
        if (Manager.MasterGame && Manager.MasterGame.player == this) Manager.MasterGame.KillPlayer();
    }

    // Sent by a cart taking the player: it stops and lets go of any ladder.
    void OnBecameBlocked()
    {
        if (_states.onLadder) ExitLadder();
        controller.velocity = Vector3.zero;
        _velocity = Vector3.zero;
    }

    public void flip(bool right, bool instant)
    {
        _states.facing = right ? 1 : -1;
        turning = !instant;
        if (instant) transform.eulerAngles = Vector3.up * (right ? 0 : 180);
    }

    public void DownCollider()
    {
        box.size = new Vector2(boxSize.x, boxSize.y / 2);
        box.offset = new Vector2(boxOffset.x, boxOffset.y - boxSize.y / 4);
    }

    public void resetCollider()
    {
        box.size = boxSize;
        box.offset = boxOffset;
    }

    public void ResetOrientation()
    {
        model.localPosition = originModelPos;
        model.localRotation = originModelRot;
    }
}
