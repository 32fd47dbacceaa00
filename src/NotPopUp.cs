/*
 * Pairs a window type with the GameObject that shows it.
 */
using UnityEngine;

public class NotPopUp {

	public GameObject window;
    public WindowType name;

    public NotPopUp(WindowType type, GameObject windowObject)
    {
        name = type;
        window = windowObject;
    }
}
