/*
 * Keeps the hardware cursor's lock state and visibility in step with the GameManager's input type
 * and game mode, reapplying them whenever InputTypeChangeEvent fires while this component is
 * enabled.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    public CursorSettings cursor;


    
    private void OnEnable()
    {
        GameManager.Instance.InputTypeChangeEvent += OnChangeInputType;
        // Applies the state at once so the cursor is right before any change event arrives.
        OnChangeInputType();
    }
    
    

    private void OnDisable()
    {
        GameManager.Instance.InputTypeChangeEvent -= OnChangeInputType;
        // Leaves the cursor unlocked once this component stops managing it.
        Cursor.lockState = CursorLockMode.None;
    }

    

    public void OnChangeInputType(bool cursorVisible)
    {
        if (GameManager.Instance.InputType == GameManager.InputTypeEnum.gamepad)
        {
            // Visibility is left as it was on the gamepad path.
            Cursor.lockState = CursorLockMode.Locked;
            
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = cursorVisible;
        }
    }
    
    public void OnChangeInputType()
    {
        // The cursor is hidden only in filter mode.
        bool cursorVisible = !(GameManager.Instance.Mode == GameManager.GameMode.filter);
        
        OnChangeInputType(cursorVisible);
    }
    
    
    [System.Serializable]
    public struct CursorSettings
    {
        public Texture2D icon;
        public Vector2 hotSpot;
        public void Set()
        {
            Cursor.SetCursor(icon, hotSpot, CursorMode.Auto);
        }
    }
}
