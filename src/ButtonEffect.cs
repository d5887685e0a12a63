/*
 * Tints a button's sprites and text meshes in response to touches on it. A touch that begins over
 * the button snaps it to the pressed color, and a touch moving over it holds the stay color. Once
 * the touch ends or leaves, Update fades from the stay color back to the release color. Hit
 * testing raycasts from the camera named "Gui Camera" against the configured layer and accepts
 * only hits on this GameObject. The released flag and accumTime are the shared state: the pointer
 * handlers clear released and reset accumTime, and Update advances accumTime while released is
 * set.
 */
using UnityEngine;
public class ButtonEffect : MonoBehaviour
{
    [SerializeField]
    private Color _ColorPressed = Color.gray;
    [SerializeField]
    private Color _ColorStay = Color.gray;
    [SerializeField]
    private Color _ColorRelease = Color.white;

    /// <summary>
    /// Length of the release fade. Update adds deltaTime / TimeInSeconds to accumTime each frame,
    /// so with 0.5 and 0.02 s frames accumTime gains 0.04 per frame and the fade completes in 25
    /// frames.
    /// </summary>
    [SerializeField]
    private float TimeInSeconds = 0.5f;
    /// <summary>
    /// When false, the release color is applied in one step instead of fading.
    /// </summary>
    [SerializeField]
    private bool Animate = true;
    [SerializeField]
    private LayerMask _layer;

    [SerializeField]
    private SpriteRenderer[] _ButtonRenders;
    [SerializeField]
    private TextMesh[] _FontRenderers;
    Camera _camera;

    /// <summary>
    /// Fade progress from 0 to 1. Each press or stay hit resets it to 0, and Update stops advancing
    /// it once it reaches 1.
    /// </summary>
    private float accumTime;
    /// <summary>
    /// While true, Update drives the color toward the release color; a pointer hit on the button
    /// clears it.
    /// </summary>
    private bool released;
    /// <summary>
    /// Gates input checking in Update and is set through State(bool); fading continues while it is
    /// false.
    /// </summary>
    private bool state = true;

    void OnEnable()
    {
        // A re-enabled button starts out released, so Update takes it back to the release color.
        released = true;// mira si boton es liberado.
    }

    void Start()
    {
        // If several cameras share this name, the last one in Camera.allCameras is kept.
        foreach (Camera c in Camera.allCameras)
        {
            if (c.name == "Gui Camera")
                _camera = c;
        }

        // With no sprite renderers assigned in the inspector, every SpriteRenderer on this object
        // and its children is used.
        if (_ButtonRenders.Length == 0)
        {
            findRenderers();
        }
    }

    void findRenderers()
    {
        _ButtonRenders = GetComponentsInChildren<SpriteRenderer>();
    }

    void Update()
    {
        if (state)
            CheckTouch();

        if (released)
        {
            // Time.deltaTime is 0 when the time scale is 0 and the fade would stall, so in that
            // case the final color is set directly.
            if (Animate && Time.deltaTime!=0)
            {
                if (accumTime < 1)
                {
                    accumTime += (Time.deltaTime / TimeInSeconds);
                    // accumTime interpolates from the stay color toward the release color; the
                    // last step may push it past 1, which Color.Lerp clamps.
                    SetButtonSpriteRenderersColor(_ColorStay, _ColorRelease, accumTime);
                    SetButtonTextMeshsColor(_ColorStay, _ColorRelease, accumTime);
                }
            }
            else
            {
                SetButtonSpriteRenderersColor(_ColorStay, _ColorRelease, 1);
                SetButtonTextMeshsColor(_ColorStay, _ColorRelease, 1);
            }
        }
    }

    void CheckTouch()
    {
        CheckOnMobile();
    }

