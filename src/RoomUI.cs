/*
 * Builds and toggles a drop-down of buttons under the lobby button mesh, and loads the player's
 * photo at start. A click while the lobby renderer is disabled spawns testbuttons copies of the
 * prefab and turns on every renderer under the lobby button. A click while it is enabled destroys
 * those copies and turns the renderers off again, so the lobby renderer's enabled flag serves as
 * the open/closed state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoomUI : MonoBehaviour
{
    #region Public Fields

    public GameObject playerPhoto;
    public MeshRenderer lobbyButton;
    public GameObject buttonPrefab;
    public int testbuttons;

    #endregion

    #region Private Fields

    private List<GameObject> dropMenuButtons = new List<GameObject>();

    #endregion

    #region Private Methods

    /// <summary>
    /// The balance handler is attached only while this component is enabled and detached in
    /// OnDisable, so the event never calls into a disabled instance.
    /// </summary>
    private void OnEnable() {
        Provider.Instance.EventManager.OnUpdateBallance += EventManager_OnUpdateBallance;
    }

    private void OnDisable() {
        Provider.Instance.EventManager.OnUpdateBallance -= EventManager_OnUpdateBallance;
    }

    private void EventManager_OnUpdateBallance(decimal balance) {
    }

    #endregion

    #region Methods

    private void dropmenuButton_OnClick() {
        if (!lobbyButton.enabled) {
            CreateDropMenu();
            ShowDropMenu();
        }
        else {
            CloseDropMenu();
        }
    }

    private void Start() {
        SetPhoto(PlayerHolder.Instance.userInfo.photo, playerPhoto);
        SetupAnchorsCamera();
    }

    private void SetPhoto(string url, GameObject photo) {
        StartCoroutine(DataLoadManager.Instance.LoadPhoto(url, photo));
    }

    private void SetupAnchorsCamera()
    {
    }

    private void CreateDropMenu() {
        for (int i = 0; i < testbuttons; i++) {
            GameObject button = Object.Instantiate(buttonPrefab);
            button.transform.parent = lobbyButton.transform;
            // Stacks each button 42 units below the previous one: with three buttons the y offsets
            // from the prefab's y are 0, -42 and -84.
            button.transform.localPosition = new Vector3(0, button.transform.position.y + i * -42,
                button.transform.position.z);
            dropMenuButtons.Add(button);
        }
    }

    private void ShowDropMenu() {
        var renderers = lobbyButton.GetComponentsInChildren<MeshRenderer>();
        foreach (var renderet in renderers) {
            renderet.enabled = true;
        }
    }

    private void CloseDropMenu() {
        foreach (var button in dropMenuButtons) {
            Destroy(button);
        }

        dropMenuButtons.Clear();

        var renderers = lobbyButton.GetComponentsInChildren<MeshRenderer>();
        foreach (var renderet in renderers) {
            renderet.enabled = false;
        }
    }
    #endregion
}
