/*
 * Runs the garage screen, where the player browses cars, previews and buys paint colors and
 * decals, buys cars and buys upgrades. Each enable starts StartGarage, which lays out the color
 * buttons, waits for tuning data and calls SelectCar. SelectCar spawns the car model, applies the
 * saved color, decal and decal color, and refreshes every panel, price and button. Tab methods
 * switch panels and store the open tab in the static currentPurchaseType. Purchases run from a Try
 * method, through a popup whose confirm callback is the matching Buy method, which debits the
 * balance and saves to CarsData.carsInfo. The selected* indices hold what is being previewed,
 * while currentColor and currentDecal hold the owned choice that SelectLastColor and
 * SelectLastDecal fall back to.
 */
using UnityEngine;
using System.Collections;

public class GarageController : MonoBehaviour 
{
	/// <summary>
	/// Tab button state: Select shows the big label and the plain highlight and hides the small
	/// label; Unselect does the opposite, so exactly one of the two labels is visible.
	/// </summary>
	[System.Serializable]
	public class GarageModeButton 
	{
		public GameObject smallText;

		public GameObject bigText;

		public GameObject plain;

		public void Select()
		{
			smallText.SetActive(false); 
			bigText.SetActive(true);

			plain.SetActive(true);
		}

		public void Unselect()
		{
			smallText.SetActive(true); 
			bigText.SetActive(false);

			plain.SetActive(false);
		}
	}

	public GameObject decalsPanel;

	public GameObject upgrade;

	public GameObject buttonNext;

	public GameObject buttonPrevious;

	public GameObject purchaseBar;

	public GameObject buttonPlay;

	public GameObject buttonBuy;

	public GameObject lockedObject;

	public GameObject colorBorder;

	public GameObject colors;

	public GarageModeButton buttonTiresSelected;

	public GarageModeButton buttonColorsSelected;

	public GarageModeButton buttonUpgradeSelected;

	/// <summary>
	/// Array position is the color id: SelectColor and BuyColor index the car's paintColors,
	/// specularColors and owned colors flags with the same position.
	/// </summary>
	public ColorButton[] colorButtons;

	public SpriteRenderer SR_DecalColor;
	public SpriteRenderer SR_Decal;

	public UpgradeButton buttonSpeedUpgrade;

	public UpgradeButton buttonLifeUpgrade;

	public UpgradeButton buttonBrakeUpgrade;

	public StatisticBar barSpeed;
	public StatisticBar barSteering;
	public StatisticBar barBrake;

	public TextMesh carPrice;
	public TextMesh carPricePremium;

	/// <summary>
	/// Extra gap added to the fixed button width of 110 when LocateButtons spaces the color
	/// buttons.
	/// </summary>
	public float buttonDistance;

	public GameObject carsObject;
	public GameObject padlock;

	public Transform carCamera;

	public TextMesh carDisplayName;

	public GameObject decalLock;

	public TextMesh decalPrice;

	/// <summary>
	/// Model spawned by SelectCar; it is destroyed and replaced each time another car is selected.
	/// </summary>
	private GarageCar selectedCar;

	/// <summary>
	/// Static, so the chosen car survives between enables and is shared with CurrentCarInfo; it
	/// also indexes _Pages.
	/// </summary>
	public static int selectedCarIndex = 0;

	/// <summary>
	/// Color being previewed; it may not be owned yet.
	/// </summary>
	private int selectedColorIndex;

	private int selectedDecalIndex;

	private int selectedDecalColorIndex;
    
	/// <summary>
	/// Last owned decal to restore when a preview is abandoned; set from the save in SelectCar and
	/// after a decal purchase.
	/// </summary>
	private int currentDecal;

	/// <summary>
	/// Last owned color to restore when a preview is abandoned; set from the save in SelectCar and
	/// after a color purchase.
	/// </summary>
	private int currentColor;

	/// <summary>
	/// Set before the buy popup opens, because the confirm callback BuyColor() takes no argument
	/// and reads the button from here.
	/// </summary>
	private ColorButton colorToBuy;

	private DecalButton decalToBuy;

	/// <summary>
	/// Static, so the last open tab is restored by StartGarage and by every SelectCar call.
	/// </summary>
	public static PurchaseType currentPurchaseType;
	public enum PurchaseType
	{
		upgrade = 0,
		colors = 1,
		tire = 2,
		decals = 3
	};

	[SerializeField] private Sprite _ActivePage;
	[SerializeField] private Sprite _InactivePage;
	/// <summary>
	/// One page indicator per car index; SelectCar swaps the active sprite between the old and new
	/// index, so this needs an entry for every car.
	/// </summary>
	[SerializeField] private SpriteRenderer[] _Pages;
	[SerializeField] private Extras _Extras;
	[SerializeField] private GameObject _spawnedCar;
	[SerializeField] private GameObject _buyHardButton;
	[SerializeField] Transform _positionIfOneAvailable;

	Vector3 _startCarPricePos;
	Vector3 _startCarPricePremiumPos;
	[SerializeField] Transform _carPriceParent;
	[SerializeField] Transform _carPricePremiumParent;

