/*
 * Pulses an Image's alpha between StartAlpha and EndAlpha on a coroutine, refreshing every 0.05 s,
 * and resets the color to opaque white on Stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAlpha : MonoBehaviour
{
    public Image image;

    public Image IMAGE
    {
        get
        {
            if( image == null )
            {
                image = GetComponent<Image>();
            }
            return image;
        }
    }

    public float EndAlpha = 0.0f;

    private Coroutine cor = null;

    public float loop_time = 1.0f;

    public float StartAlpha = 1.0f;

    IEnumerator StartAni()
    {
        if( IMAGE == null || loop_time <= 0.0f )
        {
            SetDefault();
            yield break;
        }

        float sTime = Time.time;

        while( true )
        {
            // Half a sine wave per loop_time: with loop_time 1, alpha is StartAlpha at 0 s, 71
            // percent of the way to EndAlpha at 0.25 s, EndAlpha at 0.5 s, and back by 1 s.
            float rate = Mathf.Abs( Mathf.Sin( 180.0f * ((Time.time - sTime) % loop_time) / loop_time * Mathf.Deg2Rad ) );

            var color = IMAGE.color;
            color.a = Mathf.Lerp( StartAlpha, EndAlpha, rate );
            IMAGE.color = color;

            yield return new WaitForSeconds( 0.05f );
        }
    }

    void Start()
    {
        // Because Stop runs here, a Play issued before this component's Start is cancelled.
        Stop();
    }

    public void Play()
    {
        if( cor != null )
        {
            StopCoroutine( cor );
        }

        cor = StartCoroutine( StartAni() );
    }

    public void Stop()
    {
        if( cor != null )
        {
            StopCoroutine( cor );
        }
        SetDefault();
    }

    void SetDefault()
    {
        if( IMAGE == null ) return;

        IMAGE.color = Color.white;
    }
}
