using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gives a prompt if either player is in the defined box collider, then warps the player to a given scene path and gate name.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class SceneGate : Spawnpoint
{
    /// <summary>
    /// Appart√©nce visuelle.
    /// </summary>
    public Vector2 promptPosition = new Vector2(2,5);
    public Color promptColor = new Color(0.279f, 0.169f, 0.435f, 1);

    [BooleanSwitch("Contact","Interraction")]
    public bool needsInterraction;

    /// <value>
    /// Alpha speed in opacity/second.
    /// </value>
    public float appartitionSmoothness = 0.01f;

    /// <summary>
    /// Visual for the disappearance of the prompt.
    /// </summary>
    public SpriteRenderer visual;

    /// <summary>
    /// Scene gate spawn points pair with targetGate's SpawnPoint.
    /// </summary>
    public string targetScene;
    
    public string targetGate;

    public bool useConditionnalOverrideDialogue;
    public List<ConditionnalDialogueStarter> conditionnalDialogueStarters;

    public Vector2 WorldPromptPosition => transform.localToWorldMatrix.MultiplyPoint(promptPosition);
    #region _Accessors

    public Vector3 spawnProjector = new Vector3(-2, 0, 0);
    public override Vector3 SpawnProjector()
    {
        return transform.position + spawnProjector;
    }

    #endregion

    #region _Specific functions

    public BoxCollider boxCollider;
    /// <summary>
    /// Starts true so a player already standing in the box at load is not treated as entering; the
    /// gate only fires after the player has left and come back in.
    /// </summary>
    private bool playerInCollider = true;
    #endregion

    /// <summary>
    /// Forces the collider to be a trigger so it never blocks the player, and hides the prompt
    /// until the player enters.
    /// </summary>
    private void Awake()
    {
        boxCollider.isTrigger = true;
        SetVisualOpacity(0);
    }

    private void Update()
    {
        CheckIfCharacterInCollider(); 
    }

    bool ColliderContains(Vector3 point)
    {
        // ClosestPoint returns the point itself when it lies inside or on the collider, so
        // equality means containment.
        if (point == boxCollider.ClosestPoint(point))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// knows if the player is in the defined box collider, then drags the prompt to the player
    /// </summary>
    void CheckIfCharacterInCollider()
    {
        // Only a change of state fires enter or exit, so each event runs once per crossing rather
        // than every frame.
        if (!playerInCollider)
        {
            if (ColliderContains(GameManager.Instance.characterControl.transform.position))
            {
                OnPlayerEnter();
            }
            
        }
        else
        {
            if (!ColliderContains(GameManager.Instance.characterControl.transform.position))
            {
                OnPlayerExit();
            }
        }
    }

    private void OnPlayerEnter()
    {
        playerInCollider = true;
        // Contact gates warp at once; interaction gates register with the interaction manager and
        // fade the prompt in.
        if (!needsInterraction)
        {
            UseGate();
        }
        else
        {
            GameManager.Instance.interractionManager.Gate = this;
            StartCoroutine(SetVisualOpacitySmooth(true));
        }
    }

    private void OnPlayerExit()
    {
        playerInCollider = false;
        if (needsInterraction)
        {
            // Clears the registered gate on exit so the interaction input no longer uses this
            // gate.
            GameManager.Instance.interractionManager.Gate = null;
            StartCoroutine(SetVisualOpacitySmooth(false));
        }
    }

    /// <summary>
    /// Moves the player to targetPoint in it's scene. If player is already in that scene, warps the player to the gate's spawnpoint.
    /// </summary>
    public void UseGate()
    {
        if (useConditionnalOverrideDialogue)
        {
            // The first starter whose condition holds runs its dialogue and the scene move is
            // skipped; order in the list sets priority.
            for (int i = 0; i < conditionnalDialogueStarters.Count; i++)
            {
                if (conditionnalDialogueStarters[i].condtion)
                {
                    conditionnalDialogueStarters[i].StartDialogue();
                    return;
                }
            }
        }
        GameManager.Instance.MoveToScene(targetScene, targetGate);
    }

    private void SetVisualOpacity(float target)
    {
        if (visual != null)
        {
            Color color = visual.color;
            color.a = target;
            visual.color = color;
        }
    }

    private System.Collections.IEnumerator SetVisualOpacitySmooth(bool visible)
    {
        if (visual != null)
        {
            Color color = visual.color;
            float target = 0;
            if (visible)
            {
                target = 1;
            }
            // Stops early once the player's presence no longer matches the requested direction, so
            // an opposite fade started later takes over.
            while (color.a != target && playerInCollider == visible)
            {
                // With the default 0.01 per second, a full fade from 0 to 1 takes 100 seconds.
                color.a = Mathf.MoveTowards(color.a, target, appartitionSmoothness * Time.deltaTime);
                visual.color = color;
                yield return null;
            }
        }
        yield break;
    }
    private void OnDrawGizmos()
    {
        // A zero z scale flattens the gizmo onto the gate's depth plane.
        Gizmos.matrix = Matrix4x4.TRS(new Vector3(0, 0, transform.position.z), Quaternion.identity, new Vector3(1f, 1f, 0));
        Gizmos.color = new Color(1, 0, 1);
        Gizmos.DrawWireSphere(WorldPromptPosition, 0.2f);
        if (boxCollider != null)
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(boxCollider.center, boxCollider.size);
        }

        // Draws the ground point the player will be placed on, as found by SpawnPosition.
        Gizmos.matrix = Matrix4x4.TRS(new Vector3(0, 0, transform.position.z + spawnProjector.z), Quaternion.identity, new Vector3(1f, 1f, 0));
        Vector3 position = SpawnPosition();
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(position,0.25f);

        // Reset so the line joins the true world positions of the gate and the spawn point.
        Gizmos.matrix = Matrix4x4.identity;

        Gizmos.DrawLine(transform.position, position);
    }
}
