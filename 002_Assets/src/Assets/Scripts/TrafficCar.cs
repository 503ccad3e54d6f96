/*
 * Drives an AI traffic car on top of CarController. Every 0.1 s CheckOverTakeing raycasts along
 * its own layer for a slower TrafficCar ahead, or reacts to a TryChangeTrack request. If it finds
 * one, it tests the adjacent lane at trackIndex-1 and then the one at trackIndex+1. Each lane must
 * run the same way and be clear beside, behind, ahead and of cars merging into it. On success it
 * sets a changeTrack action with a target z. Otherwise it chooses braking, acceleration or
 * nothing. Update carries out the chosen action and also runs the blackout fade, jumps and removal
 * once behind the player. RemoveCar and collisions add emergency lights, blinking and delayed
 * destruction.
 */
using UnityEngine;

public class TrafficCar : CarController {

	/// <summary>
	/// Update acts on this state. changeTrack steers toward newPositionZ, slowDown brakes by
	/// breakPower, and acceleraion adds acceleration. CheckOverTakeing chooses the state unless the
	/// car is being removed.
	/// </summary>
	public enum CarActionType{none, changeTrack, slowDown, acceleraion}
	public enum ChangeTrackType{none,left, right}
	/// <summary>
	/// This is an index into GameController.instance.tracks. It moves by one when a lane change
	/// reaches its target.
	/// </summary>
	public int trackIndex;
	public float acceleration = 3.33F;
	public float breakPower = 20;
	public GameObject stopLight;
	public GameObject shadowFront;
	public GameObject shadowBack;
	public GameObject frontLight;
	public GameObject[] directionLightLeft;
	public GameObject[] directionLightRight;
	public Renderer[] carBodys;

	public float nightReflect;

	/// <summary>
	/// Left and right are relative to travel direction. For a forward car left means trackIndex-1,
	/// and for a backward car it means trackIndex+1.
	/// </summary>
	ChangeTrackType changingTrack = ChangeTrackType.none;
	CarActionType carActionType = CarActionType.none;
	[System.NonSerialized]
	float newPositionZ;
	float newVelocity;

	/// <summary>
	/// Set by SlowDown, BlackOut and RemoveCar. It makes CheckOverTakeing return at once, so the
	/// slowDown action is never replaced. It also makes RemoveCar run only once.
	/// </summary>
	bool carRemoving;
	bool turnBackTo0;
	/// <summary>
	/// This is a one-shot request from TryChangeTrack. The next full CheckOverTakeing pass clears
	/// it, whether or not a lane change started.
	/// </summary>
	bool changeTrack;

	/// <summary>
	/// Counts seconds since spawn. Collisions between cars under 2 s old destroy them instantly.
	/// </summary>
	float timeLife;



	void Awake(){
		// Each car gets 80–100% of its configured top speed, for example 16–20 for 20, and starts
		// at that speed.
		maxSpeed *= Random.Range(0.8F,1F);
		currentSpeed = maxSpeed;
	}

	void Start(){


		shadowFront.SetActive(!backward);
		shadowBack.SetActive(backward);

		frontLight.SetActive(Global.sceneType == Global.SceneType.night_city);

		// The lane-change logic runs on a 0.1 s timer rather than every frame.
		InvokeRepeating("CheckOverTakeing", 0F,0.1F);
	}

	void OnDestroy(){
		// GameController is told on every destroy path, including the delayed destroy in RemoveCar
		// and removal behind the player.
		GameController.instance.CarDestroyed();
	}
	bool blackOut;
	float blackOutTime;
	float blackOutLength = 3f/10f;
	bool jumping;
	float currentJumpSpeed;
	bool show = true;
	/// <summary>
	/// The collider is disabled so a removed car stops colliding. The emergency light timer is
	/// cancelled, and all children toggle visibility every 0.2 s until the object is destroyed.
	/// </summary>
	void Blink(){
		carCollider.enabled = false;
		CancelInvoke("ToggleEmergencyLights");
		show = !show;
		for(int i=0; i<transform.childCount; i++){
			transform.GetChild(i).gameObject.SetActive(show);
		}
		Invoke("Blink", 0.2F);
	}

	public void SlowDown(){
		carRemoving = true;
		carActionType = CarActionType.slowDown;
	}
	/// <summary>
	/// Works like SlowDown but also starts the grey fade that Update plays over blackOutLength.
	/// </summary>
	public void BlackOut(){
		blackOut = true;
		carRemoving = true;
		carActionType = CarActionType.slowDown;
	}

