/*
 * Maps a draggable button's x position along a bar to a setting and back. Start measures the bar's
 * world-space ends from its renderer bounds and places the button from the stored preference.
 * Update keeps the button between those ends while dragging is set. SetNewValue converts the
 * position to a value, saves it to PlayerPrefs, applies it and clears dragging. The mode decides
 * which setting is handled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Slider : MonoBehaviour 
{	
	public GameObject sliderBar;
	public GameObject sliderButton;
	public SliderMode sliderMode;
	public TextMesh valueText;

	/// <summary>
	/// The output range that the bar's fraction is mapped to in SetNewValue.
	/// </summary>
	public Vector2 range = new Vector2(0f, 1f);

	/// <summary>
	/// Kept out of serialization; set from outside while the button is held and cleared by
	/// SetNewValue.
	/// </summary>
	[System.NonSerialized]
	public bool dragging;

	private float xMin;
	private float xMax;

	public enum SliderMode {
		music,
		sound,
		graphics,
		traffic,
		fx
	}

	void Start () 
	{
		// The bar's ends are its centre x plus or minus half its rendered width: a bar at x 0 with
		// width 4 spans -2 to 2.
		xMin = sliderBar.transform.position.x -  sliderBar.GetComponent<Renderer>().bounds.size.x / 2f;
		xMax = sliderBar.transform.position.x +  sliderBar.GetComponent<Renderer>().bounds.size.x / 2f;

		UpdateSlider ();
	}

	void Update () 
	{
		if (dragging) 
		{
			if (sliderButton.transform.position.x < xMin) {
				sliderButton.transform.position = new Vector3 (xMin, sliderButton.transform.position.y, sliderButton.transform.position.z);
			} else if (sliderButton.transform.position.x > xMax) {
				sliderButton.transform.position = new Vector3 (xMax, sliderButton.transform.position.y, sliderButton.transform.position.z);
			}
			// The fx slider acts as a toggle: the button snaps to whichever end is on its side of
			// the middle.
			if (sliderMode == SliderMode.fx)
			{
				var middleX = (xMin + xMax) / 2;
				if (sliderButton.transform.position.x > middleX) {
					sliderButton.transform.position = new Vector3 (xMax, sliderButton.transform.position.y, sliderButton.transform.position.z);
				} else {
					sliderButton.transform.position = new Vector3 (xMin, sliderButton.transform.position.y, sliderButton.transform.position.z);
				}
			}
		}

	}

	public void SetNewValue()
	{
		float scale = xMax - xMin;
		float amount;

		// Takes the fraction along the bar, then maps it to range: with ends -2 and 2 and the
		// button at 1, the fraction is 0.75, and range (0, 10) gives 7.5.
		amount = (sliderButton.transform.position.x - xMin) / scale;
		amount = range.x + ((range.y - range.x) * amount);

		if(sliderMode == SliderMode.music)
		{
			PlayerPrefs.SetFloat("musicValue", amount);
			SoundManager.instance.SetMusicVolume(amount);
		}
		else if(sliderMode == SliderMode.sound)
		{
			PlayerPrefs.SetFloat("soundValue", amount);
			SoundManager.instance.SetSoundVolume(amount);

			if(EngineSoundController.instance != null)
				EngineSoundController.instance.SetVolume(amount);
		}
		else if(sliderMode == SliderMode.graphics)
		{
			// Graphics snaps to thirds: the button moves to the matching stop and quality levels
			// 0, 2 or 4 are applied, while the stored index is 0, 1 or 2.
			if(amount <= 0.33f)
			{
				sliderButton.transform.position = new Vector3(xMin, sliderButton.transform.position.y, sliderButton.transform.position.z);
                QualitySettings.SetQualityLevel(0, false);
				PlayerPrefs.SetInt("graphics", 0);
			}
			else if(amount <= 0.66f)
			{
				sliderButton.transform.position = new Vector3((xMin+xMax) / 2f, sliderButton.transform.position.y, sliderButton.transform.position.z);
                QualitySettings.SetQualityLevel(2, false);
				PlayerPrefs.SetInt("graphics", 1);
			}
			else
			{
				sliderButton.transform.position = new Vector3(xMax, sliderButton.transform.position.y, sliderButton.transform.position.z);
                QualitySettings.SetQualityLevel(4, false);
				PlayerPrefs.SetInt("graphics", 2);
			}
		}
		else if(sliderMode == SliderMode.traffic)
		{
			PlayerPrefs.SetFloat("traffic", amount);
			// P0 shows a whole percentage, so 0.5 displays as 50 percent.
			valueText.text = amount.ToString("P0");
		}
		else if(sliderMode == SliderMode.fx)
		{
			// With the default range this rounds to 0 or 1, which is stored as the enabled flag.
			amount = Mathf.RoundToInt(amount);
			PlayerPrefs.SetInt("fxEnabled", (int)amount);

			if (valueText) valueText.text = amount.ToString("P0");

			// Weather effects are refreshed only outside the MainMenu scene.
			if (WeatherController.instance)
				if (SceneManager.GetActiveScene().name != "MainMenu")
					WeatherController.instance.UpdateFxSettings();
		}

		dragging = false;
	}

	void UpdateSlider()
	{
		// Stored music, sound and traffic values are used directly as a fraction of the bar width,
		// with 0.5 as the default.
		float xPos = xMin;
		
		if(sliderMode == SliderMode.music)
		{
			xPos += (xMax - xMin) * PlayerPrefs.GetFloat("musicValue", 0.5f);
		}
		else if(sliderMode == SliderMode.sound)
		{
			xPos += (xMax - xMin) * PlayerPrefs.GetFloat("soundValue", 0.5f);
		}
		else if(sliderMode == SliderMode.graphics)
		{
			int graphics = PlayerPrefs.GetInt("graphics", 0);

			// Any graphics index other than 0, 1 or 2 leaves the button at the left end.
			if(graphics == 0)
				xPos = xMin;
			else if(graphics == 1)
				xPos = (xMin + xMax) / 2f;
			else if(graphics == 2)
				xPos =  xMax;
		}
		else if(sliderMode == SliderMode.traffic)
		{
			xPos += (xMax - xMin) * PlayerPrefs.GetFloat("traffic", 0.5f);
		}
		else if(sliderMode == SliderMode.fx)
		{
			int on = 1;
			// Effects default to on, so a missing key places the button at the right end.
			int fxEnabled = PlayerPrefs.GetInt("fxEnabled", on);
			switch (fxEnabled)
			{
				case 0:
					xPos = xMin;
					break;

				case 1:
					xPos = xMax;
					break;

			}
		}
			
		Vector3 tempPos = sliderButton.transform.position;
		tempPos.x = xPos;
		sliderButton.transform.position = tempPos;
	}
}
