/*
 * Wraps the Java ad and pay classes through JNI behind a lazily created singleton. The first read
 * of Instance runs Init. Init gets the current Unity activity, initialises both Java classes with
 * it, and creates the AdVedioCallBack and PayCallback GameObjects whose names it passes to Java so
 * results can come back. Each show…Icon method displays a native icon with a fixed image and
 * rectangle and registers a reward with AdVedioCallBack. When the native side reports 1, that
 * reward credits currency or upgrades the selected car. AdVedioCallBack.Update reads the public
 * icon flags every frame.
 */
using UnityEngine;
using System;


public class Adunion4Unity
{
    /// <summary>
    /// These strings must match the Java class names exactly, or AndroidJavaClass fails to find
    /// them.
    /// </summary>
    readonly string AndroidAdClassName = "com.aug_sdkcall.UnityCallAug";
    readonly string UnityPlayerName = "com.unity3d.player.UnityPlayer";
    readonly string AndroidPayClassName = "com.aug_payfunc.aug_paysdk.PayCalls";

    private AndroidJavaClass mAndroidAdClass;
    private AndroidJavaClass mAndroidPayClass;
    private AndroidJavaObject mAndroidGameObj;
    private AndroidJavaObject mActivity;
    private AndroidJavaObject mWindow;

    private bool isShowMask = false;
    /// <summary>
    /// Gates CheckInVideoIconArea; while false, no tap on an icon is checked with Java.
    /// </summary>
    public bool isShowVideoIcon = false;
    public bool isMainIconShowing = false;
    /// <summary>
    /// Set only while the level-up icon is up; it turns on the cooldown check in
    /// AdVedioCallBack.Update.
    /// </summary>
    public bool isLevelUpIconShowing = false;
    private static Adunion4Unity mInstance;

