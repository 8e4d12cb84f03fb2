/*
 * A 2D point with a millisecond time stamp, plus distance and angle helpers measured from this
 * point to another. Update moves the point and keeps its time, while Set and the copy constructor
 * copy all three fields.
 */
using System;

namespace In{
	
	public class TouchPoint {

		public TouchPoint () 
		{
			// time keeps its default value of 0.
			xpos = ypos = 0;
		}

		public TouchPoint (float xp, float yp, int time) 
		{
			xpos = xp;
			ypos = yp;
            this.time = time;
		}

		public TouchPoint (TouchPoint tpoint) 
		{
			xpos = tpoint.GetX();
			ypos = tpoint.GetY();
            time = tpoint.GetTime();
		}

		public void Set (TouchPoint tpoint) 
		{
            xpos = tpoint.GetX();
            ypos = tpoint.GetY();
            time = tpoint.GetTime();
		}
		
		public virtual void Update(float xp, float yp) 
		{
			xpos = xp;
			ypos = yp;			
		}
		
		public float	GetX () 
		{ 
			return xpos; 
		} 
		
		public float	GetY () 
		{ 
			return ypos; 
		}
		
        public int GetTime()
		{
            return time;
		}

		public float GetDistance (float x, float y)
		{
			float xdist = xpos - x;
			float ydist = ypos - y;
			
			return (float)Math.Sqrt((xdist * xdist) + (ydist * ydist));
		}
		
		public float GetDistance (TouchPoint tpoint)
		{
			return GetDistance(tpoint.GetX(), tpoint.GetY());
		}
		
		/// <summary>
		/// Skips the square root, so distances can be compared cheaply.
		/// </summary>
		public float GetDistanceSqr (float x, float y)
		{
			float xdist = xpos - x;
			float ydist = ypos - y;
			
			return ((xdist * xdist) + (ydist * ydist));
		}

		public float GetDistanceSqr (TouchPoint tpoint)
		{
			return GetDistanceSqr(tpoint.GetX(), tpoint.GetY());
		}
		
		public float GetAngle (float xp, float yp) 
		{
			float delta_x = xp - xpos;
			float delta_y = yp - ypos;
			float dist = GetDistance (xp, yp);
			
			// Asin plus pi/2 gives 0 to pi: 0 for a target straight along -x, pi/2 along +y and pi
			// along +x. A target below (negative delta_y) is mirrored to 2pi minus that value, so
			// straight along -y gives 3pi/2.
			float angle = (float)(Math.Asin(delta_x / dist) + Math.PI/2);
			if (delta_y < 0)
			{
				angle = (2 * (float)Math.PI) - angle;
			}
			
			return angle;
		}
		
		public float GetAngle (TouchPoint tpoint)
		{
			return GetAngle(tpoint.GetX(), tpoint.GetY());
		}
		
		public float GetAngleDegrees (float xp, float yp)
		{
			// Multiplies the radian result by 180/pi, so degrees range from 0 to 360.
			return ((GetAngle(xp, yp) / (float)Math.PI) * 180.0f);
		}
		
		public float GetAngleDegrees (TouchPoint tpoint)
		{
			return ((GetAngle(tpoint) / (float)Math.PI) * 180.0f);
		}
		
		public int GetScreenX(int width) 
		{
			// Scales by width and rounds to the nearest int: xpos 0.25 with width 800 gives 200.
			return (int) Math.Round(xpos * width);
		}
		
		public int GetScreenY(int height) 
		{
			return (int) Math.Round(ypos * height);
		}			
			
		protected float	xpos;
		protected float	ypos;
        protected int time;
	}
}
