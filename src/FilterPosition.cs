/*
 * Moves the lens frame over a canvas, and only while the current game mode is in the manager's
 * movement mask. With mouse and keyboard it follows the cursor through the base class. With other
 * input it moves by a smoothed stick vector and is clamped to the canvas. On a cast input it
 * triggers the nearest matching FilterEvent under its detection box. Casting is blocked for 0.1 s
 * after each enable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class FilterPosition : FollowCursor
{
    public FilterManager filterManager;

    public float movementSpeed = 12;
    public float baseInputSpeed = 5;
    public float inputSpeedDistanceFactor = 7;
    
    Vector2 movement;
    Vector2 inputMovement;
    
    public LayerMask layerMask;
    
    [Min(0)]
    public Vector2 detectionMargin;
    
    RectTransform rectTransform;

    bool canCast;

    /// <summary>
    /// With non-mouse input, the frame is recentred on the main camera's position while keeping its
    /// own z.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(AllowCast());
        
        if (GameManager.Instance.InputType != GameManager.InputTypeEnum.mouseKeyboard)
        {
            var pos = Camera.main.transform.position;
            pos.z = transform.position.z;
            transform.position = pos;
        }
    }
    void OnDisable()
    {
        canCast = false;
    }

    void Start()
    {
        rectTransform = transform as RectTransform;
    }

    /// <summary>
    /// Input becomes zero outside movement modes, and its length is clamped to 1: (1,1) of length
    /// 1.41 becomes about (0.71, 0.71).
    /// </summary>
    public void MoveFilter(InputAction.CallbackContext context)
    {
        if (GameManager.Instance && GameManager.Instance.filterManager.filterMovementGameModes.HasFlag(GameManager.Instance.ModeMask))
            inputMovement = context.ReadValue<Vector2>();
        else
            inputMovement = Vector2.zero;
        
        var magnitude = Mathf.Clamp01(inputMovement.magnitude);
        inputMovement = inputMovement.normalized * magnitude;
    }


    void Update()
    {
        if (GameManager.Instance && GameManager.Instance.InputType!=GameManager.InputTypeEnum.mouseKeyboard)
        {
            var speed = baseInputSpeed;
            // Catch-up speed grows with the gap. From rest with input (1,0), speed is 5 + 1*7 = 12
            // per second, so full deflection is reached in about 0.08 s.
            speed += Vector2.Distance(movement, inputMovement) * inputSpeedDistanceFactor;
            movement = Vector2.MoveTowards(movement, inputMovement, speed * Time.deltaTime);
            Vector2 pos = transform.position;
            pos += movement * movementSpeed * Time.deltaTime;
            
            pos = ClampedPosition(pos);
            
            transform.position = pos;
        }
        else
        {
            // Resetting here means switching back from the mouse starts the stick movement from
            // rest.
            inputMovement = Vector2.zero;
            movement = Vector2.zero;
        }
    }

    public override void LateUpdate()
    {
        if (GameManager.Instance && GameManager.Instance.filterManager.filterMovementGameModes.HasFlag(GameManager.Instance.ModeMask))
        {
            if (GameManager.Instance && GameManager.Instance.InputType == GameManager.InputTypeEnum.mouseKeyboard)
            {
                base.LateUpdate();
            }
        }
    }

    /// <summary>
    /// The box is the frame's world size shrunk per axis by the margin fraction: a margin of 0.2
    /// keeps 80%. It is centred at the origin and offset by the position when used.
    /// </summary>
    public Box2D ScreenScaledDetectionZone => new Box2D(Vector2.zero, rectTransform.WorldSpaceRect().size * (Vector2.one - detectionMargin));

    IEnumerator AllowCast()
    {
        canCast = false;
        yield return new WaitForSeconds(.1f);
        canCast = true;
    }
    
    public void FilterEventCast(InputAction.CallbackContext context)
    {
        if (canCast)
        {
            if (context.performed)
            {
                Box2D box = ScreenScaledDetectionZone;
                var colliders = box.OverlapBoxAll(transform.position, 0);
                float min = float.PositiveInfinity;
                FilterEvent closest = null;
                for (var i = 0; i < colliders.Length; i++)
                {
                    var closestPoint = colliders[i].ClosestPoint(transform.position);
                    var dist = Vector2.Distance(transform.position, closestPoint);
                    // Only a collider with a matching event sets the minimum, so a nearer
                    // non-matching collider does not hide a farther matching one.
                    var filterEvent = colliders[i].GetComponent<FilterEvent>();
                    // dist starts at infinity, so the first matching collider always sets it.
                    if (dist < min && filterEvent && filterEvent.FilterTypeIsMatch)
                    {
                        min = dist;
                        closest = filterEvent;
                    }
                }
                // When nothing matches, closest stays null and nothing happens.
                closest?.OnClick();
            }
        }
    }

    void OnDrawGizmos()
    {
        // Start may not have run when gizmos are drawn in the editor, so the rect is fetched here
        // as well.
        if (rectTransform == null)
            rectTransform = transform as RectTransform;
        
        Gizmos.color = Color.green;
        ScreenScaledDetectionZone.DrawWireGizmo(transform.position);
    }
}