	/// <summary>
	/// Keeps the editor positions of both price groups so SetBuyButtonsPositions can reset them
	/// before moving one of them.
	/// </summary>
	void Awake()
	{
		_startCarPricePos = _carPriceParent.localPosition;
		_startCarPricePremiumPos = _carPricePremiumParent.localPosition;
	}

	void OnEnable()
	{
		_spawnedCar.SetActive(true);
		// Setup runs again on every enable, so the car and panels are rebuilt from saved data each
		// time the garage opens.
		StartCoroutine("StartGarage");
	}

	void OnDisable()
	{
		_spawnedCar.SetActive(false);
	}

	IEnumerator StartGarage()
	{
		LocateButtons();

		// SelectCar reads prices, power and upgrade counts from InGameTSVManager, so it must wait
		// until that data has loaded.
		yield return new WaitUntil(()=> InGameTSVManager.instance.IsSteeringDataReady);
		
		// The saved index is clamped into range, e.g. a saved 7 with 5 cars becomes 4; a missing
		// key gives 0.
		SelectCar(Mathf.Clamp(PlayerPrefs.GetInt("car"),0,CarsData.carsInfo.Length-1));

		if(currentPurchaseType == PurchaseType.upgrade)
			ShowUpgrade();
		else if(currentPurchaseType == PurchaseType.decals)
			ShowDecals();
		else if(currentPurchaseType == PurchaseType.colors)
			ShowColors();
	}

	private void LocateButtons()
	{
		// Centers the row around the screen center with a step of 110 plus buttonDistance.
		// Example: 4 buttons, gap 10, center 0 gives a start of -240 and positions -240, -120, 0
		// and 120; a single button stays at the center. Only x changes.
		float x = TouchManager.instance.center.x;

		if(colorButtons.Length > 1)
		{
			x -= colorButtons.Length*0.5f * (110+buttonDistance);
		}

		for(int i = 0; i < colorButtons.Length; i++)
		{
			colorButtons[i].transform.position = new Vector3(x, colorButtons[i].transform.position.y, colorButtons[i].transform.position.z);

			x += 110+buttonDistance;
		}
	}

	void ShowColors()
	{
		Adunion4Unity.Instance.HiddenVideoIcon();
		if(!colors.activeInHierarchy)
		{
			buttonTiresSelected.Unselect();
		}

		buttonColorsSelected.Select();
		buttonUpgradeSelected.Unselect();

		// The color panel is shown only for an owned car.
		colors.SetActive(CarsData.carsInfo[selectedCarIndex].available);

		currentPurchaseType = PurchaseType.colors;

		decalsPanel.SetActive(false);
		upgrade.SetActive(false);
	}

	void ShowDecals()
	{
		Adunion4Unity.Instance.HiddenVideoIcon();
		buttonTiresSelected.Select();
		buttonColorsSelected.Unselect();
		buttonUpgradeSelected.Unselect();

		colors.SetActive(false);
		upgrade.SetActive(false);

		decalsPanel.SetActive(CarsData.carsInfo[selectedCarIndex].available);

		// When the previewed decal is owned it becomes the fallback used by SelectLastDecal.
		if(CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex])
		{
			currentDecal = selectedDecalIndex;
		}

