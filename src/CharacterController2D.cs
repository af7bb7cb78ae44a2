using UnityEngine;

/// <summary>
/// Moves its object against the ground layers (layerList.layers.ground) by raycasts from its
/// BoxCollider2D's bounds: rays sideways from a step height (a third of the box) up, so slopes and
/// low steps don't stop it, then rays down (from that step height, so it climbs them) or up.
/// One-way colliders (layer oneWayCollider) only hold it while it falls. It does not move on its
/// own: its owner calls Step (applies gravity to velocity and moves by it) or Move (a plain
/// displacement). Keeps isGrounded and the ground collider, sends ControllerEnter2D(this) to the
/// object it lands on and ControllerExit2D(this) to the one it leaves, and on landing plays the
/// land clip of the ground's surface (FootSoundOverride on the ground object, else Concrete) from
/// footSounds on landSource (or its own AudioSource).
/// </summary>
public class CharacterController2D : MonoBehaviour
{
    public float gravity = -30f;
    public float skinWidth = 0.02f;
    public int rayCount = 3;
    public FootSound[] footSounds;
    public AudioSource landSource;
    public Vector3 velocity;
    public bool isGrounded;
    public Collider2D ground;
    BoxCollider2D box;

    public void SetVerticalForce(float force)
    {
        velocity.y = force;
    }

    public void Step(float dt)
    {
        velocity.y += gravity * dt;
        Move(velocity * dt);
    }

    public void Move(Vector3 delta)
    {
        if (!box) box = GetComponent<BoxCollider2D>();
        int oneWay = LayerMask.GetMask("oneWayCollider");
        int solid = layerList.layers.ground & ~oneWay;
        Vector2 min = box.bounds.min, max = box.bounds.max;
        float s = skinWidth, step = (max.y - min.y) / 3f;

        if (delta.x != 0)
        {
            float dir = Mathf.Sign(delta.x), len = Mathf.Abs(delta.x) + s;
            for (int i = 0; i < rayCount; i++)
            {
                Vector2 o = new Vector2(dir > 0 ? max.x - s : min.x + s, Mathf.Lerp(min.y + step, max.y - s, i / (rayCount - 1f)));
                RaycastHit2D hit = Cast(o, Vector2.right * dir, len, solid);
                if (hit && Mathf.Abs(hit.point.x - o.x) < len)
                {
                    len = Mathf.Abs(hit.point.x - o.x);
                    velocity.x = 0;
                }
            }
            delta.x = dir * Mathf.Max(0, len - s);
        }

        Collider2D g = null;
        for (int i = 0; i < rayCount; i++)
        {
            float x = Mathf.Lerp(min.x + s, max.x - s, i / (rayCount - 1f)) + delta.x;
            if (delta.y <= 0)
            {
                // Grounded, it also looks down by the run's length so it stays on downward slopes.
                float len = step - delta.y + (isGrounded ? Mathf.Abs(delta.x) + s : s);
                Vector2 o = new Vector2(x, min.y + step);
                RaycastHit2D hit = Cast(o, Vector2.down, len, solid | oneWay);
                if (hit && (!g || hit.point.y > min.y + delta.y))
                {
                    delta.y = hit.point.y - min.y;
                    g = hit.collider;
                }
            }
            else
            {
                Vector2 o = new Vector2(x, max.y - s);
                RaycastHit2D hit = Cast(o, Vector2.up, delta.y + s, solid);
                if (hit)
                {
                    delta.y = Mathf.Min(delta.y, Mathf.Max(0, hit.point.y - o.y - s));
                    velocity.y = 0;
                }
            }
        }
        transform.position += delta;

        bool landed = g && !isGrounded;
        isGrounded = g;
        if (isGrounded && velocity.y < 0) velocity.y = 0;
        if (g != ground)
        {
            if (ground) ground.gameObject.SendMessage("ControllerExit2D", this, SendMessageOptions.DontRequireReceiver);
            ground = g;
            if (g) g.gameObject.SendMessage("ControllerEnter2D", this, SendMessageOptions.DontRequireReceiver);
        }
        if (landed) PlayLand();
    }

    // The nearest solid (not trigger) collider on the ray.
    static RaycastHit2D Cast(Vector2 origin, Vector2 dir, float len, int mask)
    {
        foreach (RaycastHit2D hit in Physics2D.RaycastAll(origin, dir, len, mask))
        {
            if (!hit.collider.isTrigger) return hit;
        }
        return new RaycastHit2D();
    }

    void PlayLand()
    {
        if (!landSource) landSource = GetComponent<AudioSource>();
        if (!landSource || footSounds == null) return;
        FootSoundOverride o = ground.GetComponent<FootSoundOverride>();
        GroundSurface surface = o ? o.surface : GroundSurface.Concrete;
        foreach (FootSound f in footSounds)
        {
            if (f.surface == surface && f.land)
            {
                landSource.clip = f.land;
                landSource.Play();
                return;
            }
        }
    }
}
