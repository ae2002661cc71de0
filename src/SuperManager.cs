/*
 * Persistent top-level manager built on UpdaterRoot. CustomAwake publishes the instance through
 * ins, keeps it across scene loads, and caches the weather and skill-effect objects, the
 * cloud-buff object and the skybox materials. The lifecycle overrides chain phases: title and
 * intro reset the loading flag and run init, init runs data loading, and reset and land loading
 * continue only after a camera fade. ChangeEvironment saves a day or weather choice and later
 * calls the matching method by name, and those methods switch lights, skybox and effect objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SWS;

public class SuperManager : UpdaterRoot {

	public DataManager dataManager;
	public OptionManager optionManager;

	public static SuperManager ins
	{
		get { return m_Instance; }
	}

	protected static SuperManager m_Instance = null;

    private GameObject objRain;
	private GameObject objSnow;
    private GameObject objRainbow;

    private GameObject objAurora;

	private GameObject objCherry;
	private GameObject objDandelion;
	private GameObject objBuffDandelion;
	[HideInInspector]
    public GameObject objCloudBuff;

	[HideInInspector]
	public GameObject objDayLight = null;
	[HideInInspector]
	public GameObject objNightLight = null;
	[HideInInspector]
	public GameObject objDawnLight = null;

	private Material matDaySkybox;
	private Material matNightSkybox;
	private Material matDawnSkybox;
	private Material currentSkybox;

	private Material matNightHoloween;

	private Light compDayLight;
	private Light compNightLight;
	private Light compDawnLight;

	const int B_V = 54;

    protected override void CustomAwake()
	{
		// ins reads this field, so it returns null before CustomAwake runs.
		m_Instance = this;
		DontDestroyOnLoad(this);

		CameraManager.LoadCamera();
		
		// Effect objects are looked up by child name once. If the parent is missing they stay
		// null, and the weather methods below use them without checks.
		GameObject trWheather = Util.Find_N_ChildGameObj(TR, "Wheather");
		if (trWheather != null)
        {
            objRain = Util.Find_N_Child(trWheather, "Rain");
			objSnow = Util.Find_N_Child(trWheather, "Snow");
			objRainbow = Util.Find_N_Child(trWheather, "Rainbow");
            objAurora = Util.Find_N_Child(trWheather, "Aurora");
        }

		GameObject trSkillEffect = Util.Find_N_ChildGameObj(TR, "SkillEffect");
		if (trSkillEffect != null)
		{
			objCherry = Util.Find_N_Child(trSkillEffect, "CherryBlossoms");
			objDandelion = Util.Find_N_Child(trSkillEffect, "Dandelion");
			objBuffDandelion = Util.Find_N_Child(trSkillEffect, "BuffDandelion");
		}

		// A cloud object assigned in the inspector takes precedence; otherwise it is looked up at
		// ANI_OBJ/CloudBuff.
		if (objCloudBuff == null)
		{
            objCloudBuff = Util.Find_N_ChildGameObj(TR, "ANI_OBJ/CloudBuff");
		}

		if (objCloudBuff != null)
		{
			CustomPathMover _mover = objCloudBuff.transform.GetComponent<CustomPathMover>();
			// A splineMove is converted only when the CustomPathMover is newly added. Its speed
			// moves to the new mover in SPLINE mode, and the splineMove is destroyed immediately
			// rather than at the end of the frame.
			if (_mover == null)
			{
				_mover = objCloudBuff.AddComponent<CustomPathMover>();
				splineMove _spline = objCloudBuff.GetComponent<splineMove>();
				if (_spline != null)
				{
					_mover._type = CustomPathMover.MOVER_TYPE.SPLINE;
					_mover.ChangeSpeed(_spline.speed);
					DestroyImmediate(_spline);
				}
			}
		}

		// The Is…On checks compare RenderSettings.skybox against these exact material instances.
		matDaySkybox = Resources.Load<Material>("Material/LowPolySkyBox_day");
		matNightSkybox = Resources.Load<Material>("Material/LowPolySkyBox_night");
		matDawnSkybox = Resources.Load<Material>("Material/LowPolySkyBox_dawn");

		matNightHoloween = Resources.Load<Material>("Material/LowPolySkybox_Night_Halloween");
	}

	public void SetLightObject(GameObject day, GameObject night, GameObject dawn)
	{
		objDayLight = day;
		objNightLight = night;
		objDawnLight = dawn;

		// Each Light component is fetched only while its cached field is still null; LightSetting
		// works on these cached components.
		if (compDayLight == null)
		{
			compDayLight = objDayLight.GetComponent<Light>();
		}

		if (compNightLight == null)
		{
			compNightLight = objNightLight.GetComponent<Light>();
		}

		if (compDawnLight == null)
		{
			compDawnLight = objDawnLight.GetComponent<Light>();
		}
	}

	public void LightSetting(LightShadows light)
	{
		if (compDayLight != null)
			compDayLight.shadows = light;

		if (compNightLight != null)
			compNightLight.shadows = light;

		if (compDawnLight != null)
			compDawnLight.shadows = light;
	}

	public override void CustomStart(float delta)
	{
		LocalNotification.Start();
		base.CustomStart (delta);

        CustomLoadTemplate(0f);
    }

	public override void CustomLoadTemplate(float delta)
	{
		base.CustomLoadTemplate (delta);
	}

	public override void CustomTitle(float delta)
	{
		// The loading flag is reset to INIT before the base title logic runs, and then init and
		// data loading follow.
		GameScene.Instance.LOADING_FLAG = GameScene.LOADING_STATE.INIT;
		
		base.CustomTitle (delta);
		
		CustomInit(0f);
	}

	public override void CustomIntro(float delta)
	{
		GameScene.Instance.LOADING_FLAG = GameScene.LOADING_STATE.INIT;
		
		base.CustomIntro (delta);
		
		CustomInit(0f);
	}

	public override void CustomInit(float delta)
	{
		base.CustomInit (delta);

		CustomLoadData(0f);
	}

	public override void CustomReset(float delta)
	{
		base.CustomReset (delta);

		// Init restarts only in the fade-out callback, after the 2-second in-game fade.
		CameraManager.Instance.FadeOut(CameraManager.FADE_TYPE.INGAME, 2f, ()=>{
			CustomInit(0f);
		});
	}

	public override void CustomResetGem(float delta)
	{
		base.CustomResetGem (delta);
	}

	public override void CustomLoadData(float delta)
	{
		base.CustomLoadData (delta);
	}
		
	public override void CustomLoadLand(float delta)
	{
		// Time scale is reset to 1 first; the base land loading runs only once the 2-second intro
		// fade finishes.
		Time.timeScale = 1f;
		CameraManager.Instance.FadeOut(CameraManager.FADE_TYPE.INTRO, 2f, ()=>{
			base.CustomLoadLand(delta);
		});
	}

	public override void CustomUpdate(float delta)
	{
		base.CustomUpdate (delta);
	}

	public override void CustomOnAR(float delta)
	{
        // While AR is on, IsDayOn, IsNightOn and IsDawnOn all return false; currentSkybox keeps
        // the choice so CustomOffAR can restore it.
        RenderSettings.skybox = null;
		base.CustomOnAR (delta);
	}

	public override void CustomOffAR(float delta)
	{
		// Nothing is restored if no day, night or dawn method has run yet.
		if(currentSkybox != null)
        {
            RenderSettings.skybox = currentSkybox;
        }		
		
		base.CustomOffAR (delta);
	}
		
	public void ChangeEvironment(string name, bool day = false, bool effect = true, float wait = 1f)
	{
		if (string.IsNullOrEmpty(name))
			return;
		
		// day chooses which saved slot is written. The analytics event fires only when the name
		// differs from the saved one, so repeating a choice logs nothing.
		if (day)
		{
			if(GameScene.Instance.day_saved != name)
			{
				if(name == "NightOn")
				{
					Logger.Log(Logger.EVENT_TYPE.CHANGE_NIGHT);
				}
				else if(name == "DawnOn")
				{
					Logger.Log(Logger.EVENT_TYPE.CHANGE_DAWN);
				}
			}
			GameScene.Instance.day_saved = name;
			SaveData.SaveDay();
		}
		else
		{
			if(GameScene.Instance.weather_saved != name)
			{
				if(name == "RainOn")
				{
					Logger.Log(Logger.EVENT_TYPE.CHANGE_RAINY);
				}
				else if(name == "SnowOn")
				{
					Logger.Log(Logger.EVENT_TYPE.CHANGE_SNOWY);
				}
			}
			GameScene.Instance.weather_saved = name;
			SaveData.SaveWeather();
		}

		if (effect)
		{
			SoundManager.PlayEffect("daytime");
			GameScene.Instance.NoteFullEffect();
		}

		// Invoke calls the parameterless method of this component with exactly this name after
		// wait seconds. For example, ("NightOn", true) plays the effect now and switches to night
		// 1 second later.
		Invoke(name, wait);
	}

	public void DayOn()
	{
		// SetLightObject must have been called first, because the light objects are used without
		// null checks.
		objDayLight.SetActive(true);
		
		Light compLight = objDayLight.GetComponent<Light>();
		if (compLight != null)
			compLight.intensity = 1.0f;
		
		objNightLight.SetActive(false);
		objDawnLight.SetActive(false);
		objAurora.SetActive(false);
		
		LightSwitch.Switch(false);

		currentSkybox = matDaySkybox;
        RenderSettings.skybox = currentSkybox;

		if(IsAuroraOn())
		{
			SunnyDayOn();
		}
    }

	public void NightOn()
	{
		// During the Halloween event, night keeps the day light on at 0.7 intensity with the
		// Halloween skybox and the light switch off, instead of using the night light.
		if (Public_Argument.GET.EVENT_TYPE == Public_Argument.eEVENT.Halloween)
		{
			objDayLight.SetActive(true);
			Light compLight = objDayLight.GetComponent<Light>();
			if (compLight != null)
				compLight.intensity = 0.7f;
			
			objNightLight.SetActive(false);
			objDawnLight.SetActive(false);
			objAurora.SetActive(false);
			
			LightSwitch.Switch(false);

			currentSkybox = RenderSettings.skybox = matNightHoloween;
		}
		else
		{
			objDayLight.SetActive(false);
			objNightLight.SetActive(true);
			objDawnLight.SetActive(false);
			objAurora.SetActive(false);
			
			LightSwitch.Switch(true);

			currentSkybox = RenderSettings.skybox = matNightSkybox;
		}

		// An active rainbow is cleared along with all other weather, which matches RainbowOn
		// refusing to start at night.
		if(IsRainbowOn())
		{
			SunnyDayOn();
		}
    }

    public void DawnOn()
	{
		objDayLight.SetActive(false);
		objNightLight.SetActive(false);
		objDawnLight.SetActive(true);
		objAurora.SetActive(false);
		// Dawn turns off the rainbow and aurora directly and leaves rain or snow as they are.
		objRainbow.SetActive(false);
		
		LightSwitch.Switch(true);

        currentSkybox = RenderSettings.skybox = matDawnSkybox;
	}

	public bool IsDayOn()
	{
		return RenderSettings.skybox == matDaySkybox;
	}

	public bool IsNightOn()
	{
		// During Halloween only the Halloween skybox counts as night.
		if (Public_Argument.GET.EVENT_TYPE == Public_Argument.eEVENT.Halloween)
			return RenderSettings.skybox == matNightHoloween;
		else
			return RenderSettings.skybox == matNightSkybox;
	}

	public bool IsDawnOn()
	{
		return RenderSettings.skybox == matDawnSkybox;
	}

    public void RainOn()
	{
		// Each weather method that goes ahead activates its own object and deactivates the other
		// three.
		objRain.SetActive(true);
		objSnow.SetActive(false);
		objRainbow.SetActive(false);
		objAurora.SetActive(false);
	}

	public void SnowOn()
	{
		objRain.SetActive(false);
		objSnow.SetActive(true);
		objRainbow.SetActive(false);
        objAurora.SetActive(false);
    }

	public void RainbowOn()
	{
		if (IsNightOn()) return;

		objRain.SetActive(false);
		objSnow.SetActive(false);
		objRainbow.SetActive(true);
        objAurora.SetActive(false);
    }

    public void AuroraOn()
    {
        // Aurora is refused during the day, mirroring the rainbow's night rule.
        if (IsDayOn()) return;

        objRain.SetActive(false);
        objSnow.SetActive(false);
        objRainbow.SetActive(false);
        objAurora.SetActive(true);
    }

	public bool IsRainOn()
    {
		return objRain.activeSelf;
	}

	public bool IsSnowOn()
    {
		return objSnow.activeSelf;
	}

	public bool IsRainbowOn()
    {
		return objRainbow.activeSelf;
	}

	public bool IsAuroraOn()
	{
		return objAurora.activeSelf;
	}

	public void SetDandelion(bool show)
	{
		// The skill-effect setters do nothing when their object was not found in CustomAwake.
		if (objDandelion == null)
			return;

		objDandelion.SetActive(show);
	}

	public void DandelionOn()
	{
		SetDandelion(true);
	}

	public void DandelionOff()
	{
		SetDandelion(false);
	}

	public void SetBuffDandelion(bool show)
	{
		if (objBuffDandelion == null)
			return;

		objBuffDandelion.SetActive(show);
	}

	public void BuffDandeliOn()
	{
		SetBuffDandelion(true);
	}

	public void BuffDandelionOff()
	{
		SetBuffDandelion(false);
	}

	public void SetCherry(bool show)
	{
		if (objCherry == null)
			return;

		objCherry.SetActive(show);
	}

	public void CherryOn()
	{
		SetCherry(true);
	}

	public void CherryOff()
	{
		SetCherry(false);
	}

	public void SunnyDayOn()
	{
		Util.SetActive(objSnow, false);
		Util.SetActive(objRain, false);
		Util.SetActive(objAurora, false);
		Util.SetActive(objRainbow, false);
	}

    public void SetCloud(bool show)
    {
        if (show)
        {
            CloudBuffOn();
        }
        else
        {
            CloudBuffOff();
        }
	}

	public void CloudBuffOn()
	{
		// An already visible cloud is not restarted, so a running grow is not reset to zero scale.
		if (IsCloudBuff())
			return;

		// The coroutines are started by string name so that StopCoroutine with the same name can
		// stop them; both are stopped before growing again.
		StopCoroutine("offCloud");
		StopCoroutine("growCloud");
		StartCoroutine("growCloud");
    }

	public void CloudBuffOff()
	{
		// Hides the cloud at once at whatever scale it has reached; the next growCloud resets the
		// scale to zero.
		StopCoroutine("growCloud");
		Util.SetActive(objCloudBuff, false);
    }

    public bool IsCloudBuff()
    {
		return objCloudBuff != null && objCloudBuff.activeSelf;
    }

	IEnumerator growCloud()
    {
		if (objCloudBuff == null)
			yield break;

		objCloudBuff.SetActive(true);
        // Grows from zero in steps of 0.01 every 0.05 s, so about 100 steps bring the scale to
        // roughly 1 in about 5 seconds.
        objCloudBuff.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

		splineMove move = objCloudBuff.GetComponent<splineMove>();
		if (move != null)
		{
			move.pathContainer = LandRoot.GET.GetCloudPath();
		}

		AudioOptionPlayer player = objCloudBuff.GetComponent<AudioOptionPlayer>();
		// An AudioOptionPlayer is added only when none exists, so repeated growth never stacks
		// duplicates.
		if (player == null)
        {
            objCloudBuff.AddComponent<AudioOptionPlayer>();
        }

		for (float i = 0.0f; i < 1f; i += 0.01f)
		{
            objCloudBuff.transform.localScale += new Vector3(0.01f, 0.01f, 0.01f);
			yield return new WaitForSeconds(0.05f);
		}

		yield break;
	}

	IEnumerator offCloud()
	{
		if (objCloudBuff == null)
			yield break;

        // Shrinks from full size in the same 0.01 steps every 0.05 s, then deactivates the object.
        objCloudBuff.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		for (float i = 1f; i > 0.0f; i -= 0.01f)
		{
			objCloudBuff.transform.localScale -= new Vector3(0.01f, 0.01f, 0.01f);
			yield return new WaitForSeconds(0.05f);
		}

		objCloudBuff.SetActive(false);

		yield break;
	}
		
	public void PluginCallBack(string value)
	{
		// Empty values are ignored; any other value is passed to PluginObject's CallbackAction.
		if (string.IsNullOrEmpty(value))
			return;

		PluginObject.GET.CallbackAction(value);
	}
}
