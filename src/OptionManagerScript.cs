/*
 * Edits the graphics and volume options, stored as a serialized OptionClass under the PlayerPrefs
 * key Options. On first run Start saves defaults with every switch on and volume at 1; otherwise
 * it loads the stored object, and in both cases it copies the values to the controls. The handlers
 * change only the object in memory. Back writes it out before returning to MenuScene, so leaving
 * any other way loses the edits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OptionManagerScript : MonoBehaviour {

    public OptionClass options;

    public Toggle ShadowAL;
    public Toggle AntiAli;
    public Toggle Par;
    public Toggle Vol;

    public Scrollbar VolSB;

    // Use this for initialization
    void Start () {

        string optionsString = PlayerPrefs.GetString("Options");

        if(!string.IsNullOrEmpty(optionsString))
        {
            options = Utils.DeserializeFromString<OptionClass>(optionsString);
        }
        else
        {
            options = new OptionClass(true, true, true, true, 1f);
            PlayerPrefs.SetString("Options", Utils.SerializeToString<OptionClass>(options));
        }
        SetUI();
    }

    public void SetUI()
    {
        // Setting isOn and value can raise the controls' change events. If those events call the
        // handlers below, the handlers store the same values back.
        ShadowAL.isOn = options.ShadowAndLighting;
        AntiAli.isOn = options.AntiAliasing;
        Par.isOn = options.Particles;
        Vol.isOn = options.Volume;
        VolSB.value = options.VolumeScrollBar;

    }

    // Update is called once per frame
    void Update () {
		
	}

    public void ShadowAndLighting(bool value)
    {
        options.ShadowAndLighting = value;
    }
    public void AntiAliasing(bool value)
    {
        options.AntiAliasing = value;
    }
    public void Particles(bool value)
    {
        options.Particles = value;
    }
    public void Volume(bool value)
    {
        options.Volume = value;
    }
    public void VolumeScrollBar(float value)
    {
        options.VolumeScrollBar = value;
    }


    public void Back()
    {
        PlayerPrefs.SetString("Options", Utils.SerializeToString<OptionClass>(options));
        SceneManager.LoadScene("MenuScene");
    }
}

public class OptionClass
{
    public bool ShadowAndLighting;
    public bool AntiAliasing;
    public bool Particles;
    public bool Volume;
    public float VolumeScrollBar;

    public OptionClass(bool shadowAndLighting, bool antiAliasing, bool particles, bool volume, float volumeScrollBar)
    {
        ShadowAndLighting = shadowAndLighting;
        AntiAliasing = antiAliasing;
        Particles = particles;
        Volume = volume;
        VolumeScrollBar = volumeScrollBar;
    }

    /// <summary>
    /// Leaves every field at its default, which is false or 0.
    /// </summary>
    public OptionClass()
    {

    }
}
