/*
 * Tracks touches on colliders in its own layer and sends down, drag and up events to
 * Multitouchable components, for several fingers at once. Each Update runs three passes over a
 * list of pressed objects. New touches press objects not yet listed, objects no longer under any
 * touch are released, and moved fingers either drag their object or release it when they leave the
 * layer. Objects are matched by GameObject name, so two pressed objects that share a name count as
 * one.
 */
using UnityEngine;
using System.Collections;
using System;

	public class MultiTouchManager : MonoBehaviour {
		
		public static MultiTouchManager instance;
		
		[System.NonSerialized]
		public Camera interfaceCamera;
		
		[System.NonSerialized]
		public Vector3 leftTop;
		[System.NonSerialized]
		public Vector3 rightBottom;
		[System.NonSerialized]
		public Vector3 center;
		
		Ray       ray;		
		RaycastHit hit;
		
		ArrayList pressedObjectList =  new ArrayList();
		
		class MultiTouch{
			public int fingerId;
			public Multitouchable touchObject;
			
			public MultiTouch(int id, Multitouchable obj) {
				fingerId = id;
				touchObject = obj;
			}
		}	
		
		
		void Awake(){	
			instance = this;
			interfaceCamera = gameObject.GetComponent<Camera>();
			// World-space points of the screen origin and of the opposite corner, taken from the
			// camera on this GameObject, plus their midpoint.
			leftTop = interfaceCamera.ScreenToWorldPoint(Vector3.zero);
			rightBottom = interfaceCamera.ScreenToWorldPoint( new Vector3( Screen.width, Screen.height, 0 ));
			center = new Vector3( (rightBottom.x + leftTop.x) / 2f, ( rightBottom.y + leftTop.y) / 2f, 0 );
		}
		
		void OnDestroy(){
			instance = null;
			Destroy( gameObject.GetComponent<Rigidbody>() );
			Destroy( gameObject.GetComponent<Collider>() );
			Destroy( gameObject );
			Destroy( this );
		}
		
		void Update() 
		{
			for (int i = 0; i < Input.touches.Length; i++) // Select objected touched first time
			{
				ray = interfaceCamera.ScreenPointToRay( Input.touches[i].position ); 
				// Rays reach 300 units and hit only colliders on this GameObject's layer.
				if (Physics.Raycast (ray, out hit, 300, 1 << gameObject.layer ) )
				{ 
					bool add = true;
					for (int j = 0; j < pressedObjectList.Count ; j++)
					{
						if (( (MultiTouch)pressedObjectList[j] ).touchObject.name == hit.transform.gameObject.name)
						{
							add = false;
						}
					}
					
					if (add)
					{					
						Multitouchable newObject = hit.collider.gameObject.GetComponent<Multitouchable>();
						if(newObject != null){
							newObject.OnTouchDown( Input.touches[i].position );
							pressedObjectList.Add(new MultiTouch( Input.touches[i].fingerId, newObject));
						}
					}
				}
			}
			
			
			for (int i = 0; i < pressedObjectList.Count ; i++) // for every object check if touch still exist
			{
				string touchedName = ((MultiTouch)pressedObjectList[i]).touchObject.name;
				bool exist = false;
				for (int j = 0; j < Input.touches.Length; j++)
				{
					ray = interfaceCamera.ScreenPointToRay( Input.touches[j].position ); 
					if (Physics.Raycast (ray, out hit, 300, 1 << gameObject.layer ))
					{
						if (touchedName == hit.transform.gameObject.name )
						{ 
							exist = true;
							break;
						}
					} 
				} 

				if (!exist)
				{
					((MultiTouch)pressedObjectList[i]).touchObject.OnTouchUp();
					pressedObjectList.Remove(pressedObjectList[i]);
					// Stepping back after the removal revisits the index that the next item
					// shifted into.
					i--;
				} 
			}

			
			for( int i = 0; i < pressedObjectList.Count; i++ )
			{
				MultiTouch oneMultitouch = (MultiTouch)pressedObjectList[i];
				for( int j = 0; j < Input.touchCount; j++ )
				{
					if( Input.touches[j].fingerId == oneMultitouch.fingerId )
					{
						if( Input.touches[j].phase == TouchPhase.Moved )
						{	
							ray = interfaceCamera.ScreenPointToRay( Input.touches[j].position ); 
							// This checks only that the finger still hits something on the layer,
							// not the same object; objects with canMoveOutside keep dragging
							// either way.
							if( !Physics.Raycast(ray, out hit, 300, 1 << gameObject.layer ) && 
							    !oneMultitouch.touchObject.canMoveOutside )
							{						
								oneMultitouch.touchObject.OnTouchUp();			
								pressedObjectList.Remove(oneMultitouch);
								i--;
							} else {						
								oneMultitouch.touchObject.OnTouchDrag( Input.touches[j].position );
							}
						}
						// Only the first touch with the stored fingerId is handled.
						break;
					} 
				}
			} 
		}
	}
