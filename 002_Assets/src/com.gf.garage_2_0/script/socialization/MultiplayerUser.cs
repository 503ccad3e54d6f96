/*
 * Describes one racer, whether the player, an opponent or a bot, with the data a race needs:
 * power, finishing position, race time, end state, car and crash times. An avatar is either a
 * Sprite or a Texture2D cropped to a circle, and isMultiplayerReady decides whether an opponent
 * has enough data to race.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

	public class MultiplayerUser {
		string	name;
		public  int?	power,position;

		Sprite	avatar;
		public int[] crash;
		public float? raceTime;
		public int?  endRace;
		public int?  carID;
		public bool bot=false;
		public float progress = 0;
		public bool stop = false;
		
		public MultiplayerUser() {
			// Crash times default to an empty array rather than null.
			crash = new int[0];
		}
		
		public MultiplayerUser( string name, int? power, int? position, Sprite avatar = null, int? raceTime = null, int? endRace = null, int? carID = null, params int[] crash ) {
			this.name		=	name;
			this.power		=	power;
            this.position	=	position;
			if( avatar != null ) {
				this.avatar		=	avatar;
			}
			this.raceTime	=	raceTime;
			this.endRace	=	endRace;
			this.carID		=	carID;
			if( crash != null ) {
				this.crash		=	crash;
			}
		}

		public void setName(string playerName)
		{
			// Names over seven characters are cut to seven plus a dot, so "Racer12345" becomes
			// "Racer12."; a null name throws.
			this.name=(playerName.Length<=7)?playerName:playerName.Substring (0,7)+".";
		}

		public string getName()
		{
			return this.name;
		}

		//AVATAR
		public void setAvatar(Texture2D avatar)
		{
			// Crops to a circle of radius half the height, centred on the texture, and builds a
			// sprite at 39 pixels per unit. For a 64x64 texture, pixel (0,0) lies about 45 from
			// (32,32), beyond radius 32, so it becomes transparent.
			var cropped_texture=CalculateTexture(avatar.height,avatar.width,Mathf.FloorToInt(avatar.height/2),avatar.width/2,avatar.height/2,avatar);
			this.avatar = UnityEngine.Sprite.Create(cropped_texture, new Rect(0,0,avatar.width,avatar.height), new Vector2(0.5f,0.5f),39.0f);
		}


		Texture2D CalculateTexture(int h, int w, float r, float cx, float cy, Texture2D sourceTex)
		{
			Color[] allPixels = sourceTex.GetPixels(0, 0, sourceTex.width, sourceTex.height);
			var calcTex = new Texture2D(w, h);

			for (int pixel = 0; pixel < h*w; pixel++)
			{
				// The flat index walks rows of width w, so curCol is the y coordinate and curRow
				// the x, matching the row-by-row order of GetPixels.
				int curCol = Mathf.FloorToInt(pixel/w);
				int curRow = Mathf.FloorToInt(pixel - (curCol*w));
				
				if ((r*r) >= ((curRow-cx)*(curRow-cx))+((curCol-cy)*(curCol-cy)))
				{
					calcTex.SetPixel(curRow, curCol, allPixels[pixel]);
				}
				else
				{
					calcTex.SetPixel(curRow, curCol, Color.clear);
				}
			}

			calcTex.Apply();
			return calcTex;
		}

		public void setAvatar(Sprite avatar)
		{
			this.avatar = avatar;
		}
				
		public bool AvatarIsReady(){
			return avatar != null && avatar.texture != null;
		}

		public Sprite getAvatar()
		{
			return avatar;
		}

		public bool isMultiplayerReady()
		{
            // In either mode the same fields must be set and raceTime must exceed 30, so a
            // raceTime of 30 fails and 30.5 passes.
            return ((  (Global.isStoryMode && name != null && power != null && position != null && raceTime != null && endRace != null && raceTime > 30 )|| ( !Global.isStoryMode && name != null && power != null && position != null && raceTime != null && endRace != null && raceTime > 30 ))) ;

		}

	}
