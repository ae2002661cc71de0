/*
 * Scales the ObjectLoaders found under the "Trees" child, either to audio spectrum data or by
 * enlarging one at random, and lets callers grow or shrink them all. Awake publishes the instance
 * through GET and gives SuperManager three light objects, and Start collects the loaders and their
 * base scales. SetDanceObject only queues a mode (0 off, 1 spectrum, 2 random), which the next
 * Update applies. scaled_Scale is the shared base scale used by sizing, mode changes and every
 * SetScale call.
 */
using System.Collections.Generic;
using System.Linq;
using SWS;
using UnityEngine;

public class LandRoot : MonoBehaviour
{
    private Transform _tree;

    private int dancing;

    public float dancing_Rate = 32f;

    private float[] spectrums = new float[64];


    /// <summary>
    /// -1 means no mode change is pending, so Update does nothing until SetDanceObject stores
    /// another value.
    /// </summary>
    private int updateDancing = -1;

    private ObjectLoader[] loaders;

    private Vector3[] origin_Scale;
    private Vector3[] scaled_Scale;

    private int sizeStep;


    private float step = 1f;
    private int index;
    private static LandRoot _get = null;

    public static LandRoot GET
    {
        get { return _get; }
    }

    public Transform TREE
    {
        get
        {
            // The lookup runs once and the result is cached.
            if (_tree == null)
                _tree = transform.Find("Trees");
            return _tree;
        }
    }
    
    public void Awake()
    {
        _get = this;

        Transform tr = transform;
        if (SuperManager.ins == null)
            return;
        SuperManager.ins.SetLightObject(Util.Find_N_ChildGameObj(tr, "LightSet/Directional light_day"),
            Util.Find_N_ChildGameObj(tr, "LightSet/Directional light_night"),
            Util.Find_N_ChildGameObj(tr, "LightSet/Directional light_dawn"));
    }

    void Start()
    {
        Collect();
    }

    private void Collect(bool hideInclude = true)
    {
        // With hideInclude true, inactive children are collected too. When nothing is found, the
        // earlier loaders and scales are kept.
        List<ObjectLoader> found = new List<ObjectLoader>(TREE.GetComponentsInChildren<ObjectLoader>(hideInclude));
        if ((found == null) || (found.Count == 0))
        {
            return;
        }

        loaders = found.Where((c) => c.scale_able && c.hide_obj == null).ToArray();
        if (loaders != null)
        {
            origin_Scale = new Vector3[loaders.Length];
            scaled_Scale = new Vector3[loaders.Length];
            for (int i = 0; i < origin_Scale.Length; i++)
            {
                scaled_Scale[i] = origin_Scale[i] = loaders[i].TR.localScale;
            }

            // Fewer than 16 loaders are spread over the first 16 bands. With 4 loaders, step is 4,
            // so they read bands 0, 4, 8 and 12.
            if (loaders.Length < 16)
                step = 16f / (float) loaders.Length;
            else
                step = 1f;
        }
    }

    public PathManager GetCloudPath()
    {
        Transform tr = transform.Find("Path4");
        if (tr == null)
            return null;
        return tr.gameObject.GetComponentInChildren<PathManager>();
    }

    public int GetDancingValue()
    {
        return dancing;
    }

    public bool IsDancing()
    {
        return dancing != 0;
    }

    void Update()
    {
        if (updateDancing == -1)
            return;

        ApplyDanceObject();
    }

    public void SetDanceObject(int dance = 2)
    {
        updateDancing = dance;
    }

    private void ApplyDanceObject()
    {
        // Mode 1 samples the spectrum every 0.05 s, and any other mode stops that sampling.
        if (updateDancing == 1)
            InvokeRepeating("SetLoadersScales", 0f, 0.05f);
        else
            CancelInvoke("SetLoadersScales");

        if (loaders != null)
        {
            // Each loader's local scale is reset to its base scale before the loaders are
            // collected again.
            for (int i = 0; i < loaders.Length; i++)
            {
                loaders[i].transform.localScale = scaled_Scale[i];
            }
        }

        dancing = updateDancing;
        if (updateDancing != 0)
        {
            // Collecting again reads those base scales back, so SizeUp and SizeDown changes are
            // kept. Mode 2 leaves inactive loaders out.
            Collect(hideInclude: updateDancing == 1);
        }

        updateDancing = -1;
    }

    public void SizeUp()
    {
        // sizeStep stays within -4..4, so the largest growth is 1.2^4, about 2.07 times the
        // collected scale.
        if (sizeStep >= 4 || loaders == null)
            return;
        sizeStep++;

        for (int i = 0; i < loaders.Length; i++)
        {
            scaled_Scale[i] *= 1.2f;
            loaders[i].transform.localScale = scaled_Scale[i];
        }
    }


    public void SizeDown()
    {
        if (sizeStep <= -4 || loaders == null)
            return;
        sizeStep--;

        for (int i = 0; i < loaders.Length; i++)
        {
            scaled_Scale[i] /= 1.2f;
            loaders[i].transform.localScale = scaled_Scale[i];
        }
    }


    public void SetLoadersScales()
    {
        if (dancing != 1 || CameraManager.Instance == null)
            return;

        if (!CameraManager.Instance.GetSpectrumData(spectrums))
            return;

        if (spectrums == null || spectrums.Length == 0 || loaders == null)
        {
            // With no loaders, mode 0 is queued so that the next Update cancels this repeating
            // call.
            SetDanceObject(dance: 0);
            return;
        }


        // At most 64 loaders react. band = ceil(i * step), so with step 4, loader 3 reads band 12.
        var count = spectrums.Length < scaled_Scale.Length ? spectrums.Length : scaled_Scale.Length;
        float v = 0f;
        for (int i = 0; i < count; i++)
        {
            int band = Mathf.CeilToInt(i * step);
            if (!loaders[i].TR.gameObject.activeInHierarchy || band >= 64)
                continue;
            v = spectrums[band] * dancing_Rate;
            // Values under 0.1 count as silence, which keeps 1 + v at exactly 1.
            if (v < 0.1f)
                v = 0f;

            loaders[i].SetScale(time: 1f + v, scaled: scaled_Scale[i], dance_value: 1);
        }
    }

    public void ApplyScale()
    {
        if (dancing != 2 || loaders == null || loaders.Length <= 0)
            return;
        // The int overload of Random.Range excludes its maximum. With 5 loaders the index moves
        // ahead 1 to 3 places, so the same loader is never picked twice in a row.
        index = (index + UnityEngine.Random.Range(1, loaders.Length - 1)) % loaders.Length;
        loaders[index].SetScale(time: 2f, scaled: scaled_Scale[index], dance_value: 2);
    }
}