    private void OnPointerPressed(Vector3 pointer)
    {
        RaycastHit hitInfo = new RaycastHit();
        // The ray goes from the GUI camera through the screen point, limited to 20 units and to
        // the configured layer mask.
        if (Physics.Raycast(_camera.ScreenPointToRay(pointer), out hitInfo, 20f, _layer))
        {

            if (hitInfo.transform.gameObject == gameObject)
            {
                // Lerp at 1 returns the pressed color outright. Clearing released and resetting
                // accumTime stops any running fade, so the next release fades from the start.
                SetButtonSpriteRenderersColor(_ColorRelease,_ColorPressed, 1);
                SetButtonTextMeshsColor(_ColorRelease, _ColorPressed, 1);
                released = false;
                accumTime = 0;
            }
        }
    }

    private void OnPointerRelease(Vector3 pointer)
    {
        released = true;
    }

    private void OnPointerStay(Vector3 pointer)
    {
        RaycastHit hitInfo = new RaycastHit();
        if (Physics.Raycast(_camera.ScreenPointToRay(pointer), out hitInfo, 20f, _layer))
        {

            if (hitInfo.transform.gameObject == gameObject)
            {
                SetButtonSpriteRenderersColor(_ColorPressed, _ColorStay, 1);
                SetButtonTextMeshsColor(_ColorPressed, _ColorStay, 1);
                released = false;
                accumTime = 0;
            }
            else
            {
                // A drag that moves off the button, onto another collider or onto nothing, counts
                // as a release and starts the fade.
                released = true;
            }
        }
        else
        {
            released = true;
        }
    }

    private void SetButtonSpriteRenderersColor(Color from, Color to, float time)
    {
        // Only the first renderer's color is compared with the target. Once it equals to, later
        // calls write nothing, so a finished fade costs no updates.
        if (_ButtonRenders.Length > 0 && _ButtonRenders[0].color!=to)
        {
            for (int i = 0; i < _ButtonRenders.Length; i++)
            {
                _ButtonRenders[i].color = Color.Lerp(from, to, time);
            }
        }
    }

    private void SetButtonTextMeshsColor(Color from, Color to, float time)
    {
        // Same early exit as the sprite version, keyed on the first text mesh.
        if (_FontRenderers.Length > 0 && _FontRenderers[0].color != to)
        {
            for (int i = 0; i < _FontRenderers.Length; i++)
            {
                _FontRenderers[i].color = Color.Lerp(from, to, time);
            }
        }
    }

    void CheckOnEditor()
    {
        // Mouse counterpart of CheckOnMobile for button 0. GetMouseButtonDown is tested first
        // because GetMouseButton is also true on the press frame, and GetMouseButtonUp comes last
        // because GetMouseButton is false on the release frame.
        if (Input.GetMouseButtonDown(0))
        {
            OnPointerPressed(Input.mousePosition);
        }
        else if (Input.GetMouseButton(0))
        {
            OnPointerStay(Input.mousePosition);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnPointerRelease(Input.mousePosition);
        }
    }

    void CheckOnMobile()
    {
        // Each touch is handled on its own, so with several fingers a later touch in the same
        // frame can override the released flag set by an earlier one. Only Began, Ended and Moved
        // act; a stationary touch leaves the color unchanged.
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                // Touch positions are 2D screen coordinates; z is set to 0 for ScreenPointToRay.
                OnPointerPressed(new Vector3(touch.position.x, touch.position.y, 0));
            }
            if (touch.phase == TouchPhase.Ended)
            {
                OnPointerRelease(new Vector3(touch.position.x, touch.position.y,0));
            }
            if (touch.phase == TouchPhase.Moved)
            {
                OnPointerStay(new Vector3(touch.position.x, touch.position.y, 0));
            }
        }
    }

    /// <summary>
    /// Turning input off leaves the current fade state as it is.
    /// </summary>
    public void State(bool pState)
    {
        state = pState;
    }

    /// <summary>
    /// Lets other code start the fade back to the release color without a touch ending.
    /// </summary>
    public void setReleased()
    {
        released = true;
    }
}
