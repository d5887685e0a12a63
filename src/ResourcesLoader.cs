/*
 * Drives the loading screen as a frame-by-frame state machine: each Update does one step chosen by
 * state, then increments state and copies it to the progress interface. Steps 1 to 4 load and
 * discard prefabs, 5 and 6 keep prefabs under the "Main" object, and 7 and 8 load music. Step 10
 * keeps the sound manager and loads the in-game scene. The Android progress interface is used, and
 * the web player one is destroyed in Awake.
 */
using UnityEngine;
public class ResourcesLoader : MonoBehaviour
{

    [SerializeField]
    private ResourcesLoaderInterface ProgressInterfaceAndroid;
    [SerializeField]
    private ResourcesLoaderInterface ProgressInterfaceWebPlayer;
    private ResourcesLoaderInterface _progressInterface;
    /// <summary>
    /// Current step. Value 0 does nothing on the first frame, and values above 10 fall to the
    /// default case.
    /// </summary>
    private int state;
    FacebookManager _facebookManager;
    void Awake()
    {
        _progressInterface = ProgressInterfaceAndroid;
        Destroy(ProgressInterfaceWebPlayer.gameObject);
    }
    // Use this for initialization
    void Start()
    {
        state = 0;
        _progressInterface.State = state;
        _facebookManager = FindObjectOfType<FacebookManager>();
    }

    // Update is called once per frame
    void Update()
    {

        // One step per frame lets the progress bar redraw between loads. For example, the frame
        // with state 3 loads "Objects" and leaves state 4, shown as 40 %.
        switch (state)
        {
            case 1:
                loadPrefab("Guis", false);
                break;
            case 2:
                loadPrefab("Streets", false);
                break;
            case 3:
                loadPrefab("Objects", false);
                break;
            case 4:
                loadPrefab("Characters", false);
                break;
            case 5:
                loadPrefab("PrefabsList", true);
                break;
            case 6:
                loadPrefab("MaterialsController", true);
                break;
            case 7:
                loadMusic("Music/ingame1");
                break;
            case 8:
                loadMusic("Music/ingame2");
                break;
            // Step 9 loads nothing but still advances the progress.
            case 9:
                break;
            case 10:
                loadPrefab("SoundManager", true);
                // The scene load is requested in the same frame as the last prefab.
                Application.LoadLevel("SceneIngame");
                break;
            default:
                break;
        }
        state++;
        _progressInterface.State = state;
    }
    private void loadMusic(string pName)
    {
        // The result of Resources.Load is not kept in any field.
        Resources.Load(pName);
    }
    private void loadPrefab(string pName, bool pPersist)
    {
        GameObject t = (GameObject)Instantiate(Resources.Load(pName));
        if (pPersist)
        {
            t.name = pName;
            t.transform.parent = GameObject.Find("Main").transform;
        }
        else
            Destroy(t);
    }

    /// <summary>
    /// Returns true when not logged in; when logged in, it returns whether Facebook storage has
    /// finished syncing.
    /// </summary>
    private bool getFacebookSyncFinished()
    {
        if (_facebookManager.IsLoggedIn)
        {
            if (_facebookManager.StorageSyncronized)
            {
                Debug.Log("_facebookManager.StorageSyncronized " + _facebookManager.StorageSyncronized);
            }
            return _facebookManager.StorageSyncronized;
        }
        else
        {
            Debug.Log("_facebookManager.IsLoggedIn " + _facebookManager.IsLoggedIn);
            return true;
        }
    }

}
