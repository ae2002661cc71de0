/*
 * Sizes a background Image to fit the Text set through the text property. CollectInfo, run in
 * Start or on the first set, finds the child Text and this object's Image, widens the image to
 * limit_width when positive, and stores the result as basic_size.
 */
using UnityEngine;
using UnityEngine.UI;

public class VariableSize : MonoBehaviour
{
    private Text contents;
    private Image background;
    public float limit_width = 500f;

    private RectTransform _rc = null;
    public RectTransform RC
    {
        get
        {
            if( _rc == null )
            {
                _rc = transform as RectTransform;
            }
            return _rc;
        }
    }

    private Vector2 basic_size = new Vector2( 300f, 80f );

    public string text
    {
        get
        {
            // The getter does not run CollectInfo, so before Start or without a Text child it
            // returns an empty string.
            return (contents == null) ? string.Empty : contents.text;
        }
        set
        {
            CollectInfo();

            if( contents == null ) return;
            if( background == null ) return;

            // Each set starts from basic_size so a previous text's size does not carry over.
            background.rectTransform.sizeDelta = basic_size;
            Util.SetText( contents, value );

            if( limit_width == 0f )
            {
                Vector2 aspect = new Vector2( contents.preferredWidth / basic_size.x, contents.preferredHeight / basic_size.y );

                if( aspect.y < 1f )
                {
                    aspect.y = 1f;
                }
                else
                {
                    aspect.y = Mathf.Ceil( aspect.y * 3f );
                    aspect.y = aspect.y / 3f;
                }

                if( aspect.x < 1f )
                {
                    aspect.x = 1f;
                }
                else if( aspect.x < aspect.y )
                {
                    aspect.y = aspect.x;
                }

                // With basic_size 300x80 and preferred 450x112: x is 1.5, y 1.4 rounds up to 1.667
                // and is capped to 1.5, so the box scales by the square root of 1.5 to about
                // 367x98.
                float size = aspect.x * aspect.y;
                if( size > 1f )
                {
                    background.rectTransform.sizeDelta = basic_size * Mathf.Sqrt( aspect.y );
                }
            }
            else
            {
                Vector2 aspect = new Vector2( contents.preferredWidth / limit_width, contents.preferredHeight / basic_size.y );

                if( aspect.y < 1f )
                {
                    aspect.y = 1f;
                }

                if( aspect.x > 1f )
                {
                    aspect.y += aspect.x - 1f;
                    aspect.x = 1f;
                }

                aspect.y = Mathf.CeilToInt( aspect.y );

                // Width is preferredWidth minus the Text's sizeDelta.x while the text is narrower
                // than limit_width, else exactly basic_size.x; preferred width 320 with
                // sizeDelta.x -40 gives 360. Height is preferredHeight minus sizeDelta.y.
                background.rectTransform.sizeDelta = new Vector2( -contents.rectTransform.sizeDelta.x + (aspect.x < 1f ? contents.preferredWidth : ( basic_size.x + contents.rectTransform.sizeDelta.x ) * aspect.x), -contents.rectTransform.sizeDelta.y + contents.preferredHeight );
            }

            Util.SetText( contents, value );
        }
    }

    // Use this for initialization
    void Start()
    {
        CollectInfo();
    }

    void CollectInfo()
    {
        // Returns once a Text is found, so basic_size is sampled only once.
        if( contents != null )
            return;

        contents = gameObject.GetComponentInChildren<Text>();
        background = gameObject.GetComponent<Image>();

        if( background != null )
        {
            if( limit_width > 0f )
            {
                background.rectTransform.sizeDelta = new Vector2( limit_width, background.rectTransform.sizeDelta.y );
            }

            basic_size = background.rectTransform.sizeDelta;
        }
    }
}
