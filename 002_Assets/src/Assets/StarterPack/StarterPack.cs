/*
 * Shows a timed starter-pack offer panel. When enabled, it waits for the pack list, picks an
 * available pack unless one was already shown this session, fills the panel, slides it in and runs
 * a countdown to a shared hide date. The pack, time left and shown flag are static, so they
 * outlive the panel. Hide saves the pack ID to PlayerPrefs and clears the pack, which ends the
 * countdown loop. A purchase-success event, subscribed only while enabled, hides the panel and
 * refreshes money and the garage.
 */
using UnityEngine;
using System.Collections;

public class StarterPack : MonoBehaviour {
	[SerializeField]
	private TextMesh _Timer;
	[SerializeField]
	private SpriteRenderer _CarImage;

	[SerializeField]
	private GameObject _SpeedingBonus;

	[SerializeField]
	private GameObject _NearMissBonus;

	[SerializeField]
	private GameObject _WrongWayBonus;

	[SerializeField]
	private GameObject _ExtraLife;

	[SerializeField]
	private TextMesh _LivesAmount;

	[SerializeField]
	private GameObject _NoAds;

	[SerializeField]
	private GameObject _DoubleCash;

	[SerializeField]
	private GameObject _ExtraCash;

	[SerializeField]
	private TextMesh _CashAmount;

	[SerializeField]
	private TextMesh _CashAmountHard;

	[SerializeField]
	private TextMesh _Price;

	/// <summary>
	/// Hide sets this; while it is true, Check reuses the static _Pack instead of fetching a new
	/// one.
	/// </summary>
	public static bool StarterPackShownThisGameplay;

	private static InGameTSVManager.StarterPack _Pack;

	private static System.TimeSpan _OfferLeftTime;

	private Vector3 _StartPos;

	public static InGameTSVManager.StarterPack CurrentPack{ get{ return _Pack; } }

	void Awake(){
		_StartPos = transform.localPosition;
		StarterPackShownThisGameplay = false;
	}

	void OnEnable(){
		StartCoroutine(Check());
		StarterPackManager.purchaseSuccess += PurchaseSuccess;
	}

	void OnDisable(){
		StarterPackManager.purchaseSuccess -= PurchaseSuccess;
	}

	private IEnumerator Check(){
		while(!InGameTSVManager.instance.IsPackListReady){
			yield return null;
		}
		if(!StarterPackShownThisGameplay){
			_Pack = InGameTSVManager.instance.GetAvailablePack();
		}
		if(_Pack != null){
			UpdateData(_Pack);
			Show();
			StartCoroutine(CountDown());
		}else{
			transform.localPosition = _StartPos;
		}
	}

	private void UpdateData(InGameTSVManager.StarterPack pack){
		_CarImage.sprite = CarsData.instance.cars[pack.CarOrder].carSprite;

		_ExtraLife.SetActive(pack.ExtraLife > 0);
		_LivesAmount.text = pack.ExtraLife.ToString();

		_NoAds.SetActive(pack.NoAds > 0);
		_DoubleCash.SetActive(pack.DoubleCash > 0);
		_ExtraCash.SetActive(pack.CashAmount > 0);
		_CashAmount.text = pack.CashAmount.ToString();
		_CashAmountHard.text = pack.HardAmount.ToString();

		// Reads the static CurrentPack, which is the same pack Check passed in.
		string iapId = string.Format("com.syrivex.and.best_moto_race.iap.{0}", CurrentPack.IAPID);
		_Price.text = ShopManager.instance.GetPrice(iapId);
	}

	public void Show(){
		transform.localPosition = _StartPos;
		// Slides 405 units to the left, easing out over roughly half a second.
		StartCoroutine(Move(transform, -405f, .5f));
		MenuController.instance.specialOffer.SetActive(true);
	}

	public void Hide(){
		if(gameObject.activeInHierarchy){
			StartCoroutine(Move(transform, 405f, .5f));
		}
		StarterPackShownThisGameplay = true;
		PlayerPrefs.SetInt("lastPackId", _Pack.ID);
		_Pack = null;
	}

	public void TryBuying(InGameTSVManager.StarterPack pack){
		_Pack = pack;
		TryBuying();
	}

	public void TryBuying(){
		StarterPackManager.TryBuying(CurrentPack.ID);
	}

	private IEnumerator Move(Transform trans, float delta, float time = 1f){
		var pos = trans.localPosition;
		var end = pos.x + delta;
		float step = 0;
		// Each frame covers (end - x) / time * deltaTime, so motion slows near the target; with
		// delta -405, time .5 and deltaTime .02 the first step is -16.2. The loop stops within 1
		// unit of the end.
		while(Mathf.Abs(pos.x - end) > 1f){
			step = (end - pos.x) / time * Time.deltaTime;
			pos.x += step;
			trans.localPosition = pos;
			yield return null;
		}
	}

	private IEnumerator CountDown(){
		while(_Pack != null){
			yield return new WaitForEndOfFrame();
			// HideDate is static on the pack type, so every pack counts down to the same deadline.
			_OfferLeftTime = InGameTSVManager.StarterPack.HideDate - System.DateTime.Now;
			if(_OfferLeftTime <= System.TimeSpan.Zero){
				Hide();
				StartCoroutine(Check());
			}
			// Hours are not wrapped at 24; for example, 26 h 5 min 9 s shows as 26:05:09.
			_Timer.text = string.Format("{0:0}:{1:00}:{2:00}", (int)_OfferLeftTime.TotalHours, _OfferLeftTime.Minutes, _OfferLeftTime.Seconds);
			yield return new WaitForSeconds(0.3f);
		}
	}

	private void PurchaseSuccess(){
		// Stored before Hide clears _Pack, because the car order is still needed below.
		var pack = CurrentPack;
		Hide();
		MenuController.instance.UpdateMoney();
		if(MenuController.instance.paneGarage.activeInHierarchy){
			MenuController.instance.specialOffer.SetActive(false);
			MenuController.instance.paneGarage.GetComponent<GarageController>().SelectCar(pack.CarOrder);
		}
	}
}
