/*
 * Extends a TouchPoint with its movement history, and with per-second speed and acceleration
 * recalculated on each Update. Each Update measures from the last recorded path point and appends
 * the new position to the path. It then sets state to accelerating, decelerating or stopped from
 * the sign of the acceleration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace In{	
	public class TouchEx : TouchPoint
	{
		public const int TOUCH_ADDED 		= 0;

		public const int TOUCH_ACCELERATING = 1;
		public const int TOUCH_DECELERATING = 2;
		public const int TOUCH_STOPPED 		= 3;
		
	    public const int TOUCH_REMOVED 		= 4;

        public TouchEx(int id) : base(0, 0, 0) 
		{
            ID = id;
			
            x_speed = 0;
			y_speed = 0;			
			motion_speed = 0;
			motion_accel = 0;


            // Milliseconds since startup, truncated to an int.
            time = (int)(Time.realtimeSinceStartup*1000);
			path = new List<TouchPoint>();
			
            state = TOUCH_ADDED;
		}

        public TouchEx(int id, float xp, float yp) : base(xp, yp, 0)
		{
            ID = id;
			
            x_speed = 0;
			y_speed = 0;			
			motion_speed = 0;
			motion_accel = 0;
			
            time = (int)(Time.realtimeSinceStartup*1000);
			path = new List<TouchPoint>();
			// The start point is seeded into the path so the first Update measures from it. The
			// id-only constructor leaves the path empty, and its first Update measures from its own
			// new point, so it starts at speed 0.
			path.Add(new TouchPoint(xpos, ypos, (int)(Time.realtimeSinceStartup*1000)));

            state = TOUCH_ADDED;
		}

        public override void Update(float xp, float yp)
		{
			
            int ct = (int)(Time.realtimeSinceStartup*1000);
			float dist;
			float old_speed = motion_speed;
			
			TouchPoint ltpoint;
			// With an empty path, the reference point is the new position itself, so that step has
			// zero distance.
			if (path.Count > 0)
			    ltpoint = path[path.Count - 1];
			else
			    ltpoint = new TouchPoint(xp, yp, ct);


			
			base.Update(xp, yp);
            float delta_x = xpos - ltpoint.GetX();
            float delta_y = ypos - ltpoint.GetY();
						
			// calculate the distance
            dist = (float)Math.Sqrt(delta_x * delta_x + delta_y * delta_y);		
	        						
			// calculate the speed in seconds
			x_speed = delta_x / Time.deltaTime;
			y_speed = delta_y / Time.deltaTime;
			// For example, a move of (3,4) in a 0.02 s frame gives dist 5 and motion_speed 250 per
			// second. Starting from rest, motion_accel is 12500, so state becomes accelerating.
			motion_speed = dist / Time.deltaTime;
			motion_accel = (motion_speed - old_speed) / Time.deltaTime;

			// The path grows by one point on each Update.
			path.Add(new TouchPoint(xpos, ypos, ct));
			
			if (motion_accel > 0) {
					state = TOUCH_ACCELERATING;
			} else if (motion_accel < 0) {
					state = TOUCH_DECELERATING;
			} else {
					state = TOUCH_STOPPED;
			}
		}		
		
		public void Stop() 
		{
			// Repeats the current position, which drops the speed to 0. After movement, the
			// acceleration is negative, so state becomes decelerating and IsMoving stays true. A
			// second Stop gives stopped.
			Update(xpos, ypos);
		}

		public bool IsMoving() 
		{
			return state == TOUCH_ACCELERATING || state == TOUCH_DECELERATING;
		}

        public Vector3 Position
        {
            get
            {
                if (path.Count > 0)
                {
                    TouchPoint point = path[path.Count - 1];
                    // z is fixed at 11.
                    return new Vector3(point.GetX(), point.GetY(), 11);
                }

                return Vector3.zero;
            }
        }

        public Vector3 Position2
        {
            get
            {
                if (path.Count > 0)
                {
                    // Converts the current mouse cursor through the main camera, not this touch's
                    // own position. The path only decides between that result and zero.
                    return Camera.main.ScreenToWorldPoint(Input.mousePosition);
                }

                return Vector3.zero;
            }
        }


        public override string ToString()
        {
            return string.Format("[TouchEx: Position={0}, ID={1}]", Position, ID);
        }

        public int ID { get; private set; }

		protected float x_speed;
		protected float y_speed;
		protected float motion_speed;
		protected float motion_accel;
		
		protected List<TouchPoint> path;

        public List<TouchPoint> Path { get { return path; }  }

		protected int	state;
	}
}
