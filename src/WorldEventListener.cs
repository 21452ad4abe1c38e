using UnityEngine;

/// <summary>
/// Simple event notification system for WorldInputManager. Attach to any object to receive events sent by WorldInputManager.
/// Example use: WorldEventListener.Get(gameObject).onWorldClick = MyFunction,
/// then in MyFunction(GameObject go), do whatever is necessary.
/// 
/// For other possible events that are sent out, take a look at the delegates below.
/// </summary>

public class WorldEventListener : MonoBehaviour
{
    /// <summary>
    /// Handler signatures; the first argument is always the object this listener sits on.
    /// </summary>
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject draggedObject);

    /// <summary>
    /// Free slot for callers to attach data to the object; it is not read in this class.
    /// </summary>
    public object parameter;

    // Event listeners
    public VoidDelegate onWorldClick;
    public BoolDelegate onWorldHover;
    public BoolDelegate onWorldPress;
    public VectorDelegate onWorldDrag;
    public VectorDelegate onWorldStartDrag;
    public VectorDelegate onWorldEndDrag;
    public ObjectDelegate onWorldDrop;

    public FloatDelegate onWorldPinch;
    public FloatDelegate onWorldRotate;

    /// <summary>
    /// These are reached through SendMessage by name, so renaming a method silently stops its event
    /// from arriving.
    /// </summary>
    void OnWorldClick() { if (onWorldClick != null) onWorldClick(gameObject); }
    void OnWorldHover(bool isOver) { if (onWorldHover != null) onWorldHover(gameObject, isOver); }
    void OnWorldPress(bool isPressed) { if (onWorldPress != null) onWorldPress(gameObject, isPressed); }
    void OnWorldDrag(Vector2 delta) { if (onWorldDrag != null) onWorldDrag(gameObject, delta); }
    void OnWorldDrop(GameObject go) { if (onWorldDrop != null) onWorldDrop(gameObject, go); }

    void OnWorldPinch(float delta) { if (onWorldPinch != null) onWorldPinch(gameObject, delta); }
    void OnWorldRotate(float delta) { if (onWorldRotate != null) onWorldRotate(gameObject, delta); }
    void OnWorldStartDrag(Vector2 pos) { if (onWorldStartDrag != null) onWorldStartDrag(gameObject, pos); }
    void OnWorldEndDrag(Vector2 delta) { if (onWorldEndDrag != null) onWorldEndDrag(gameObject, delta); }

    /// <summary>
    /// Get or add an event listener to the specified game object.
    /// </summary>

    static public WorldEventListener Get(GameObject go)
    {
        // Returns the existing component if there is one, so repeated calls never stack up
        // listeners on the same object.
        WorldEventListener listener = go.GetComponent<WorldEventListener>();
        if (listener == null) listener = go.AddComponent<WorldEventListener>();
        return listener;
    }
}
