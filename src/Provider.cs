/*
 * Builds the game's managers on one GameObject and exposes them through read-only properties
 * reached via Provider.Instance. Awake stores the static instance, adds the manager components,
 * and creates EventManager and Helper as plain objects. It then initialises an ApplicationManager
 * that must already be on the same GameObject.
 */
using UnityEngine;

/// <summary>
/// ГЛАВНЫЙ Исполняемый класс игры , через него идет работа со всеми менеджерами
/// </summary>
public class Provider : MonoBehaviour
{
    public static Provider Instance { get { return _instance; } }

    public EventManager EventManager { get { return _eventManager; } }
    public AntiSpamManager AntiSpamManager { get { return _antiSpamManager; } }
    public InAppManager InAppManager { get { return _inAppManager; } }
    public FacebookPost FacebookPost { get { return _facebookPost; } }
    public ResourcesLoader ResourcesLoader { get { return _resourcesLoader; } }
    public SocketIOManager SocketIOManager { get { return _socketIOManager; } }
    public ConnectionManager ConnectionManager { get { return _connectionManager; } }
    public ApplicationManager ApplicationManager { get { return _applicationManager; } }
    public Helper Helper { get { return _helper; } }

    private static Provider _instance;

    private EventManager _eventManager;
    private AntiSpamManager _antiSpamManager;
    private InAppManager _inAppManager;
    private FacebookPost _facebookPost;
    private ResourcesLoader _resourcesLoader;
    private SocketIOManager _socketIOManager;
    private ConnectionManager _connectionManager;
    private ApplicationManager _applicationManager;
    private Helper _helper;

    private void Awake()
    {
        // The instance is stored first, so a component whose Awake runs during AddComponent below
        // can already reach Provider.Instance. It can only see the managers added before it.
        _instance = this;

        _resourcesLoader = gameObject.AddComponent<ResourcesLoader>();
        _eventManager = new EventManager();
        _connectionManager = gameObject.AddComponent<ConnectionManager>();
        _socketIOManager = gameObject.AddComponent<SocketIOManager>();
        _antiSpamManager = gameObject.AddComponent<AntiSpamManager>();
        _inAppManager = gameObject.AddComponent<InAppManager>();
        _facebookPost = gameObject.AddComponent<FacebookPost>();
        _helper = new Helper();
        // ApplicationManager is looked up, not added. Init runs last, so every other manager is
        // already in place; without the component, only an error is logged.
        _applicationManager = gameObject.GetComponent<ApplicationManager>();

        if (_applicationManager != null)
        {
            _applicationManager.Init();
        }
        else
        {
            Debug.LogError("[Provider][Start] ApplicationManager not found");
        }

        // With vSyncCount 0, the 60 fps target applies instead of the display's refresh timing.
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 0;
    }

    void Start()
    {       
    }
}
