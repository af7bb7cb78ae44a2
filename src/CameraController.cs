/*
 * Follows the player with an orthographic camera in 2D. Each step, HandleCam (run from LateUpdate,
 * or from FixedUpdate when isPhysicBased) keeps a dead-zone point within marges of the target. It
 * adds look-ahead, an airborne vertical offset, manual look offsets and CameraOffset, then
 * SmoothDamps toward the sum. Zoom sets the size from player speed, and GetLevelBounds clamps the
 * position inside the union of layer-30 colliders overlapping the view. HandleCam returns early
 * until Start's half-second wait sets FollowsPlayer.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Set at the very start of Start, before the wait.
    /// </summary>
    public static CameraController instance;
    public bool isPhysicBased;
    /// <summary>
    /// Stays false until Start's wait ends, so HandleCam returns before _camera has been fetched.
    /// </summary>
    public bool FollowsPlayer { get; set; }

    [Header("Constraints")]
    [Space(10)]
    public bool ConstraintX;
    public bool ConstraintY;
    public Vector3 CameraOffset;
    /// <summary>
    /// Eased toward half the player's vertical velocity, clamped to -5..2, while airborne; for
    /// example a velocity of -12 gives -6, clamped to -5.
    /// </summary>
    private float yOffset;

    [Header("Distances")]
    [Space(10)]
    public float HorizontalLookDistance = 3.0f;
    public float VerticalLookDistance = 2.0f;
    public float lookAheadSpeed = 5.0f;

    public float ManualUpDownLookDistance;

    public float ZoomOffset;
    private float currentZoomOffset;
    // The SmoothDamp velocities carry over from one zoom step to the next.
    private float currentZoomVelocity;
    private float currentZoomOffsetVelocity;

    public Transform _target;
    public PlayerManager player;
    /// <summary>
    /// Dead-zone point: clamped to within marges of the target each step, then slowly drawn onto
    /// it.
    /// </summary>
    Vector3 squarePos = new Vector3();
    Vector3 lastSquarePos = new Vector3();
    Vector3 _verticalLookAheadPos = Vector3.zero;

    /// <summary>
    /// Half-extents of the dead zone; with target x 10, squarePos.x 7 and marges.x 2, the point is
    /// clamped to 8.
    /// </summary>
    public Vector2 marges = new Vector2(2f, 1f);
    float LookAheadTrigger = 0.05f;

    [Header("Movement Speed")]
    [Space(10)]
    public float ResetSpeed = 0.5f;
    public float CameraSpeed = 0.1f;

    // Camera movement boundaries
    public bool clampPos = false;
    Vector2 minPos = new Vector2();
    Vector2 maxPos = new Vector2();

    /// <summary>
    /// Reused overlap buffer, so at most 10 zones are collected per query.
    /// </summary>
    Collider2D[] camZones = new Collider2D[10];

    /// <summary>
    /// Camera-to-target z gap captured in AssignTarget and kept in every target position.
    /// </summary>
    protected float _offsetZ;
    protected Vector3 _lastTargetPosition;
    private Vector3 _currentVelocity;
    private Vector3 _lookAheadPos;
    [HideInInspector]
    public float _currentZoom;
    protected Camera _camera;

    [Header("Camera Zoom")]
    [Space(10)]
    public bool zoomActive = true;
    [Range(1, 20)]
    public float MinimumZoom = 9f;
    [Range(1, 20)]
    public float MaximumZoom = 9f;
    public float ZoomSpeed = 0.4f;

    /// <summary>
    /// While above zero, squarePos is not drawn toward the target; HandleCam counts it down.
    /// </summary>
    private float stillTimer;
    public Vector3 _lookDirectionModifier = new Vector3(0, 0, 0);

    private Vector3 newCameraPosition;

    public float cameraHeight;
    public float cameraWidth;

    /// <summary>
    /// MaximumZoom captured in Start, used as the fixed size when zoom is off or the quality level
    /// is 0.
    /// </summary>
    private float originZoom;

    [HideInInspector]
    public float originMinZoom;
    [HideInInspector]
    public float originMaxZoom;

    IEnumerator Start()
    {
        instance = this;
        ZoomOffset = 0;
        originZoom = MaximumZoom;
        yield return new WaitForSeconds(0.5f);

        _camera = GetComponent<Camera>();
        FollowsPlayer = true;

        _currentZoom = MinimumZoom;

        originMinZoom = MinimumZoom;
        originMaxZoom = MaximumZoom;

        AssignTarget();
        // Detaching keeps the camera's world position independent of its former parent's movement.
        transform.parent = null; //De-parent
        if (GameData.instance.options.qualityLevel != 0)
        {
            Zoom();
        }
    }


    /// <summary>
    /// Leaves _target null when no player exists; HandleCam calls this again every step until one
    /// does.
    /// </summary>
    void AssignTarget()
    {
        if (Manager.MasterGame.player != null)
        {
            _target = Manager.MasterGame.player.transform;
            player = _target.GetComponent<PlayerManager>();

            squarePos = new Vector3(_target.position.x, _target.position.y + marges.y, _target.position.z);
            _lastTargetPosition = _target.position;
            lastSquarePos = squarePos;
            _offsetZ = (transform.position - _target.position).z;
        }
    }

    /// <summary>
    /// SmoothDamp in Zoom continues from this size on the next step.
    /// </summary>
    public void ForceCurrentZoom(float newZoom)
    {
        _currentZoom = newZoom;
    }

    void LateUpdate()
    {
        if (!isPhysicBased)
            HandleCam();
    }
    void FixedUpdate()
    {
        if (isPhysicBased)
            HandleCam();
    }
    void HandleCam()
    {
        float deltaTime = (!isPhysicBased ? Time.deltaTime : Time.fixedDeltaTime);
        if (_target == null)
        {
            AssignTarget();
        }
        if (!FollowsPlayer || _target == null)
        {
            return;
        }

        // Target x movement since the previous step; its sign picks the look-ahead side.
        float distanceX = (_target.position - _lastTargetPosition).x;
        bool updateLookAheadX = (GameData.instance.options.qualityLevel != 0 && (Mathf.Abs(distanceX) > LookAheadTrigger));
        squarePos = new Vector3(Mathf.Clamp(squarePos.x, _target.position.x - marges.x, _target.position.x + marges.x), Mathf.Clamp(squarePos.y, _target.position.y - marges.y, _target.position.y + marges.y), _target.position.z);
        if (updateLookAheadX)
        {
            // Eases look-ahead toward HorizontalLookDistance on the side of movement, +3 when
            // moving right with the default.
            _lookAheadPos = Vector3.Lerp(_lookAheadPos, HorizontalLookDistance * Vector3.right * Mathf.Sign(distanceX), deltaTime * lookAheadSpeed);
        }
        else if (GameData.instance.options.qualityLevel != 0)
        {
            // Slow movement returns the look-ahead to zero at ResetSpeed units per second.
            _lookAheadPos = Vector3.MoveTowards(_lookAheadPos, Vector3.zero, deltaTime * ResetSpeed);
        }
        else
        {
            _lookAheadPos = Vector3.zero;
        }



        if (_target.GetComponent<PlayerManager>() != null && !_target.GetComponent<PlayerManager>()._states.grounded)
        {
            yOffset = Mathf.Lerp(yOffset, Mathf.Clamp(_target.GetComponent<PlayerManager>()._velocity.y / 2f, -5f, 2f), deltaTime * 2f);
        }
        else
        {
            yOffset = Mathf.Lerp(yOffset, 0, deltaTime * 2f);
        }

        if (stillTimer > 0)
        {
            stillTimer -= deltaTime;
        }

        if (stillTimer <= 0)
        {
            // Lerp by deltaTime/2 closes only a small share of the gap per step, about 1% at a
            // 0.02 s step.
            squarePos = Vector3.Lerp(squarePos, _target.position, deltaTime / 2);
        }


        Vector3 aheadTargetPos = squarePos + Vector3.up * yOffset + _lookAheadPos + _verticalLookAheadPos + Vector3.forward * _offsetZ + _lookDirectionModifier + CameraOffset;
        newCameraPosition = Vector3.SmoothDamp(transform.position, aheadTargetPos, ref _currentVelocity, CameraSpeed);
        if (GameData.instance.options.qualityLevel != 0 && zoomActive)
        {
            Zoom();
        }
        else
        {
            _camera.orthographicSize = originZoom;
        }
        float clampedX;
        float clampedY;

        // GetLevelBounds turns clampPos on while a camera zone is in view.
        GetLevelBounds();
        if (clampPos)
        {
            // The proposed position is clamped, since the bounds were queried around
            // newCameraPosition.
            clampedX = Mathf.Clamp(newCameraPosition.x, minPos.x, maxPos.x);
            clampedY = Mathf.Clamp(newCameraPosition.y, minPos.y, maxPos.y);
        }
        else
        {
            clampedX = newCameraPosition.x;
            clampedY = newCameraPosition.y;
        }

        float zPos = newCameraPosition.z;

        if (ConstraintX)
        {
            // A constrained axis keeps the camera's current coordinate, overriding the bounds
            // clamping.
            clampedX = transform.position.x;
        }

        if (ConstraintY)
        {
            clampedY = transform.position.y;
        }

        transform.position = new Vector3(clampedX, clampedY, zPos);
        _lastTargetPosition = _target.position;
        lastSquarePos = squarePos;
    }
    /// <summary>
    /// Eases the size toward MinimumZoom plus speed/10 of the zoom range: with min 6, max 10 and
    /// speed 5 the target is 8. Speeds above 10 go past MaximumZoom. ZoomOffset is eased at half
    /// the smoothing time and subtracted.
    /// </summary>
    protected void Zoom()
    {
        float playerSpeed = player != null ? Mathf.Abs(player._velocity.magnitude) : 0;
        _currentZoom = Mathf.SmoothDamp(_currentZoom, playerSpeed / 10f * (MaximumZoom - MinimumZoom) + MinimumZoom, ref currentZoomVelocity, ZoomSpeed);
        currentZoomOffset = Mathf.SmoothDamp(currentZoomOffset, ZoomOffset, ref currentZoomOffsetVelocity, ZoomSpeed / 2);
        _camera.orthographicSize = _currentZoom - currentZoomOffset;
    }

    /// <summary>
    /// Fills minPos/maxPos with the union of layer-30 collider bounds overlapping the view
    /// rectangle centred on newCameraPosition, and sets clampPos according to whether any were
    /// found.
    /// </summary>
    void GetLevelBounds()
    {
        //Calculate the width and height based on the current Aspect Ratio
        cameraHeight = _camera.orthographicSize * 2;
        cameraWidth = cameraHeight * _camera.aspect;

        // Clearing the buffer stops zones from an earlier query being counted.
        for (int i = 0; i < camZones.Length; i++)
        {
            camZones[i] = null;
        }

        // The corners are the top-left and bottom-right of the view at the proposed position; 1 <<
        // 30 selects layer 30 only.
        Physics2D.OverlapAreaNonAlloc(newCameraPosition + new Vector3(-cameraWidth / 2, cameraHeight / 2), newCameraPosition + new Vector3(cameraWidth / 2, -cameraHeight / 2), camZones, 1 << 30);

        // The buffer fills from its start, so an empty first entry means no zone in view.
        if (camZones[0] != null)
        {
            clampPos = true;
            bool haveToInitialize = true;
            for (int i = 0; i < camZones.Length; i++)
            {
                if (camZones[i] == null)
                {
                    continue;
                }

                if (haveToInitialize)
                {
                    minPos = camZones[i].bounds.min;
                    maxPos = camZones[i].bounds.max;
                    haveToInitialize = false;
                }
                else
                {
                    minPos.x = Mathf.Min(minPos.x, camZones[i].bounds.min.x);
                    minPos.y = Mathf.Min(minPos.y, camZones[i].bounds.min.y);
                    maxPos.x = Mathf.Max(maxPos.x, camZones[i].bounds.max.x);
                    maxPos.y = Mathf.Max(maxPos.y, camZones[i].bounds.max.y);
                }
            }


            // Shrinking by half the view keeps the view's edges inside the zones: zone x 0..30
            // with width 16 gives a centre range of 8..22. A zone narrower than the view is not
            // shrunk.
            if (Mathf.Abs(maxPos.x - minPos.x) > cameraWidth)
            {
                minPos.x += cameraWidth / 2;
                maxPos.x -= cameraWidth / 2;
            }
            if (Mathf.Abs(maxPos.y - minPos.y) > cameraHeight)
            {
                minPos.y += cameraHeight / 2;
                maxPos.y -= cameraHeight / 2;
            }

        }
        else
        {
            clampPos = false;
        }

    }

    /// <summary>
    /// Shifts the follow target up by ManualUpDownLookDistance until ResetLookUpDown is called.
    /// </summary>
    public void LookUp()
    {
        _lookDirectionModifier = new Vector3(0, ManualUpDownLookDistance, 0);
    }

    public void LookDown()
    {
        _lookDirectionModifier = new Vector3(0, -ManualUpDownLookDistance, 0);
    }

    public void ResetLookUpDown()
    {
        _lookDirectionModifier = new Vector3(0, 0, 0);
    }
}
