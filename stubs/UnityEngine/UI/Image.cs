// Stand-in for Unity UI's Image and RawImage (no Unity here, nothing is drawn): the sprite or texture shown and how much of it is filled.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }
}
