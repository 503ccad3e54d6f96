/*
 * Holds a stage's pin-movement ranges as strings and draws values from them through
 * Multiplayer.RandomRange. setlineWidth must run before getNewZ, which samples between -2x and 2x;
 * for example, x = 1.5 gives -3 to 3.
 */
using UnityEngine;
using System;

	public class MultiplayerPin {
		
		string TimeToMove;
		string turnSpeed;
		public float leftEdge;
		public float rightEdge;
		
		public MultiplayerPin( string time, string speed ) {
			TimeToMove	=	time;
			turnSpeed	=	speed;
		}
		
		public void setlineWidth( float x ) {
			leftEdge	=	x * -2;
			rightEdge	=	x * 2;
		}
		
		public float getTime() {
			return Multiplayer.RandomRange( TimeToMove ).Value;
		}
		
		public float getSpeed() {
			return Multiplayer.RandomRange( turnSpeed ).Value;
		}
		
		public float getNewZ() {
			return UnityEngine.Random.Range( leftEdge, rightEdge );
		}
	}
