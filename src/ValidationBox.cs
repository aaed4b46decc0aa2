/*
 * Declares an empty component with no members beyond those of MonoBehaviour.
 */
using UnityEngine;

public class ValidationBox : MonoBehaviour
{
}