		currentPurchaseType = PurchaseType.decals;
	}

	public void ShowUpgrade()
	{
		Adunion4Unity.Instance.LogPlusPlusPlus("GarageController.ShowUpgrade");
		Adunion4Unity.Instance.showLevelUpIcon();
		// Leaving the customization tabs drops any unbought preview by restoring the last owned
		// decal and color.
		SelectLastDecal();
		SelectLastColor();

		buttonTiresSelected.Unselect();
		buttonColorsSelected.Unselect();
		buttonUpgradeSelected.Select();

		colors.SetActive(false);
		decalsPanel.SetActive(false);

		// The upgrade panel is shown only for an owned car.
		upgrade.SetActive(CarsData.carsInfo[selectedCarIndex].available);

		currentPurchaseType = PurchaseType.upgrade;
	}
	#region ACTIONS

	/// <summary>
	/// First tap on a different color only previews it (buy is false, so nothing is saved). A
	/// second tap on the same color opens the confirm popup, or a top-up popup with the shortfall:
	/// price 500 with balance 320 asks for 180. Cancel restores the last owned color.
	/// </summary>
	public void BuyColor(ColorButton colorButton)
	{
		if(selectedColorIndex != colorButton.id)
		{
			SelectColor(colorButton.id, false);
			return;
		}

		colorToBuy = colorButton;

		if(ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= colorButton.price)
		{
			MenuController.instance.ShowBuyPopup(Translations.Get("buy_color") , colorButton.price, BuyColor, SelectLastColor, ShopManager.CurrencyType.soft);
		}
		else
		{
			int missingSoft = colorButton.price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
			MenuController.instance.ShowBuyMoneyPopup(missingSoft, ShopManager.CurrencyType.soft, SelectLastColor);
		}
	}

	public void BuyColor()
	{
		// Because of the short-circuit, DebitBalance runs only when the color is not already
		// owned.
		if(!CarsData.carsInfo[selectedCarIndex].colors[selectedColorIndex] && ShopManager.instance.DebitBalance(colorToBuy.price,ShopManager.CurrencyType.soft) && colorToBuy.price != 0)
		{
			// The owned flag is set at the button's position in colorButtons, which must match the
			// car's colors array.
			int index = System.Array.IndexOf(colorButtons, colorToBuy);

			CarsData.carsInfo[selectedCarIndex].colors[index] = true;
			currentColor = index;

			CarsData.carsInfo[selectedCarIndex].Save();

			// SelectColor with the default buy argument also saves this color as the car's chosen
			// color.
			SelectColor(index);
			MenuController.instance.UpdateMoney();
			colorToBuy.SetAvailable(true);

			PlayerLevelManager.Instance.AddExpForColorBuy(selectedCarIndex);
		}
	}

	/// <summary>
	/// Special cars ignore all color changes. The border moves onto the chosen button, and the
	/// material's _Color and _SpecColor come from the car's arrays at the same index. Reading
	/// renderer.material gives that renderer its own material instance.
	/// </summary>
	public void SelectColor(int colorIndex, bool buy = true)
	{
		if(selectedCar.special) return;

		this.selectedColorIndex = colorIndex;

		colorBorder.transform.position = new Vector3(colorButtons[selectedColorIndex].transform.position.x, colorButtons[selectedColorIndex].transform.position.y, colorButtons[selectedColorIndex].transform.position.z);

		if(buy) 
		{
			CarsData.carsInfo[selectedCarIndex].color = selectedColorIndex;
			CarsData.carsInfo[selectedCarIndex].Save();
		}

		selectedCar.renderer.material.SetColor("_Color", CarsData.instance.cars[selectedCarIndex].paintColors[selectedColorIndex]);
		selectedCar.renderer.material.SetColor("_SpecColor", CarsData.instance.cars[selectedCarIndex].specularColors[selectedColorIndex]);
		ShowBuyPlayButton();
	}

	/// <summary>
	/// Same as the index overload but always saves the choice. The button must be one of
	/// colorButtons, because IndexOf returns -1 otherwise.
	/// </summary>
	public void SelectColor(ColorButton colorButton)
	{
		if(selectedCar.special) return;

		selectedColorIndex = System.Array.IndexOf(colorButtons, colorButton);

		colorBorder.transform.position = new Vector3(colorButtons[selectedColorIndex].transform.position.x, colorButtons[selectedColorIndex].transform.position.y, colorButtons[selectedColorIndex].transform.position.z);

		CarsData.carsInfo[selectedCarIndex].color = selectedColorIndex;

		CarsData.carsInfo[selectedCarIndex].Save();

		ShowBuyPlayButton();

		selectedCar.renderer.material.SetColor("_Color", CarsData.instance.cars[selectedCarIndex].paintColors[selectedColorIndex]);
		selectedCar.renderer.material.SetColor("_SpecColor", CarsData.instance.cars[selectedCarIndex].specularColors[selectedColorIndex]);
	}

	void TryUpgradeSpeed()
	{
		// Buying is offered only while the speed level is below the number of speed upgrades
		// defined for this car.
		if(CarsData.carsInfo[selectedCarIndex].speed < InGameTSVManager.instance.GetSpeedUpgradesCount(selectedCarIndex))
		{
			// The current level is passed as the index of the next upgrade's price, e.g. level 0
			// gives the price of the first upgrade.
			int price = InGameTSVManager.instance.GetSpeedUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
			
			if(ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= price)
			{
				MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_confirmUpgradeSpeed"), price, UpgradeSpeed, null, ShopManager.CurrencyType.soft );
			}
			else
			{
				int missingSoft = price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
				MenuController.instance.ShowBuyMoneyPopup(missingSoft, ShopManager.CurrencyType.soft);
			}
		}
	}

	public string ItemName(string suffix)
	{
		// Builds an id from the index, the car info name and the 1-based index, e.g. index 2, name
		// "bike", suffix "_x" gives "2_bike_3_x".
		return string.Format("{0}_{1}_{2}{3}", selectedCarIndex, CurrentCarInfo.name, selectedCarIndex+1, suffix);
	}

	void UpgradeSpeed()
	{
		// The price is read again at confirm time, and the level rises only if the debit succeeds.
		int price = InGameTSVManager.instance.GetSpeedUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
		
		if(ShopManager.instance.DebitBalance(price, ShopManager.CurrencyType.soft))
		{
			MenuController.instance.UpdateMoney();
			CarsData.carsInfo[selectedCarIndex].speed++;
			CarsData.carsInfo[selectedCarIndex].Save();
			
			UpdateUpgradeButtons();
			UpdateStatistic();

			PlayerLevelManager.Instance.AddExpForSpeedUpgrade(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
		}
	}

	/// <summary>
	/// Extra time is paid in hard currency, unlike speed.
	/// </summary>
	void TryUpgradeExtraTime()
	{
		if(CarsData.carsInfo[selectedCarIndex].extraTime < InGameTSVManager.instance.GetExtraTimeUpgradesCount(selectedCarIndex))
		{
			int price = InGameTSVManager.instance.GetExtraTimePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].extraTime);
			
			if(ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= price)
			{
				MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_confirmUpgradeExtraTime"), price, UpgradeExtraTime, null, ShopManager.CurrencyType.hard );
			}
			else
			{
				int missingSoft = price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
				MenuController.instance.ShowBuyMoneyPopup(missingSoft, ShopManager.CurrencyType.hard);
			}
		}
	}

	void UpgradeExtraTime()
	{
		int price = InGameTSVManager.instance.GetExtraTimePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].extraTime);
		
		if(ShopManager.instance.DebitBalance(price, ShopManager.CurrencyType.hard))
		{
			MenuController.instance.UpdateMoney();
			UpgradeExtraTimeSelectedCar();
		}
	}

	/// <summary>
	/// Raises the level without charging; BuyCarPremium also calls it to grant a free level.
	/// </summary>
	void UpgradeExtraTimeSelectedCar()
	{
		CarsData.carsInfo[selectedCarIndex].extraTime++;
		CarsData.carsInfo[selectedCarIndex].Save();
		
		UpdateUpgradeButtons();
		UpdateStatistic();

		PlayerLevelManager.Instance.AddExpForExtraTimeUpgrade(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].extraTime);
	}


	void TryUpgradeLives()
	{
		// totalLives may reach the upgrade count plus one, e.g. with 3 upgrades buying is offered
		// while totalLives is below 4. The price is looked up by lives, not totalLives.
		if(CarsData.carsInfo[selectedCarIndex].totalLives < InGameTSVManager.instance.GetLivesUpgradesCount(selectedCarIndex) + 1)
		{
			int price = InGameTSVManager.instance.GetLifePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].lives);

			if(ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= price)
			{
				MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_confirmUpgradeExtraLife"), price, UpgradeLives, null, ShopManager.CurrencyType.hard );
			}
			else
			{
				int missingSoft = price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
				MenuController.instance.ShowBuyMoneyPopup(missingSoft, ShopManager.CurrencyType.hard);
			}
		}
	}

	void UpgradeLives()
	{
		int price = InGameTSVManager.instance.GetLifePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].lives);

		if(ShopManager.instance.DebitBalance(price, ShopManager.CurrencyType.hard))
		{
			MenuController.instance.UpdateMoney();

			UpgradeLivesSelectedCar();
		}
	}

	/// <summary>
	/// Both counters rise together; _Extras is refreshed because it shows values that depend on
	/// them.
	/// </summary>
	void UpgradeLivesSelectedCar()
	{
		CarsData.carsInfo[selectedCarIndex].lives++;
		CarsData.carsInfo[selectedCarIndex].totalLives++;
		CarsData.carsInfo[selectedCarIndex].Save();
		
		UpdateUpgradeButtons();
		UpdateStatistic();
		_Extras.UpdateFields();

		PlayerLevelManager.Instance.AddExpForExtraLifeUpgrade(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].lives);
	}

	void NextCar()
	{
		int newIndex = selectedCarIndex + 1;

		// Previews are reverted before switching, so the outgoing car keeps an owned color and
		// decal in its save.
		SelectLastDecal();
		SelectLastColor();
		
		// Wraps around, e.g. with 5 cars index 4 goes to 0.
		if(newIndex >= CarsData.carsInfo.Length)
		{
			newIndex = 0;
		}
		
		SelectCar(newIndex);
	}

	void PreviousCar()
	{
		int newIndex = selectedCarIndex - 1;

		SelectLastDecal();
		SelectLastColor();

		// Wraps around, e.g. index 0 goes to the last car.
		if(newIndex < 0)
		{
			newIndex = CarsData.carsInfo.Length - 1;
		}
		
		SelectCar(newIndex);
	}

	/// <summary>
	/// Order matters here: the old model is destroyed first, and the page sprites use the old
	/// selectedCarIndex before it is overwritten. The saved color, decal and decal color are
	/// applied before the tab, lock and price UI are refreshed, and the index is saved to
	/// PlayerPrefs at the end.
	/// </summary>
	public void SelectCar(int index)
	{
		if(selectedCar != null)
		{
			Destroy(selectedCar.gameObject);
			// Frees assets no longer referenced now that the previous model is gone.
			Resources.UnloadUnusedAssets();
		}

		_Pages[selectedCarIndex].sprite = _InactivePage;
		_Pages[index].sprite = _ActivePage;

		selectedCarIndex = index;

		// The format gets the display name, the power at the saved speed level, the base power at
		// level 0 and the maximum power.
		carDisplayName.text = string.Format(Translations.Get("info_motocycle_power"), CarsData.instance.cars[index].displayName,
                                            InGameTSVManager.instance.GetCarPower(index, CurrentCarInfo.speed), InGameTSVManager.instance.GetCarPower(index, 0),
                                            InGameTSVManager.instance.GetCarMaxPower(index));

		string resourcePath = "Garage/";
		resourcePath += CarsData.instance.cars[index].name;

		// The prefab is loaded from Resources under Garage/ plus the car name and must carry a
		// GarageCar component.
		GameObject newCar = Instantiate(Resources.Load<GameObject>(resourcePath));
		this.selectedCar = newCar.GetComponent<GarageCar>();
		selectedCar.transform.parent = carsObject.transform;
		selectedCar.transform.localEulerAngles = new Vector3(0,0,0);
		selectedCar.transform.localPosition = Vector3.zero;

		currentColor = CarsData.carsInfo[index].color;
		selectedDecalIndex = CarsData.carsInfo[index].decal;
		currentDecal = selectedDecalIndex;
		
		selectedDecalColorIndex = CarsData.carsInfo[index].decalColor;
		
		// Goes through the saving path of SelectColor, so the stored color is written back.
		SelectColor(currentColor);
		SelectDecal();
		SelectDecalColor();

		if(currentPurchaseType == PurchaseType.upgrade)
			ShowUpgrade();
		else if(currentPurchaseType == PurchaseType.colors)
			ShowColors();
		else if(currentPurchaseType == PurchaseType.decals)
			ShowDecals();

		// Purchase bar, locked overlay and padlock all follow the car's available flag.
		purchaseBar.SetActive(CarsData.carsInfo[index].available);

		lockedObject.SetActive(!CarsData.carsInfo[index].available);

		padlock.SetActive(!CarsData.carsInfo[index].available);

		int _carPrice = InGameTSVManager.instance.GetCarPrice(index);
		int _carPricePremium = InGameTSVManager.instance.GetCarPremiumPrice(index);

		SetBuyButtonsPositions(_carPrice, _carPricePremium);
		carPrice.text = _carPrice.ToString();
		carPricePremium.text = _carPricePremium.ToString();

		UpdateColorButtons();
		UpdateUpgradeButtons();
		UpdateStatistic();
		_Extras.UpdateFields();
		ShowBuyPlayButton();

		PlayerPrefs.SetInt("car", index);
	}

	/// <summary>
	/// Both price groups start at their saved positions and are shown. When only one price is
	/// positive, that group moves to the single-button spot and the other is hidden: soft 0 with
	/// premium 50 shows only the premium price. When both or neither are positive, both stay where
	/// they are.
	/// </summary>
	void SetBuyButtonsPositions(int _carPrice, int _carPricePremium)
	{
		_carPriceParent.localPosition = _startCarPricePos;
		_carPricePremiumParent.localPosition = _startCarPricePremiumPos;

		_carPriceParent.gameObject.SetActive(true);
		_carPricePremiumParent.gameObject.SetActive(true);

		if(_carPrice <= 0 && _carPricePremium > 0)
		{
			_carPricePremiumParent.localPosition = _positionIfOneAvailable.localPosition;
			_carPriceParent.gameObject.SetActive(false);
		}
		else if(_carPricePremium <= 0 && _carPrice > 0)
		{
			_carPriceParent.localPosition = _positionIfOneAvailable.localPosition;
			_carPricePremiumParent.gameObject.SetActive(false);
		}
	}

	void NextDecalColor()
	{
		// Steps forward with wrap; decal colors have no ownership check and every pick is saved at
		// once.
		this.selectedDecalColorIndex ++;
		
		if(selectedDecalColorIndex >= CarsData.instance.cars[selectedCarIndex].decalsColors.Length)
		{
			selectedDecalColorIndex = 0;
		}
		
		SelectDecalColor();
	}
	
	void PreviousDecalColor()
	{
		this.selectedDecalColorIndex --;
		
		if(selectedDecalColorIndex < 0)
		{
			selectedDecalColorIndex = CarsData.instance.cars[selectedCarIndex].decalsColors.Length - 1;
		}
		
		SelectDecalColor();
	}

	void SelectDecalColor()
	{
		// Sets the shader decal tint and the preview swatch, then saves the index.
		selectedCar.renderer.material.SetColor("_DecalColor", CarsData.instance.cars[selectedCarIndex].decalsColors[selectedDecalColorIndex]);
		SR_DecalColor.color = CarsData.instance.cars[selectedCarIndex].decalsColors[selectedDecalColorIndex];
		CarsData.carsInfo[selectedCarIndex].decalColor = selectedDecalColorIndex;
		CarsData.carsInfo[selectedCarIndex].Save();
	}

	/// <summary>
	/// Steps through decals with wrap; the preview may land on an unowned decal, which SelectDecal
	/// still saves until SelectLastDecal restores an owned one.
	/// </summary>
	void NextDecal()
	{
		this.selectedDecalIndex ++;
		
		if(selectedDecalIndex >= CarsData.instance.cars[selectedCarIndex].decals.Length)
		{
			selectedDecalIndex = 0;
		}
		
		SelectDecal();
	}
	
	void PreviousDecal()
	{
		this.selectedDecalIndex --;
		
		if(selectedDecalIndex < 0)
		{
			selectedDecalIndex = CarsData.instance.cars[selectedCarIndex].decals.Length - 1;
		}
		
		SelectDecal();
	}

	void SelectDecal()
	{
		// Applies the decal texture and icon, saves the index, then updates Play or Buy for the
		// new preview.
		selectedCar.renderer.material.SetTexture("_Decal", CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].DecalTexture);
		SR_Decal.sprite = CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].DecalIcon;
		CarsData.carsInfo[selectedCarIndex].decal = selectedDecalIndex;
		CarsData.carsInfo[selectedCarIndex].Save();

		ShowBuyPlayButton();
	}

	void SelectLastDecal()
	{
		// Falls back to the last owned decal, or to 0 when currentDecal is not owned, e.g. an
		// unowned currentDecal of 3 gives 0.
		this.selectedDecalIndex = CarsData.carsInfo[selectedCarIndex].decals[currentDecal] ? currentDecal : 0;
		SelectDecal();
	}

	void SelectLastColor()
	{
		// Falls back to the last owned color, or to 0 when currentColor is not owned, then saves
		// it through SelectColor.
		this.selectedColorIndex = CarsData.carsInfo[selectedCarIndex].colors[currentColor] ? currentColor : 0;
		SelectColor(selectedColorIndex);
	}

	void ShowBuyPlayButton()
	{
		// An item counts as available when owned or when its price is 0. The decal is checked
		// first, so its price and lock show whenever it is locked; a locked color shows only the
		// Buy button. Play appears only when both are available and the car is owned.
		bool decalAvailable = CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex] || CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price == 0;
		bool colorAvailable = CarsData.carsInfo[selectedCarIndex].colors[selectedColorIndex] || colorButtons[selectedColorIndex].price == 0;

		if(!decalAvailable)
		{
			decalPrice.text = CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price.ToString();
			decalLock.SetActive(true);
			buttonPlay.SetActive(false);
			buttonBuy.SetActive(true);
		}
		else if(!colorAvailable)
		{
			decalLock.SetActive(false);
			buttonPlay.SetActive(false);
			buttonBuy.SetActive(true);
		}
		else 
		{ 
			buttonPlay.SetActive(CarsData.carsInfo[selectedCarIndex].available);
			buttonBuy.SetActive(false);
			decalLock.SetActive(false);
		}
	}

	void TryBuyingDecal()
	{
		// Decals are paid in soft currency; the cancel callback only applies to the confirm popup
		// here.
		if(ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price)
		{
			MenuController.instance.ShowBuyPopup(Translations.Get("buy_decal"), CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price, BuyDecal, SelectLastDecal, ShopManager.CurrencyType.soft);
		}
		else
		{
			int missingSoft = CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
			MenuController.instance.ShowBuyMoneyPopup(missingSoft, ShopManager.CurrencyType.soft);
		}
	}

	void TryBuyingDecalAndColor()
	{
		// Only ownership flags are checked here; the combined price covers just the parts not
		// owned.
		bool decalAvailable = CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex];
		bool colorAvailable = CarsData.carsInfo[selectedCarIndex].colors[selectedColorIndex];

		// Cancel undoes only the unowned parts. Example: unowned decal 300 with an owned color
		// gives a total of 300 and a cancel that runs only SelectLastDecal.
		System.Action onCancel = null;

		if(!colorAvailable)
		{
			onCancel += SelectLastColor;
		}

		if(!decalAvailable)
		{
			onCancel += SelectLastDecal;
		}

		int totalPrice = (!decalAvailable ? CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price : 0) + (!colorAvailable ? colorButtons[selectedColorIndex].price : 0);

		string buyMessage = "buy ";

		if(!colorAvailable && !decalAvailable)
		{
			buyMessage += "this\n decal and color";
		}
		else if(!colorAvailable)
		{
			buyMessage = Translations.Get("buy_color");
		}
		else if(!decalAvailable)
		{
			buyMessage = Translations.Get("buy_decal");
		}

		if(ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= totalPrice)
		{
			//	mostrar popup compra
			MenuController.instance.ShowBuyPopup(buyMessage, totalPrice, BuyDecalAndColor, onCancel, ShopManager.CurrencyType.soft);
		}
		else
		{
			int missingSoft = totalPrice - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
			MenuController.instance.ShowBuyMoneyPopup(missingSoft, ShopManager.CurrencyType.soft, onCancel);
		}
	}

	void BuyDecal()
	{
		// An owned decal yields price 0, so nothing is marked, saved or rewarded for it.
		int price = !CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex] ? CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price : 0;

		if(ShopManager.instance.DebitBalance(price, ShopManager.CurrencyType.soft) && price != 0)
		{
			MenuController.instance.UpdateMoney();
			CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex] = true;
			CarsData.carsInfo[selectedCarIndex].Save();

			// The bought decal becomes the fallback for later reverts.
			currentDecal = selectedDecalIndex;
			ShowBuyPlayButton();

			PlayerLevelManager.Instance.AddExpForDecalBuy(selectedCarIndex);
		}
	}

	void BuyDecalAndColor()
	{
		// Each part debits on its own; colorToBuy is set from the current selection because
		// BuyColor() reads it.
		BuyDecal();
		currentColor = selectedColorIndex;
		colorToBuy = colorButtons[selectedColorIndex];
		BuyColor();
	}

	public void UpdateColorButtons()
	{
		// Loops over the car's color flags, so colorButtons must have at least that many entries.
		for(int i = 0; i < CarsData.carsInfo[selectedCarIndex].colors.Length; i++)
		{
			colorButtons[i].UpdateButton();
		}
	}

	/// <summary>
	/// Each upgrade button locks when its level reaches the maximum; otherwise it shows the next
	/// level (current plus 1) and its price. The brake button shows the extra-time upgrade.
	/// </summary>
	void UpdateUpgradeButtons()
	{
		if(CarsData.carsInfo[selectedCarIndex].speed == InGameTSVManager.instance.GetSpeedUpgradesCount(selectedCarIndex))
		{
			buttonSpeedUpgrade.Lock(true);
		}
		else
		{
			buttonSpeedUpgrade.levelText.text = string.Format(Translations.Get("upgrade_lvl"),CarsData.carsInfo[selectedCarIndex].speed+1);
			buttonSpeedUpgrade.priceText.text = InGameTSVManager.instance.GetSpeedUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed).ToString();
			buttonSpeedUpgrade.Lock(false);
		}

		// Lives use the same cap of upgrade count plus one as TryUpgradeLives.
		if(CarsData.carsInfo[selectedCarIndex].totalLives == InGameTSVManager.instance.GetLivesUpgradesCount(selectedCarIndex) + 1)
		{
			buttonLifeUpgrade.Lock(true);
		}
		else
		{
			buttonLifeUpgrade.levelText.text = string.Format(Translations.Get("upgrade_lvl"),CarsData.carsInfo[selectedCarIndex].lives+1);
			buttonLifeUpgrade.priceText.text = InGameTSVManager.instance.GetLifePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].lives).ToString();
			buttonLifeUpgrade.Lock(false);
		}

		if(CarsData.carsInfo[selectedCarIndex].extraTime == InGameTSVManager.instance.GetExtraTimeUpgradesCount(selectedCarIndex))
		{
			buttonBrakeUpgrade.Lock(true);
		}
		else
		{
			buttonBrakeUpgrade.levelText.text = string.Format(Translations.Get("upgrade_lvl"),CarsData.carsInfo[selectedCarIndex].extraTime+1);
			buttonBrakeUpgrade.priceText.text = InGameTSVManager.instance.GetExtraTimePrice(selectedCarIndex,CarsData.carsInfo[selectedCarIndex].extraTime).ToString();
			buttonBrakeUpgrade.Lock(false);
		}


	}
	private void UpdateStatistic()
	{
		// Bars receive values scaled by fixed divisors, e.g. max velocity 200 times speed mod 1.1
		// gives 220, and 220 / 250 = 0.88.
		float value = InGameTSVManager.instance.GetVelocityCarsMax(selectedCarIndex) * InGameTSVManager.instance.GetCarSpeedMod(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
		barSpeed.SetValue(value  / 250);
		value = InGameTSVManager.instance.GetCarSteering(selectedCarIndex);
		barSteering.SetValue(value / 50);
		value = InGameTSVManager.instance.GetBrakeVelocityMax(selectedCarIndex);
		barBrake.SetValue(value  / 500);
		// The name line is rebuilt because power depends on the speed level just changed.
		carDisplayName.text = string.Format(Translations.Get("info_motocycle_power"), CarsData.instance.cars[selectedCarIndex].displayName,
		                                    InGameTSVManager.instance.GetCarPower(selectedCarIndex, CurrentCarInfo.speed), InGameTSVManager.instance.GetCarPower(selectedCarIndex, 0),
		                                    InGameTSVManager.instance.GetCarMaxPower(selectedCarIndex));
	}

	void TryBuyCar()
	{
        // When FollowsOrder is set, the previous car must be owned; the clamp makes car 0 check
        // its own entry instead of index -1.
        if (InGameTSVManager.instance.FollowsOrder && !CarsData.carsInfo[Mathf.Clamp(selectedCarIndex - 1, 0, CarsData.carsInfo.Length - 1)].available)
        {
            MenuController.instance.ShowOneButtonPopup("You have to unlock previous bikes first", "OK", MenuController.instance.CloseOneButtonPopup);
            return;
        }

        int price = InGameTSVManager.instance.GetCarPrice(selectedCarIndex);

        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= price)
		{
            MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_buyBikeConfirm"), price, BuyCar, null, ShopManager.CurrencyType.soft);
		}
		else
		{
			int missingSoft = price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
			MenuController.instance.ShowBuyMoneyPopup(missingSoft, ShopManager.CurrencyType.soft);
		}
	}

	void TryBuyCarPremium()
	{
        if (InGameTSVManager.instance.FollowsOrder && !CarsData.carsInfo[Mathf.Clamp(selectedCarIndex - 1, 0, CarsData.carsInfo.Length - 1)].available)
        {
            MenuController.instance.ShowOneButtonPopup("You have to unlock previous bikes first", "OK", MenuController.instance.CloseOneButtonPopup);
            return;
        }

        // Premium purchase uses the hard-currency price.
        int price = InGameTSVManager.instance.GetCarPremiumPrice(selectedCarIndex);

        if(ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= price)
		{
            MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_buyBikeConfirm"), price, BuyCarPremium, null, ShopManager.CurrencyType.hard);
		}
		else
		{
			int missingHard = price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
			MenuController.instance.ShowBuyMoneyPopup(missingHard, ShopManager.CurrencyType.hard);
		}
	}

	void BuyCar()
	{
		int price = InGameTSVManager.instance.GetCarPrice(selectedCarIndex);
		
		// The car unlocks only if the debit succeeds; the upgrade tab then opens.
		if(ShopManager.instance.DebitBalance(price, ShopManager.CurrencyType.soft))
		{
			MenuController.instance.UpdateMoney();
			CarsData.carsInfo[selectedCarIndex].available = true;
			CarsData.carsInfo[selectedCarIndex].Save();
			
			UpdateLockGui();
			ShowUpgrade();

			PlayerLevelManager.Instance.AddExpForMotoBuy(selectedCarIndex);
		}
	}

	void BuyCarPremium()
	{
		int price = InGameTSVManager.instance.GetCarPremiumPrice(selectedCarIndex);
		
		if(ShopManager.instance.DebitBalance(price, ShopManager.CurrencyType.hard))
		{
			MenuController.instance.UpdateMoney();
			CarsData.carsInfo[selectedCarIndex].available = true;
			CarsData.carsInfo[selectedCarIndex].Save();
			
			UpdateLockGui();
			ShowUpgrade();

			// A premium purchase also grants one extra-time level and one extra life without
			// charge.
			UpgradeExtraTimeSelectedCar();

			UpgradeLivesSelectedCar();

			PlayerLevelManager.Instance.AddExpForMotoBuy(selectedCarIndex);
		}
	}

	/// <summary>
	/// Switches the screen to the owned-car state without rebuilding the car.
	/// </summary>
	public void UpdateLockGui()
	{
		purchaseBar.SetActive(true); 
		lockedObject.SetActive(false);
		buttonPlay.SetActive(true);

		padlock.SetActive(false);
	}
	#endregion

	public bool RotateCar(Vector2 delta)
	{
		bool result = true;

		// Yaw follows half the horizontal drag, and the per-call roll step is clamped to plus or
		// minus 3 degrees.
		carCamera.Rotate(0,-delta.x/2,Mathf.Clamp(-delta.y/5, -3, 3));

		Vector3 newAngle = carCamera.eulerAngles;

		// eulerAngles returns 0 to 360, so negative angles show up near 360. Roll is kept within
		// 325..360 or 0..3.
		if(newAngle.z > 3 && newAngle.z < 180)
		{
			newAngle.z = 3;
		}
		else if(newAngle.z < 325 && newAngle.z > 180)
		{
			newAngle.z = 325;
		}

		// Yaw is kept within 350..360 or 0..90, e.g. 100 becomes 90. A false return tells the
		// caller the limit was hit.
		if(newAngle.y > 180 && newAngle.y < 350)
		{
			newAngle.y = 350;
			result = false;
		}
		else if(newAngle.y < 180 && newAngle.y > 90)
		{
			newAngle.y = 90;
			result = false;
		}

		// Pitch is copied from the clamped roll before writing the angles back.
		newAngle.x = newAngle.z;
		carCamera.eulerAngles = newAngle;

		return result;
	}

	public void MoveButtons(float xDelta)
	{
	}

	/// <summary>
	/// Not counted in daily race mode. The favourite's race count is read before the current car's
	/// count is incremented. Example: favourite at 5 races and current car going from 5 to 6 makes
	/// the current car the favourite, and the saved name is updated too.
	/// </summary>
	public static void CheckFavouriteCar()
	{
		if(Global.playModeType == Global.PlayModeType.daily_race){ return; }
		
		int newCarIndex = Mathf.Clamp(PlayerPrefs.GetInt("car", 0), 0, CarsData.carsInfo.Length - 1);
		
		int favouriteCarTimesRaced = CarsData.carsInfo[PlayerPrefs.GetInt("favouriteCarIndex",0)].races;
		
		CarsData.carsInfo[newCarIndex].races++;
		
		CarsData.carsInfo[newCarIndex].Save();

		if (favouriteCarTimesRaced < CarsData.carsInfo[newCarIndex].races)
		{
			PlayerPrefs.SetInt("favouriteCarIndex", newCarIndex);
			PlayerPrefs.SetString("favouriteCar",  CarsData.instance.cars[newCarIndex].displayName);
		}
	}
	/// <summary>
	/// Save data for the car at the static selectedCarIndex.
	/// </summary>
	public static CarInfo CurrentCarInfo
	{
		get
		{
			return CarsData.carsInfo[selectedCarIndex];
		}
	}

	/// <summary>
	/// Refreshes upgrade buttons, stat bars and extras after upgrade values change outside the
	/// normal purchase flow.
	/// </summary>
	public void UpdateUIAfterVideo()
	{
		UpdateUpgradeButtons();
		UpdateStatistic();
		_Extras.UpdateFields();
	}
}
