/*
 * Keeps the SFX and music volume sliders in step with PlayerPrefs. Start restores saved values, or
 * 0.5 when no key exists. The Change methods apply a slider's value to SoundContainer and save it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderManager : MonoBehaviour
{
    [SerializeField] private Slider volumeSlider;
    [SerializeField] private Slider musicSlider;
    void Start()
    {
        if (PlayerPrefs.HasKey("SFXVolume"))
        {
            volumeSlider.value = LoadSFX();
        }
        else
        {
            volumeSlider.value = 0.5f;
        }

        if (PlayerPrefs.HasKey("MusicVolume"))
        {
            musicSlider.value = LoadMusic();
        }
        else
        {
            musicSlider.value = 0.5f;
        }
    }

    public void ChangeSFXVolume()
    {
        SoundContainer.ActiveInstance.SoundVolume(volumeSlider.value);
        SaveSFX();
    }
    float LoadSFX()
    {
        // PlayerPrefs.GetFloat returns 0 for a missing key, which is why Start checks HasKey
        // first.
        return PlayerPrefs.GetFloat("SFXVolume");
    }
    public void SaveSFX()
    {
        PlayerPrefs.SetFloat("SFXVolume", volumeSlider.value);
    }

    public void ChangeMusicVolume()
    {
        SoundContainer.ActiveInstance.MusicVolume(musicSlider.value);
        SaveMusic();
    }
    float LoadMusic()
    {
        return PlayerPrefs.GetFloat("MusicVolume");
    }
    public void SaveMusic()
    {
        PlayerPrefs.SetFloat("MusicVolume", musicSlider.value);
    }
}