	public void Jump(float startSpeed){
		jumping = true;
		currentJumpSpeed = startSpeed;
	}

	/// <summary>
	/// From the call, emergency lights flash at once, blinking starts at 0.75 s (0.2 × 3.75) and
	/// the object is destroyed at 2 s.
	/// </summary>
	public void RemoveCar(bool playSound){
		if(!carRemoving){
			carRemoving = true;

			carActionType = CarActionType.slowDown;
			if(playSound){
				SoundManager.instance.PlayCollisionSound();
				SoundManager.instance.PlayDoubleHornSound ();
			}

			InvokeRepeating("ToggleEmergencyLights", 0F, 0.2F);
			Invoke("Blink", 0.2F*3.75F);
			Destroy(gameObject, 2F);
		}
	}

	/// <summary>
	/// Before a lane counts as free, it runs several raycasts against it. It returns early while a
	/// lane change is under way or the car is being removed.
	/// </summary>
	public void CheckOverTakeing(){
		if(carActionType == CarActionType.changeTrack || carRemoving){
			return;
		}

		bool checkBack = true;
		Vector3 currentPosition = carCollider.bounds.center;
		// Rays start from the collider centre at a fixed height of 0.3, so every probe runs in the
		// same plane.
		currentPosition.y = 0.3F;

		CarController overCar;
		// The ray looks ahead in the travel direction. 20 becomes 26.6 units inside CheckTrack.
		overCar = CheckTrack(currentPosition, !backward ?  Vector3.right : Vector3.left, 20);
		
		// Lane changes are only considered with a car ahead or a pending request. A car ahead only
		// triggers one if it is slower and not itself changing lanes.
		if(overCar != null || changeTrack){


			TrafficCar overTrafficCar  = null;
			if(overCar != null)
				overTrafficCar = overCar.GetComponent<TrafficCar>();
			//оба условия необходимы для начала вьезда в левый трек = трек перед текущим
			if(changeTrack || (overTrafficCar != null && overTrafficCar.carActionType != CarActionType.changeTrack && currentSpeed > overCar.currentSpeed)){

				CarController nearCar;
				// This looks behind in the own lane. If the car there is already changing to the
				// same side, it blocks that side.
				nearCar = CheckTrack(currentPosition, !backward ? Vector3.left : Vector3.right, 15);

				TrafficCar nearTrafficCar  = null;
				if(nearCar != null)
					nearTrafficCar = nearCar.GetComponent<TrafficCar>();
				
				// The lower-index lane must exist and run in the same direction as this car.
				if( trackIndex > 0 && GameController.instance.tracks[trackIndex-1].backward == backward){

					//не идет перекрестная смена полосы 
					if(nearTrafficCar == null || nearTrafficCar.carActionType != CarActionType.changeTrack || nearTrafficCar.changingTrack != ChangeTrackType.left){

						//во вьезжающем в трек не поедет машина справа
						nearCar = CheckTrack(currentPosition,Vector3.forward,10);

						// Vector3.forward is the sideways ray toward this lane. A car hit closer
						// in z than the gap to the lane's right edge plus its x size blocks the
						// change. For example, a gap of 2 and a size of 4 block anything nearer
						// than 6.
						if(nearCar != null){
							float minDistance = Mathf.Abs(GameController.instance.tracks[trackIndex-1].GetRight() - currentPosition.z);
							minDistance += nearCar.carCollider.bounds.size.x;
							if(Mathf.Abs(nearCar.transform.position.z - currentPosition.z) < minDistance){
								checkBack = false;
							}
							else{
								// A farther car that is already moving right, toward this car,
								// also blocks.
								TrafficCar closeTrafficCar  = nearCar.GetComponent<TrafficCar>();
								if(closeTrafficCar != null && closeTrafficCar.carActionType  == CarActionType.changeTrack && closeTrafficCar.changingTrack == ChangeTrackType.right){
									checkBack = false;
								}
							}
						}
						// The target lane is probed at its right edge, then its centre, then its
						// left edge. Each point checks ahead and behind over 15 × 1.33 = 19.95
						// units, and any hit blocks.
						if(checkBack){
							Vector3 checkPoint;
							// ищем сзади машину, которая перестраивается в текущий трек
							checkPoint = new Vector3(currentPosition.x, currentPosition.y, GameController.instance.tracks[trackIndex-1].GetRight());
							nearCar = CheckTrack(checkPoint, !backward ? Vector3.right : Vector3.left, 15);
							if(nearCar != null)
								checkBack = false;

							if(checkBack){
								nearCar = CheckTrack(checkPoint, !backward ? Vector3.left : Vector3.right, 15);
								if(nearCar != null)
									checkBack = false;
							}

						}
						if(checkBack){
							Vector3 checkPoint;
							checkPoint = new Vector3(currentPosition.x, currentPosition.y, GameController.instance.tracks[trackIndex-1].GetCenter());
							nearCar = CheckTrack(checkPoint, !backward ? Vector3.right : Vector3.left, 15);
							if(nearCar != null)
								checkBack = false;
							
							if(checkBack){
								nearCar = CheckTrack(checkPoint, !backward ? Vector3.left : Vector3.right, 15);
								if(nearCar != null)
									checkBack = false;
							}
							
						}




						if(checkBack){
							Vector3 checkPoint;
							checkPoint = new Vector3(currentPosition.x, currentPosition.y, GameController.instance.tracks[trackIndex-1].GetLeft());
							nearCar = CheckTrack(checkPoint, !backward ? Vector3.right : Vector3.left, 15);
							if(nearCar != null)
								checkBack = false;
							
							if(checkBack){
								nearCar = CheckTrack(checkPoint, !backward ? Vector3.left : Vector3.right, 15);
								if(nearCar != null)
									checkBack = false;
							}
							
						}
						
						//центральный трек необходимо перепрыгнуть несколько машин
						// в случае, когда в обоих крайних ничего нет
						if(checkBack && trackIndex > 1 && GameController.instance.tracks[trackIndex-2].backward == GameController.instance.tracks[trackIndex].backward){
							// Two lanes over in the same direction, only cars already merging
							// right into the target lane block.
							Vector3 checkPoint = new Vector3(currentPosition.x, currentPosition.y, GameController.instance.tracks[trackIndex-2].GetCenter());

							nearCar = CheckTrack(checkPoint, !backward ? Vector3.right : Vector3.left, 15);
							if(nearCar != null){
								TrafficCar closeTrafficCar  = nearCar.GetComponent<TrafficCar>();
								if(closeTrafficCar != null && closeTrafficCar.carActionType  == CarActionType.changeTrack && closeTrafficCar.changingTrack == ChangeTrackType.right){
									checkBack = false;
								}
							}

							nearCar = CheckTrack(checkPoint, !backward ? Vector3.left : Vector3.right , 15);
							if(nearCar != null){
								TrafficCar closeTrafficCar  = nearCar.GetComponent<TrafficCar>();
								if(closeTrafficCar != null && closeTrafficCar.carActionType  == CarActionType.changeTrack && closeTrafficCar.changingTrack == ChangeTrackType.right){
									checkBack = false;
								}
							}
							
						}
					}
					else
						checkBack = false;
				}
				else
					checkBack = false;

				// When the lower-index lane is refused, the higher-index lane gets the mirrored
				// checks from a fresh checkBack.
				if(!checkBack){
					
					checkBack = true;
					// That lane must exist and run the same way. The last-index lane has no
					// neighbour on this side.
					if(trackIndex < GameController.instance.tracks.Length-1 && GameController.instance.tracks[trackIndex+1].backward == backward){
						if(nearTrafficCar == null || nearTrafficCar.carActionType != CarActionType.changeTrack || nearTrafficCar.changingTrack != ChangeTrackType.right){
							
							// Vector3.back is the sideways ray toward this lane, and the distance
							// rule matches the other side but uses its left edge.
							nearCar = CheckTrack(currentPosition,Vector3.back, 10);
							
							if(nearCar != null){
								float minDistance = Mathf.Abs(GameController.instance.tracks[trackIndex+1].GetLeft() - currentPosition.z);
								minDistance += nearCar.carCollider.bounds.size.x;
								if(Mathf.Abs(nearCar.transform.position.z - currentPosition.z) < minDistance){
									checkBack = false;
								}
								else{
									TrafficCar closeTrafficCar  = nearCar.GetComponent<TrafficCar>();
									if(closeTrafficCar != null && closeTrafficCar.carActionType  == CarActionType.changeTrack && closeTrafficCar.changingTrack == ChangeTrackType.left){
										checkBack = false;
									}
								}
							}
							if(checkBack){
								Vector3 checkPoint;
								checkPoint = new Vector3(currentPosition.x, currentPosition.y, GameController.instance.tracks[trackIndex+1].GetLeft());
								nearCar = CheckTrack(checkPoint, !backward ? Vector3.right : Vector3.left, 15);

								if(nearCar != null)
									checkBack = false;
								
								if(checkBack){
									nearCar = CheckTrack(checkPoint, !backward ? Vector3.left : Vector3.right, 15);
									if(nearCar != null)
										checkBack = false;
								}
								
							}
							if(checkBack){
								Vector3 checkPoint;
								checkPoint = new Vector3(currentPosition.x, currentPosition.y, GameController.instance.tracks[trackIndex+1].GetCenter());
								nearCar = CheckTrack(checkPoint, !backward ? Vector3.right : Vector3.left, 15);

								if(nearCar != null)
									checkBack = false;
								
								if(checkBack){
									nearCar = CheckTrack(checkPoint, !backward ? Vector3.left : Vector3.right, 15);
									if(nearCar != null)
										checkBack = false;
								}
								
							}

							if(checkBack){
								Vector3 checkPoint;
								checkPoint = new Vector3(currentPosition.x, currentPosition.y, GameController.instance.tracks[trackIndex+1].GetRight());
								nearCar = CheckTrack(checkPoint, !backward ? Vector3.right : Vector3.left, 15);

								if(nearCar != null)
									checkBack = false;
								
								if(checkBack){
									nearCar = CheckTrack(checkPoint, !backward ? Vector3.left : Vector3.right, 15);
									if(nearCar != null)
										checkBack = false;
								}
								
							}

							//центральный трек необходимо перепрыгнуть несколько машин
							// в случае, когда в обоих крайних ничего нет

							if(checkBack && trackIndex < GameController.instance.tracks.Length-2 && GameController.instance.tracks[trackIndex+2].backward == GameController.instance.tracks[trackIndex].backward){
								Vector3 checkPoint = new Vector3(currentPosition.x, currentPosition.y, GameController.instance.tracks[trackIndex+2].GetCenter());
								
								// Here only cars already merging left into the target lane block.
								nearCar = CheckTrack(checkPoint, !backward ? Vector3.right : Vector3.left, 15);
								if(nearCar != null){
									TrafficCar closeTrafficCar  = nearCar.GetComponent<TrafficCar>();
									if(closeTrafficCar != null && closeTrafficCar.carActionType  == CarActionType.changeTrack && closeTrafficCar.changingTrack == ChangeTrackType.left){
										checkBack = false;
									}
								}
								
								nearCar = CheckTrack(checkPoint, !backward ? Vector3.left : Vector3.right, 15 );
								if(nearCar != null){
									TrafficCar closeTrafficCar  = nearCar.GetComponent<TrafficCar>();
									if(closeTrafficCar != null && closeTrafficCar.carActionType  == CarActionType.changeTrack && closeTrafficCar.changingTrack == ChangeTrackType.left){
										checkBack = false;
									}
								}
								
							}
						}
						else
							checkBack = false;
					}
					else
						checkBack = false;
				
				
					// The higher-index lane is free. A forward car calls this right and a backward
					// car calls it left. The indicator blinks every 0.25 s until CheckOverTakeing
					// turns it off.
					if(checkBack){
						carActionType = CarActionType.changeTrack;
						if(!backward){
							changingTrack = ChangeTrackType.right;
						}
						else{
							changingTrack = ChangeTrackType.left;
						}
						newPositionZ = GameController.instance.tracks[trackIndex+1].GetCenter();
						InvokeRepeating("ToggleDirectionLight", 0F, 0.25F);
					}
				}
				else{
					// The lower-index lane passed every check, so the change starts toward its
					// centre.
					carActionType = CarActionType.changeTrack;
					if(!backward){
						changingTrack = ChangeTrackType.left;
					}
					else{
						changingTrack = ChangeTrackType.right;
					}
					newPositionZ = GameController.instance.tracks[trackIndex-1].GetCenter();
					InvokeRepeating("ToggleDirectionLight", 0F,0.25F);
				}
			}
			else{
				checkBack = false;
			}
		}
		else{
			checkBack = false;
		}


		// No lane change started, so indicators are switched off and speed is chosen instead.
		if(!checkBack){
			CancelInvoke("ToggleDirectionLight");
			for(int i=0; i<directionLightLeft.Length; i++)
				directionLightLeft[i].SetActive(false);
			for(int i=0; i<directionLightRight.Length; i++)
				directionLightRight[i].SetActive(false);


			// Behind a slower car it brakes and shows the stop light for 1 s. The timer restarts
			// on every check, so the light stays on while the car is blocked.
			if(overCar != null && currentSpeed > overCar.currentSpeed){
				carActionType = CarActionType.slowDown;
				stopLight.SetActive(true);
				CancelInvoke("TurnOffStopLight");
				Invoke("TurnOffStopLight", 1F);
				CancelInvoke("ResetCanAccelerate");
				Invoke("ResetCanAccelerate", 1F);
			}
			else if(currentSpeed < maxSpeed)
				carActionType = CarActionType.acceleraion;
			else
				carActionType = CarActionType.none;
		}
		// The request is consumed here even when no lane change began.
		changeTrack = false;
	}

