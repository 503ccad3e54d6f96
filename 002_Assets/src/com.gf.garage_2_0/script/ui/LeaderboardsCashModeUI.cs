/*
 * Shows a localized on/off label, red or green, depending on internet connectivity and GPSManager
 * login. The label refreshes when enabled, when touched and whenever
 * MultiplayerStoreModeUI.RefreshUI fires.
 */
using UnityEngine;

	public class LeaderboardsCashModeUI : Touchable
	{
		
		[SerializeField]
		TextMesh text;
		[SerializeField]
		TextMesh textshadow;
		[SerializeField]
		GameObject[] HideObjectMultiplayer;
		
		public Color red;
		public Color green;
		
		private void OnEnable()
		{
			Refresh();
			MultiplayerStoreModeUI.RefreshUI +=Refresh;
		}
		
		private void OnDisable()
		{
			// Unsubscribing here stops the static event from calling a disabled label.
			MultiplayerStoreModeUI.RefreshUI -=Refresh;
		}
		
		public override void OnTouchUp ()
		{
			Refresh();
		}
		
		public void Refresh()
		{
			if(!Connectivity.IsInternetConnected() || !GPSManager.instance.IsLoggedIn())
			{
				string textstr=LocalizationManager.GetText("off_new");
				textshadow.text=textstr;
				text.text=textstr;
				text.color=red;
			}
			else
			{
				string textstr=LocalizationManager.GetText("on_new");
				textshadow.text=textstr;
				text.text=textstr;
				text.color=green;
			}
		}
		
		
	}
