using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The enable, disable and click handlers all have empty bodies, so this component does nothing.
/// </summary>
public class CheckListById : MonoBehaviour {

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
    
    void OnClick()
    {
    
    }
}
