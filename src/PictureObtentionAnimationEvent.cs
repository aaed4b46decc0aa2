using UnityEngine;

public class PictureObtentionAnimationEvent : MonoBehaviour
{
    /// <summary>
    /// Lowers the pictures manager's PictureIsBeingAdded flag. It needs a GameManager to exist.
    /// </summary>
    public void OnDoneAddingPicture()
    {
        GameManager.Instance.picturesManager.PictureIsBeingAdded = false;
    }
}
