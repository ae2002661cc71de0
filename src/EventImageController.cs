using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The event bubble ("Event" child) over an object or animal of the land, tapped by the player: a dialog bubble, or a
/// music bubble when MUSIC_CODE_ID names a music code. The bubble is shown while its object is
/// active, and starts hidden until an event is put on it (MUSIC_CODE_ID set).
///  - Its picture comes from the prefab "EventImage" (children "Dialog" and "Music"), loaded when
///    the object does not carry one.
///  - It keeps the same size in the world whatever its parent's scale.
/// </summary>
public class EventImageController : MonoBehaviour, IPointerClickHandler
{
    const string IMAGE_NAME = "EventImage";

    public float scale = 1f;
    // Dialog id forced by the tutorial.
    public int indirect_dilog;

    private int music_code_id = 0;
    private bool has_event = false;
    private GameObject img_dialog;
    private GameObject img_music;

    private Transform _tr;
    public Transform TR
    {
        get
        {
            if (_tr == null)
                _tr = transform;
            return _tr;
        }
    }

    // Table.Data_MusicCode id the music bubble asks for; 0 for a dialog bubble.
    public int MUSIC_CODE_ID
    {
        get { return music_code_id; }
        set
        {
            music_code_id = value;
            has_event = true;
            ShowImage();
        }
    }

    void Awake()
    {
        if (TR.Find(IMAGE_NAME) == null)
        {
            GameObject image = ResourceManager.Clone(IMAGE_NAME);
            if (image != null)
            {
                Util.AttachNInit(TR, image.transform);
                image.SetActive(true);
            }
        }

        img_dialog = Util.Find_N_ChildGameObj(TR, IMAGE_NAME + "/Dialog");
        img_music = Util.Find_N_ChildGameObj(TR, IMAGE_NAME + "/Music");

        if (!has_event)
            gameObject.SetActive(false);
    }

    void OnEnable()
    {
        ShowImage();
        SetScale();
    }

    // A tap on the bubble (GameScene.TouchEvent).
    public void OnPointerClick(PointerEventData eventData)
    {
        GameScene.Instance.TouchEvent(this);
    }

    void ShowImage()
    {
        Util.SetActive(img_dialog, music_code_id <= 0);
        Util.SetActive(img_music, music_code_id > 0);
    }

    /// <summary>
    /// Undoes the scale of every parent, so the bubble keeps its size in the world.
    /// </summary>
    public void SetScale()
    {
        Vector3 s = Vector3.one * scale;
        for (Transform p = TR.parent; p != null; p = p.parent)
        {
            Vector3 ps = p.localScale;
            if (ps.x != 0f) s.x /= ps.x;
            if (ps.y != 0f) s.y /= ps.y;
            if (ps.z != 0f) s.z /= ps.z;
        }
        TR.localScale = s;
    }
}
