/*
 * Shows loading progress from the State value set by ResourcesLoader. Each frame it sets the
 * progress bar material's _Width to State × 0.1 and writes State × 10 as a percentage, so State 4
 * gives a width of 0.4 and "40 %". A copy flagged WebPlayer destroys itself in Awake.
 */
using UnityEngine;
public class ResourcesLoaderInterface : MonoBehaviour
{


    [SerializeField]
    private TextMesh text;
    [SerializeField]
    private Material _progressBar;
    [SerializeField]
    private bool WebPlayer;
    private float progress;
    private int state;

    FacebookManager _facebookManager;
    public int State
    {
        get { return state; }
        set { state = value; }
    }
    void Awake()
    {
        if (WebPlayer)
        {
            Destroy(gameObject);
        }
    }
    // Use this for initialization
    void Start()
    {
        state = 0;
        _progressBar.SetFloat("_Width", state * 0.1f);
        if (text != null)
            text.text = (state * 10).ToString() + " %";
    }

    // Update is called once per frame
    void Update()
    {
        _progressBar.SetFloat("_Width", state * 0.1f);
        if (text != null)
            text.text = (state * 10).ToString() + " %";
    }
}