	/// <summary>
	/// Requests are ignored during a lane change, because that state already ends CheckOverTakeing
	/// early.
	/// </summary>
	public void TryChangeTrack(){
		if(carActionType != CarActionType.changeTrack)
			changeTrack = true;
	}

	CarController CheckTrack(Vector3 position, Vector3 direction, float distance = 15){

		Ray ray = new Ray(position, direction);
		RaycastHit hit;
		
		// The ray length is distance × 1.33, and the mask covers only this car's layer. Hits on
		// objects without a TrafficCar return null, just like a miss.
		if(Physics.Raycast(ray, out hit, distance * 1.33F, 1 << gameObject.layer)){
			return hit.collider.gameObject.GetComponent<TrafficCar>();
		}
		return null;
	}

	void OnCollisionEnter(Collision collision){
		if(collision.gameObject.tag == gameObject.tag){
			// A collision between cars where either is under 2 s old destroys this car with no
			// effects, for example overlapping spawns. Older cars go through the silent RemoveCar
			// path.
			if(timeLife < 2 || collision.gameObject.GetComponent<TrafficCar>().timeLife < 2){
				Destroy(gameObject);
			}
			else{
				RemoveCar(false);
			}
		}
	}


	
	// Update is called once per frame
	void Update () {

		timeLife += Time.deltaTime;

		if(blackOut){
			blackOutTime += Time.deltaTime;
			// Brightness falls linearly from 1 to 0.5 over the fade, reaching 0.75 at 0.15 s. At
			// the end it is fixed at 0.5 grey.
			if(blackOutTime >= blackOutLength){
				blackOut = false;
				for(int i=0; i<carBodys.Length; i++)
					carBodys[i].material.color = new Color(.5f,.5f,.5f);
			}
			else{
				float value = 1-(blackOutTime/blackOutLength * 0.5f);
				for(int i=0; i<carBodys.Length; i++)
					carBodys[i].material.color = new Color(value, value, value);
			}
		}

		if(jumping){
			// Vertical speed drops by 10 per second, and height rises by speed × 1.33 per second.
			// A start speed of 5 peaks after 0.5 s, and y is clamped to 0 on landing.
			currentJumpSpeed -= Time.deltaTime * 10;

			float newY = transform.position.y + currentJumpSpeed  * Time.deltaTime * 1.33F;
			if(newY <= 0)
			{
				jumping = false;
				transform.position = new Vector3(transform.position.x,0,transform.position.z);
			}
			else{
				transform.position = new Vector3(transform.position.x,newY,transform.position.z);
			}
		}
		//дальше чем на половину дистанции проверки впередиидущей машины исчезают базы
		if(GameController.instance.playerObj != null){
			// This is the gap from the player's rear to this car's front. Once it is more than
			// 2.66, the car is destroyed.
			float distanceBehind = GameController.instance.playerObj.carCollider.bounds.min.x - carCollider.bounds.max.x;
			if(distanceBehind - 2.66F > 0){
				Destroy(gameObject);
			}
		}

		if(carActionType == CarActionType.changeTrack){

			if(!backward){

				// The target counts as reached within 0.133 units. z is then snapped to the lane
				// centre, trackIndex moves to that lane, and the steering starts returning to
				// zero.
				if(changingTrack == ChangeTrackType.left && transform.position.z + 0.133F > newPositionZ || 
				   changingTrack == ChangeTrackType.right && transform.position.z - 0.133F < newPositionZ){
					trackIndex += changingTrack == ChangeTrackType.left ? -1 : 1;
					carActionType = CarActionType.none;
					transform.position = new Vector3(transform.position.x, transform.position.y, newPositionZ);
					
					turnBackTo0 = true;
				}
				else{
					// Steering ramps at 1 per second toward the turn side and is clamped to the
					// range -1 to 1.
					turnValue += Time.deltaTime * (changingTrack == ChangeTrackType.left ? -1 : 1);

					if(turnValue > 1)
						turnValue = 1;
					else if(turnValue < -1)
						turnValue = -1;
				}
			}
			else{
				// This is the backward-car mirror, where trackIndex moves the opposite way for
				// each side.
				if(changingTrack == ChangeTrackType.left && transform.position.z + 0.133F < newPositionZ || 
				   changingTrack == ChangeTrackType.right && transform.position.z - 0.133F > newPositionZ){
					trackIndex += changingTrack == ChangeTrackType.left ? 1 : -1;
					carActionType = CarActionType.none;
					transform.position = new Vector3(transform.position.x, transform.position.y, newPositionZ);
					
					turnBackTo0 = true;
				}
				else{
					turnValue += Time.deltaTime * (changingTrack == ChangeTrackType.left ? -1 : 1);
					
					if(turnValue > 1)
						turnValue = 1;
					else if(turnValue < -1)
						turnValue = -1;
				}
			}
		}
		else if(carActionType == CarActionType.slowDown){
			// Braking never goes below zero. With breakPower 20, a speed of 16 reaches 0 in 0.8 s.
			currentSpeed -= breakPower * Time.deltaTime;
			
			if(currentSpeed < 0){
				currentSpeed = 0;
			}
		}
		else if(carActionType == CarActionType.acceleraion){
			// There is no cap here. CheckOverTakeing switches to none once maxSpeed is reached, so
			// speed can overshoot by up to about 0.33 at the default 3.33 per second.
			currentSpeed += acceleration * Time.deltaTime;
		}

		if(turnBackTo0){

			if(turnValue > 0){
				// Steering returns to zero at 4 per second, so a full turn of 1 takes 0.25 s.
				turnValue -= Time.deltaTime * 4;
				
				if(turnValue <= 0){
					turnValue = 0;
					turnBackTo0 = false;
				}
			}
			else if(turnValue < 0){
				turnValue += Time.deltaTime * 4;
				
				if(turnValue >= 0){
					turnValue = 0;
					turnBackTo0 = false;
				}
			}
		}


	}

