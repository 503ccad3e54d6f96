/*
 * Touchable that, through SetAvailable, writes its price into the label and toggles lock-marker
 * objects.
 */
using UnityEngine;

	public class LockButton : Touchable
	{
		public GameObject[] lockedObject;
		public TextMesh priceText;
		public int price;
		protected bool available=false;

		void Start()
		{
		}
		
		public virtual void SetAvailable(bool value)
		{
			priceText.text=price.ToString();
			available=value;
			for(int i=0;i<lockedObject.Length;i++)
			{
				// Markers show only while unavailable.
				lockedObject[i].SetActive(!value);
			}
		}


	}
