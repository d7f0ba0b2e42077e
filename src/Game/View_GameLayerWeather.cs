using UnityEngine;

namespace MiroLor.Blitz.Game
{
	/// <summary>
	/// One weather effect of the level (rain, snowfall or wind gust of some strength). It plays its
	/// particle system for a while and then stops it.
	/// </summary>
	public class View_GameLayerWeather : MonoBehaviour
	{
		public ParticleSystem fx;

		private float timeLeft;

		/// <summary>
		/// duration: seconds the weather lasts; rate: particles emitted per second; speed: the
		/// particles' start speed, in map units per second. MediatorLayout_Level plays
		/// (10, 100, 20): ten seconds of a hundred drops a second flying at 20.
		/// </summary>
		public void Play(float duration, float rate, float speed)
		{
			fx.emissionRate = rate;
			fx.startSpeed = speed;
			fx.Play();

			timeLeft = duration;
		}

		private void Update()
		{
			if (timeLeft <= 0.0f)
			{
				return;
			}

			timeLeft -= Time.deltaTime;
			if (timeLeft <= 0.0f)
			{
				fx.Stop();
			}
		}
	}
}
