/*
 * Follows the first touch on screen. When that touch begins it records the position and time, and
 * when it ends it turns the displacement into a SwipeEvent and passes it to the handlers
 * subscribed through the nested Swipe's OnSwipe. The direction comes from a signed angle measured
 * against screen up, sorted by the configured SwipeType. Awake replaces the swipe object, so
 * handlers must subscribe after it runs. A single SwipeEvent instance is reused for every swipe.
 */
namespace ValbeTia.Utils
{
	using UnityEngine;

	public class SwipeInputDetector : MonoBehaviour
	{
		public enum SwipeType { Horizontal, Vertical, _4Direction, _8Direction };
		public enum Direction { Up, Down, Left, Right, UpLeft, UpRight, DownLeft, DownRight, Undefine };

		public delegate void SwipeDelegate(SwipeEvent swipeEvent);

		[Space(5)]
		public SwipeType type;

		public Swipe swipe;

		public class Swipe
		{
			private SwipeDelegate swipeDelegate;

			public event SwipeDelegate OnSwipe
			{
				add
				{
					this.swipeDelegate += value;
				}
				remove
				{
					this.swipeDelegate -= value;
				}
			}

			public void SwipeEvent(SwipeEvent swipeEvent)
			{
				if (swipeDelegate != null)
				{
					swipeDelegate(swipeEvent);
				}
			}
		}

		private SwipeEvent eventData;

		private float diagonalLength;

		private Vector2 startPosition;
		private float timer;

		private void Awake()
		{
			swipe = new Swipe();
			eventData = new SwipeEvent();
			// This is the screen diagonal in pixels, fixed at Awake, so a corner-to-corner swipe
			// gives a relativeDistance near 1.
			diagonalLength = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
		}

		private void Update()
		{
			if (Input.touchCount > 0)
			{
				Touch touch = Input.touches[0];
				TouchPhase phase = touch.phase;

				switch (phase)
				{
					case TouchPhase.Began:
						timer = Time.timeSinceLevelLoad;
						startPosition = touch.position;

						break;

					case TouchPhase.Ended:
						Vector2 vector = touch.position - startPosition;
						// The unsigned angle from up (0 to 180) takes the sign of x. For example,
						// (1,1) gives 45 and (-1,1) gives -45, while straight down with x of 0
						// gives -180.
						float angle = Vector2.Angle(new Vector2(0, 1), vector) * (vector.x > 0 ? 1 : -1);

						eventData.direction = clasifySwipeDirection(type, angle);
						eventData.duration = Time.timeSinceLevelLoad - timer;
						eventData.vector = vector;
						eventData.angle = angle;
						eventData.distance = vector.magnitude;
						eventData.relativeDistance = vector.magnitude / diagonalLength;

						swipe.SwipeEvent(eventData);

						break;
				}
			}
		}

		private Direction clasifySwipeDirection(SwipeType swipeType, float angle)
		{
			switch (swipeType)
			{
				case SwipeType.Horizontal:
					// An angle of exactly 0, meaning straight up or no movement, counts as Left.
					return angle > 0 ? Direction.Right : Direction.Left;

				case SwipeType.Vertical:
					return Mathf.Abs(angle) < 90 ? Direction.Up : Direction.Down;

				case SwipeType._4Direction:

					// There are four 90-degree sectors. An angle of exactly 45 falls to Right and
					// exactly -45 to Left.
					if (angle <= 135 && angle >= -135)
					{
						if (angle > -45 && angle < 45)
						{
							return Direction.Up;
						}

						return angle > 0 ? Direction.Right : Direction.Left;
					}
					else
					{
						return Direction.Down;
					}

				case SwipeType._8Direction:

					float abs = Mathf.Abs(angle);

					// There are eight 45-degree sectors centred on each direction. For example, an
					// angle of -100 is neither below 67.5 nor above 112.5 in absolute value, so it
					// gives Left.
					if (abs < 22.5f)
					{
						return Direction.Up;
					}
					else if (abs > 157.5f)
					{
						return Direction.Down;
					}
					else if (abs < 67.5f)
					{
						return angle > 0 ? Direction.UpRight : Direction.UpLeft;
					}
					else if (abs > 112.5f)
					{
						return angle > 0 ? Direction.DownRight : Direction.DownLeft;
					}
					else
					{
						return angle > 0 ? Direction.Right : Direction.Left;
					}

				default:
					return Direction.Undefine;
			}
		}
	}

	public class SwipeEvent
	{
		public SwipeInputDetector.Direction direction;
		/// <summary>
		/// This is pixels per second. A zero duration makes the division yield infinity or NaN.
		/// </summary>
		public float speed { get { return distance / duration; } }
		public float duration;
		public Vector2 vector;
		public float angle;
		public float distance;
		public float relativeSpeed { get { return relativeDistance / duration; } }
		public float relativeDistance;
	}
}
