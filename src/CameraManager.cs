using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The camera rig of the land. The rig's own transform is the pivot at the centre of the oasis and
/// the main camera hangs below it, so turning the rig turns the view around the oasis.
///  - Screen fades (FadeOut), fly mode (a slow turn around the oasis) and photo mode (the player
///    turns the view by dragging).
///  - The 3D touch: a tap on the land (Cam_Input) collects hearts and may drop a seed. The touch
///    layer covers the whole screen, so every tap that reaches it is a tap on the oasis.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public enum FADE_TYPE
    {
        INTRO,
        INGAME,
    }

    public enum CAMERA_MODE
    {
        NORMAL,
        PHOTO,
        AR,
    }

    private static CameraManager instance = null;
    public static CameraManager Instance { get { return instance; } }

    public Camera mainCamera;
    // Full-screen cover whose alpha the fades drive.
    public Image fadeImage;
    // Degrees per second of the fly turn.
    public float fly_speed = 6f;
    // Degrees per dragged pixel in photo mode.
    public float drag_speed = 0.2f;

    // The last screenshot, shared by Capture_Popup.
    public Texture2D texCapture;

    private CAMERA_MODE cam_mode = CAMERA_MODE.NORMAL;
    public CAMERA_MODE CAM_MODE { get { return cam_mode; } }

    private bool fly = false;
    private int fading = 0;
    private Vector3 home_angles;
    private Vector3 photo_angles;
    private CInput touch_input = new CInput();
    private Camera effect_camera;

    /// <summary>
    /// Finds the rig of the scene.
    /// </summary>
    public static void LoadCamera()
    {
        if (instance != null)
            return;

        instance = FindObjectOfType(typeof(CameraManager)) as CameraManager;
        DontDestroyOnLoad(instance.gameObject);
    }

    void Awake()
    {
        instance = this;

        if (mainCamera == null)
            mainCamera = GetComponentInChildren<Camera>();
        if (mainCamera == null)
            mainCamera = Camera.main;

        home_angles = transform.localEulerAngles;
        SetFade(0f);
    }

    void Update()
    {
        if (cam_mode == CAMERA_MODE.PHOTO)
        {
            touch_input.Update();
            if (touch_input.IsCanScreen())
            {
                Vector3 angles = transform.localEulerAngles;
                angles.y += touch_input.DeltaPosition().x * drag_speed;
                transform.localEulerAngles = angles;
            }
        }
        else if (cam_mode == CAMERA_MODE.NORMAL && fly)
        {
            Vector3 angles = transform.localEulerAngles;
            angles.y += fly_speed * Time.deltaTime;
            transform.localEulerAngles = angles;
        }
    }

    #region Fade
    /// <summary>
    /// Covers the screen over time seconds, calls onEnd under the full cover, then uncovers it
    /// again over the same time.
    /// </summary>
    public void FadeOut(FADE_TYPE type, float time, Action onEnd)
    {
        StartCoroutine(Fade(time, onEnd));
    }

    IEnumerator Fade(float time, Action onEnd)
    {
        fading++;

        float start = Time.unscaledTime;
        while (Time.unscaledTime - start < time)
        {
            SetFade((Time.unscaledTime - start) / time);
            yield return null;
        }
        SetFade(1f);

        if (onEnd != null)
            onEnd();

        start = Time.unscaledTime;
        while (Time.unscaledTime - start < time)
        {
            SetFade(1f - (Time.unscaledTime - start) / time);
            yield return null;
        }
        SetFade(0f);

        fading--;
    }

    void SetFade(float alpha)
    {
        if (fadeImage == null)
            return;

        Color color = fadeImage.color;
        color.a = alpha;
        fadeImage.color = color;
        fadeImage.gameObject.SetActive(alpha > 0f);
    }
    #endregion

    #region Modes
    public void FlyOn()
    {
        fly = true;
    }

    public void FlyOff()
    {
        fly = false;
        if (cam_mode == CAMERA_MODE.NORMAL)
            transform.localEulerAngles = home_angles;
    }

    /// <summary>
    /// Photo mode: the view stops flying and follows the player's drags. Leaving it puts the view
    /// back where it was.
    /// </summary>
    public void SetCameraMode(bool ison)
    {
        if (ison)
        {
            if (cam_mode == CAMERA_MODE.NORMAL)
                photo_angles = transform.localEulerAngles;

            cam_mode = CAMERA_MODE.PHOTO;
            touch_input = new CInput();
        }
        else
        {
            if (cam_mode != CAMERA_MODE.NORMAL)
                transform.localEulerAngles = photo_angles;

            cam_mode = CAMERA_MODE.NORMAL;
        }
    }
    #endregion

    /// <summary>
    /// Screen position in pixels (origin bottom left) of a world point, as the effect camera sees it.
    /// </summary>
    public Vector2 EffectScreenPos(Vector3 worldPos)
    {
        if (effect_camera == null)
        {
            GameObject effect = GameObject.FindGameObjectWithTag("Effect");
            if (effect != null)
                effect_camera = effect.GetComponent<Camera>();
        }

        Camera cam = effect_camera != null ? effect_camera : mainCamera;
        if (cam == null)
            return new Vector2(worldPos.x, worldPos.y);

        Vector3 viewport = cam.WorldToViewportPoint(worldPos);
        return new Vector2(viewport.x * Screen.width, viewport.y * Screen.height);
    }

    public bool GetSpectrumData(float[] samples)
    {
        if (SoundManager.Instance == null)
            return false;

        return SoundManager.Instance.GetSpectrumData(samples);
    }

    /// <summary>
    /// A tap on the oasis: hearts for one tap, a roll for a seed and the tap effect. Taps count
    /// only while the game is running and the view is neither covered by a fade nor in photo or
    /// AR mode.
    /// </summary>
    public void On3DTouch(Vector2 screenPos)
    {
        if (cam_mode != CAMERA_MODE.NORMAL || fading > 0)
            return;

        if (SuperManager.ins == null || !SuperManager.ins.PLAYING)
            return;

        if (GameScene.Instance == null || !GameScene.Instance.isLoading || CalcSystem.Instance == null)
            return;

        CalcSystem.Instance.CheckCalcType(1, CalcSystem.Instance.TAP_HEART);
        CalcSystem.Instance.GetSeed();

        GameScene.Instance.TouchEffect(screenPos);
    }
}