	public void StopCar(){
		// With maxSpeed at 0, later checks never choose acceleration.
		maxSpeed = 0;
	}

	void ToggleDirectionLight(){
		// Nothing blinks while GameInterface.instance.counting is set. Otherwise only the side
		// matching changingTrack toggles.
		if(GameInterface.instance.counting)
			return;
		if(changingTrack == ChangeTrackType.left){
			for(int i=0; i<directionLightLeft.Length; i++)
				directionLightLeft[i].SetActive(!directionLightLeft[i].activeSelf);
		}
		else if(changingTrack == ChangeTrackType.right){
			for(int i=0; i<directionLightRight.Length; i++)
				directionLightRight[i].SetActive(!directionLightRight[i].activeSelf);

		}
	}

	void ToggleEmergencyLights(){
		// Each light flips its own current state, so lights that start out of step stay out of
		// step.
		for(int i=0; i<directionLightLeft.Length; i++)
			directionLightLeft[i].SetActive(!directionLightLeft[i].activeSelf);
		
		for(int i=0; i<directionLightRight.Length; i++)
			directionLightRight[i].SetActive(!directionLightRight[i].activeSelf);
	}

	void ResetCanAccelerate(){

	}

	void TurnOffStopLight(){
		stopLight.SetActive(false);
	}

	public void SetNightReflect(){

		// Writes nightReflect into the _ReflectMult shader property of each body material.
		for(int i=0; i<carBodys.Length; i++)
			carBodys[i].material.SetFloat("_ReflectMult", nightReflect);
	}
}