    /// <summary>
    /// The first read creates GameObjects in Init, so it has to happen on Unity's main thread.
    /// </summary>
    public static Adunion4Unity Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new Adunion4Unity();
                mInstance.Init();
            }
            return mInstance;
        }
    }


    // Use this for initialization
    private void Init()
    {
        if (null == mAndroidAdClass)
        {
            mAndroidAdClass = new AndroidJavaClass(AndroidAdClassName);
        }
        if (null == mAndroidPayClass)
        {
            mAndroidPayClass = new AndroidJavaClass(AndroidPayClassName);
        }
        if (null == mActivity)
        {
            // The using block releases only the UnityPlayer class reference; the activity object
            // it returned is kept.
            using (AndroidJavaClass jc = new AndroidJavaClass(UnityPlayerName))
            {
                mActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        if (mAndroidAdClass != null && mActivity != null)
        {
            // The ad class gets the activity first; SetHandleName and every later ad call pass the
            // same activity.
            mAndroidAdClass.CallStatic("init", mActivity);
        }
        if (mAndroidPayClass != null && mActivity != null)
        {
            mAndroidPayClass.CallStatic("onCreate", mActivity);
        }
        if (null == mWindow)
        {
            if (null != mActivity)
            {
                mWindow = mActivity.Call<AndroidJavaObject>("getWindow");
            }
        }

        // Java is told this name, so renaming the object means changing the name it is given too;
        // AddComponent runs Awake at once, so AdVedioCallBack.Instance is set when Init returns.
        GameObject go = new GameObject();
        go.name = "AdVedioCallBack";
        SetHandleName(go.name);
        go.AddComponent<AdVedioCallBack>();



        //配合支付接口使用的回调处理类实例创建
        GameObject payCallback = new GameObject();
        payCallback.name = "PayCallback";
        //告诉java层payCallback要和c#交互
        if (mAndroidPayClass != null)
        {
            mAndroidPayClass.CallStatic("setHandleName", payCallback.name);
        }
        payCallback.AddComponent<AdPayCallback>();

    }

    private void SetHandleName(string name)
    {
        // The ad class takes the activity and the name; the pay class gets only the name.
        mAndroidAdClass.CallStatic("setHandleName", mActivity, name);
    }

    public void ShowBanner(string position)
    {

    }

    public void CloseBanner()
    {
        Debug.Log("+++ Close banner For init");
    }

    //分享到facebook
    public void FbShare()
    {
        Debug.Log("+++ Share To Fb");
        mAndroidAdClass.CallStatic("shareFb", mActivity);
    }

    /// <summary>
    /// Returns without showing anything when either pref is 1; missing keys default to 0, so ads
    /// show.
    /// </summary>
    public void AndroidFullAd(string type)
    {
        if (PlayerPrefs.GetInt("noAds", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
        {
            return;
        }

        Debug.Log("+++ ShowFullScreenAd: " + type);
        mAndroidAdClass.CallStatic("showFullAd", mActivity, type);

    }

    public void ShowFullScreenAd(string type)
    {
        // Goes through AdVedioCallBack's 0.2 s coroutine, which then calls AndroidFullAd, so the
        // no-ads check runs after the delay.
        AdVedioCallBack.Instance.showDelayFull(type);
    }

    /// <summary>
    /// Unlike AndroidFullAd, this does not check the no-ads prefs.
    /// </summary>
    public void ShowVideoAd(string type)
    {
        Debug.Log("+++ ShowVideoAd: " + type);
        mAndroidAdClass.CallStatic("showVideo", mActivity, type);
    }


    public void ExitGame()
    {
        if (mAndroidAdClass != null)
        {
            Debug.Log("+++ ExitGame: ");
            mAndroidAdClass.CallStatic("showExitDialog", mActivity, "Are you sure exit game?");
        }
    }

    public void Pay(int payid)
    {
        if (mAndroidPayClass != null)
        {
            Debug.Log("+++ pay id: " + payid);
            mAndroidPayClass.CallStatic("doCharge", payid);
        }
    }
    /// <summary>
    /// The same Java method as the one-argument overload, with payStr as an extra argument.
    /// </summary>
    public void Pay(int payid, string payStr)
    {
        if (mAndroidPayClass != null)
        {
            Debug.Log("+++ pay id: " + payid);
            mAndroidPayClass.CallStatic("doCharge", payid, payStr);
        }
    }

    public void ShowToast(string s)
    {
        Debug.Log("+++Show Tosat：" + s);
        mAndroidAdClass.CallStatic("toast", s);
    }

    /// <summary>
    /// Whole seconds since 1970-01-01 from the device's UTC clock; division truncates, so
    /// 15,000,000 ticks (1.5 s) gives 1.
    /// </summary>
    public long getFakeServerTime()
    {
        DateTime start = new DateTime(1970, 1, 1);
        TimeSpan timeSpan = DateTime.UtcNow - start;
        return timeSpan.Ticks / TimeSpan.TicksPerSecond;
    }

    /// <summary>
    /// Sends the text to the Java "showAlertDialog" method, while ShowToast uses "toast".
    /// </summary>
    public void Toast(string msg)
    {
        Debug.Log("+++ Show Toast:" + msg);
        mAndroidAdClass.CallStatic("showAlertDialog", msg);
    }

    public void ShowVideoRewardDlg(int gold)
    {
        // With gold 500 this reads "Congratulations! Get a double rewards, Gold: 500".
        string msg = string.Format("Congratulations! Get a double rewards, Gold: {0}", gold);
        Toast(msg);
    }

    public void ShowVideoIcon(string imgName, string position, int x, int y, int w, int h, bool animation)
    {

        LogPlusPlusPlus("ShowVideoIcon,(bool)Global.menuTutorialRunning= " + Global.menuTutorialRunning);
        // While the menu tutorial runs nothing is shown and isShowVideoIcon keeps its previous
        // value.
        if (!Global.menuTutorialRunning)
        {
            isShowVideoIcon = true;

            mAndroidAdClass.CallStatic("showVideoIcon", imgName, position, x, y, w, h, animation);
        }
    }

    public void HiddenVideoIcon ()
    {
        Debug.Log("+++ VideoIcon.Hide()");
        // Clearing all three flags makes CheckInVideoIconArea return false until the next icon is
        // shown.
        isShowVideoIcon = false;
		isMainIconShowing = false;
		isLevelUpIconShowing = false;
        mAndroidAdClass.CallStatic("hiddenVideoIcon");
    }
	
    public void ShowVideoIcon()
    {
        Debug.Log("+++ doublereward_icon.Show()");

        // Clears the level-up flag first, so the cooldown check does not apply to this icon.
        isLevelUpIconShowing = false;
        ShowVideoIcon("doublereward_icon", "14", 90, 50, 226, 165, true);
    }

    private void ShowVideoIconLevelUp()
    {
        Debug.Log("+++ LevelUp_icon.Show()");

        isLevelUpIconShowing = false;
        ShowVideoIcon("freeUpgrade_Icon", "14", 99, 95, 149, 102, true);
    }

    private void ShowVideoIconShop()
    {
        Debug.Log("+++ Shop_icon.Show()");

        isLevelUpIconShowing = false;
        ShowVideoIcon("shopGems_Icon", "14", 99, 56, 147, 212, false);
    }
    private void ShowVideoIconLackBuck()
    {
        Debug.Log("+++ LackBuck_icon.Show()");

        isLevelUpIconShowing = false;
        ShowVideoIcon("AddCoins_Icon", "14", 95, 45, 269, 403, false);
    }

    private void ShowVideoIconLackDiamond()
    {
        Debug.Log("+++ LackDiamond_icon.Show()");

        isLevelUpIconShowing = false;
        ShowVideoIcon("AddGems_Icon", "14", 95, 45, 237, 404, false);
    }

    private void ShowVideoIconMainTop()
    {
        Debug.Log("+++ MainTop_icon.Show()");
        // This "show" variant only hides icons.
        HiddenVideoIcon();
    }

    public bool CheckInVideoIconArea ()
    {
        if (!isShowVideoIcon) return false;

        // Only touch 0 in phase Began counts, so a held finger registers on its first frame only;
        // Java decides whether the point hits the icon.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            float x = Input.GetTouch(0).position.x;
            float y = Input.GetTouch(0).position.y;
            bool flag = mAndroidAdClass.CallStatic<bool>("checkVideoIconClick", x, y);
            Debug.Log("+++ CheckInVideoIconArea : x: " + x + " y: " + y + "flag: " + flag);
            return flag;
        }

        return false;
    }

    /// <summary>
    /// Returns the input unchanged after logging it.
    /// </summary>
    public string dealText(string stringIn)
    {
        string stringOut = stringIn;
        Debug.Log("+++ StringIn== " + stringIn + " ---StringOut== " + stringOut);
        return stringOut;

    }

    public void LogGOsChildsName(GameObject go)
    {
        Transform[] gos = go.GetComponentsInChildren<Transform>();
        string str = "+++ GameObject " + go.name + " has childs as follow: ";
        foreach (Transform gotemp in gos)
        {
            str = str + "\n" + gotemp.name;
        }
        Debug.Log(str);

    }

    public void LogPlusPlusPlus(string obj)
    {
        Debug.Log("+++ " + obj);
    }

    public void showMainIcon()
    {
        // ShowVideoIconMainTop calls HiddenVideoIcon, which resets this flag to false, so what
        // remains is the hidden icon and mainIconCallback as the pending reward.
        isShowVideoIcon = true;
        ShowVideoIconMainTop();

        AdVedioCallBack.Instance.SetCallback(mainIconCallback);
    }
    public void mainIconCallback()
    {
        // Saving right after the credit keeps the reward if the game is closed before the next
        // save.
        VirtualCurrencyManager.CreditBalance("Money", 2000);
        PlayerPrefs.Save();

        if (MenuController.instance != null)
        {
            MenuController.instance.UpdateMoney();
        }

        Toast("You Got 2000 Coins!");
    }

    public void showLackBuckIcon()
    {
        ShowVideoIconLackBuck();

        AdVedioCallBack.Instance.SetCallback(lackBuckIconCallback);
    }
    public void lackBuckIconCallback()
    {
        VirtualCurrencyManager.CreditBalance("Money", 2000);
        PlayerPrefs.Save();

        if (MenuController.instance != null)
        {
            MenuController.instance.UpdateMoney();
        }

        Toast("You Got 2000 Coins!");
    }

    public void showLackDiamondIcon()
    {
        ShowVideoIconLackDiamond();

        AdVedioCallBack.Instance.SetCallback(lackDiamondIconCallback);
    }
    public void lackDiamondIconCallback()
    {
        VirtualCurrencyManager.CreditBalance("Premium", 30);
        PlayerPrefs.Save();

        if (MenuController.instance != null)
        {
            MenuController.instance.UpdateMoney();
        }

        Toast("You Got 30 Gems!");
    }

    public void showLevelUpIcon()
    {
        // Hides the icon unless the selected car is available with extraTime below its upgrade
        // count, or totalLives is below the lives upgrade count plus one; with totalLives 3 and a
        // count of 3, 3 < 4, so the icon shows.
        if (!(CarsData.carsInfo[GarageController.selectedCarIndex].available && CarsData.carsInfo[GarageController.selectedCarIndex].extraTime < InGameTSVManager.instance.GetExtraTimeUpgradesCount(GarageController.selectedCarIndex)) &&
            !(CarsData.carsInfo[GarageController.selectedCarIndex].totalLives < (InGameTSVManager.instance.GetLivesUpgradesCount(GarageController.selectedCarIndex) + 1)))
        {
            HiddenVideoIcon();
            return;
        }

        ShowVideoIconLevelUp();
        // Set after ShowVideoIconLevelUp, because that call clears it.
        isLevelUpIconShowing = true;
        AdVedioCallBack.Instance.SetCallback(BikeLevelUp);
    }
    public void BikeLevelUp()
    {
        // Starts the 120 s cooldown that AdVedioCallBack.Update checks.
        AdVedioCallBack.Instance.lastLevelUpTime = Time.realtimeSinceStartup;

        // Each upgrade still open is applied, so one reward can raise both extra time and lives.
        if (CarsData.carsInfo[GarageController.selectedCarIndex].extraTime < InGameTSVManager.instance.GetExtraTimeUpgradesCount(GarageController.selectedCarIndex))
        {
            CarsData.carsInfo[GarageController.selectedCarIndex].extraTime = CarsData.carsInfo[GarageController.selectedCarIndex].extraTime + 1;
            CarsData.carsInfo[GarageController.selectedCarIndex].Save();
            PlayerLevelManager.Instance.AddExpForExtraTimeUpgrade(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].extraTime);
        }

        if (CarsData.carsInfo[GarageController.selectedCarIndex].totalLives < (InGameTSVManager.instance.GetLivesUpgradesCount(GarageController.selectedCarIndex) + 1))
        {
            CarsData.carsInfo[GarageController.selectedCarIndex].lives = CarsData.carsInfo[GarageController.selectedCarIndex].lives + 1;
            CarsData.carsInfo[GarageController.selectedCarIndex].totalLives = CarsData.carsInfo[GarageController.selectedCarIndex].totalLives + 1;
            CarsData.carsInfo[GarageController.selectedCarIndex].Save();
            PlayerLevelManager.Instance.AddExpForExtraLifeUpgrade(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].lives);
        }
        
        // The lookup is null when no GarageController is in the scene, and then the UI refresh is
        // skipped.
        if (UnityEngine.Object.FindObjectOfType<GarageController>() != null)
        {
            UnityEngine.Object.FindObjectOfType<GarageController>().UpdateUIAfterVideo();
        }

        Toast("Level Up!");

        // Checks the upgrades again: with none left the icon is hidden; otherwise it is shown
        // again with BikeLevelUp re-registered.
        Instance.showLevelUpIcon();
    }

    public void showShopIcon()
    {
        ShowVideoIconShop();

        AdVedioCallBack.Instance.SetCallback(showShopIconCallback);
    }
    public void showShopIconCallback()
    {
        // Credits 30 "Premium" for the shop icon, the same amount as the lack-diamond reward.
        VirtualCurrencyManager.CreditBalance("Premium", 30);
        PlayerPrefs.Save();

        if (MenuController.instance != null)
        {
            MenuController.instance.UpdateMoney();
        }

        Toast("You Got 30 Gems!");
    }
}
