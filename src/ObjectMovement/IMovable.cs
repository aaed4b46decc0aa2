/*
 * Contract for scene objects exposing their transform and game object, an awaitable MoveTo toward
 * a position with speed settings and an optional float callback, and two LookTo overloads.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace ObjectMovement
{
    public interface IMovable
    {
        public Transform transform { get; }
        public GameObject gameObject { get; }

        public Task MoveTo(Vector3 targePosition, float baseSpeed = 3, float movementSpeed = 6, float accelerationSpeed = 10, UnityAction<float> doEveryFrame = null);
        public void LookTo(Direction direction);
        public void LookTo(Vector3 targetPosition);
        public enum Direction { left, right }
    }
}
