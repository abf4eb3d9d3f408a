using UnityEngine;

namespace JaltaVan
{
	/// <summary>
	/// Lerps towards a target rotation over time.
	/// </summary>
	public struct LerpedQuaternion
	{
		private bool slerp;
		public float duration;
		
		private Quaternion currentValue;
		private Quaternion target;
		private Quaternion source;
		private float startTime;
		
		/// <summary>
		/// Initializes a new instance of <see cref="LerpedQuaternion"/>.
		/// </summary>
		/// <param name='quaternion'>
		/// Starting value.
		/// </param>
		public LerpedQuaternion(Quaternion quaternion)
		{
			slerp = true;
			
			currentValue = quaternion;
			source = quaternion;
			target = quaternion;
			startTime = Time.realtimeSinceStartup;
			// Default turn takes 0.2 seconds.
			duration = 0.2f;
		}
		
		/// <summary>
		/// Gets or sets the x component of <see cref="SmoothValue"/>.
		/// </summary>
		public float x
		{
			get{
				return currentValue.x;
			}
			set{
				// The component setters start from target, not the current value, so setting x and
				// then y keeps both. Each set also restarts the turn.
				SmoothValue = new Quaternion(value, target.y, target.z, target.w);
			}
		}
		
		/// <summary>
		/// Gets or sets the y component of <see cref="SmoothValue"/>.
		/// </summary>
		public float y
		{
			get{
				return currentValue.y;
			}
			set{
				SmoothValue = new Quaternion(target.x, value, target.z, target.w);
			}
		}
		
		/// <summary>
		/// Gets or sets the z component of <see cref="target"/>.
		/// </summary>
		public float z
		{
			get{
				return currentValue.z;
			}
			set{
				SmoothValue = new Quaternion(target.x, target.y, value, target.w);
			}
		}
		
		/// <summary>
		/// Gets or sets the w component of <see cref="target"/>.
		/// </summary>
		public float w
		{
			get{
				return currentValue.w;
			}
			set{
				SmoothValue = new Quaternion(target.x, target.y, target.z, value);
			}
		}
		
		/// <summary>
		/// Gets the actual current value for the instance, or sets the target value.
		/// </summary>
		public Quaternion SmoothValue
		{
			get{
				
				// realtimeSinceStartup ignores Time.timeScale, so the turn continues while the
				// game is paused. Lerp and Slerp clamp to 0..1: 0.1 s into a 0.2 s turn gives
				// halfway, and anything past 0.2 s gives the target.
				float timeSinceStart = Time.realtimeSinceStartup - startTime;
				float percentage = timeSinceStart / duration;
				
				if(!slerp)
				{
					currentValue = Quaternion.Lerp(source, target, percentage);
				}
				else
				{
					currentValue = Quaternion.Slerp(source, target, percentage);
				}
				
				return currentValue;
			}
			set{
				// Starts from the current in-between value, so a retarget mid-turn does not jump.
				source = SmoothValue;
				startTime = Time.realtimeSinceStartup;
				target = value;
			}
		}
	}
}
