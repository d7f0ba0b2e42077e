/*
 * Runs the level scene's per-frame loop and its positional ambient sound. Init takes the music
 * source from this object and collects nine sound channels in a three-by-three grid: far, middle
 * and near rows by left, centre and right columns. Each frame, Update sets every channel's volume
 * from the model's distance, pan and volume factors, then advances the level model.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MiroLor.Blitz.Game
{
	public class ViewLayout_Level : View_Layout
	{
		/// <summary>
		/// Values index listOfDynamicAS and also build child names, since the enum name is appended
		/// to "RootSFX.SFX_". For example, MiddleRight finds RootSFX.SFX_MiddleRight. Count sizes
		/// the array and must stay last.
		/// </summary>
		public enum ChannelsSet : int
		{
			FarLeft			= 0,
			FarCenter		= 1,
			FarRight		= 2,
			MiddleLeft		= 3,
			MiddleCenter	= 4,
			MiddleRight		= 5,
			NearLeft		= 6,
			NearCenter		= 7,
			NearRight		= 8,
			Count			= 9,
		}
		
		[Inject]
		public Model_Level modelLevel { get; set; }
		
		[Inject]
		public Model_Stats modelStats { get; set; }
		
		[Inject]
		public Host_Missions hostMissions { get; set; }
		
		public GameObject rootInput;

		[Range(1.0f, 320.0f)]
		public int missionNum;
		
		public AudioSource audioSourceMusic;
		public AudioClip musicMap1;
		public AudioClip musicMap2;
		public AudioClip musicMap3;
		public AudioClip musicVictory;
		public AudioClip musicDefeat;

		public View_GameLayerWeather fxWeather_RainEasy;
		public View_GameLayerWeather fxWeather_RainMiddle;
		public View_GameLayerWeather fxWeather_RainHeavy;
		public View_GameLayerWeather fxWeather_SnowfallEasy;
		public View_GameLayerWeather fxWeather_SnowfallMiddle;
		public View_GameLayerWeather fxWeather_SnowfallHeavy;
		public View_GameLayerWeather fxWeather_WindGustEasy;
		public View_GameLayerWeather fxWeather_WindGustMiddle;
		public View_GameLayerWeather fxWeather_WindGustHeavy;
		
		public AudioSource[] listOfDynamicAS = new AudioSource[(int)ChannelsSet.Count];
		
		public override void Init()
		{
			base.Init();

			audioSourceMusic = GetComponent<AudioSource>();
			// With ignoreListenerVolume set, the music is not scaled by AudioListener.volume.
			audioSourceMusic.ignoreListenerVolume = true;
			
			for (ChannelsSet c = ChannelsSet.FarLeft; c < ChannelsSet.Count; c++)
			{
				listOfDynamicAS[(int)c] = ShadowTools.GetChildByPath(gameObject, "RootSFX.SFX_" + c).GetComponent<AudioSource>();
			}
		}
		
		private void UpdateChannel(AudioSource channel, float volume, ulong delay)
		{
			if (channel)
			{
				// A channel is started only while it is not playing, so later calls only change
				// its volume. Play's ulong delay counts samples.
				if (!channel.isPlaying)
				{
					channel.Play(delay);
				}
				
				channel.volume = volume;
			}
		}
		
		private void UpdateSFX()
		{
			// Rows use triangular weights that peak at 270, 40 and -230 and reach 0 at 200 away.
			// At distance 155, far and middle are both 1 - 115/200 = 0.425 and near is 0. Columns
			// peak at pan -350, 0 and 350 with width 350, so pan 175 gives centre 0.5 and right
			// 0.5.
			float farWeight = Mathf.Clamp(1.0f - Mathf.Abs(modelLevel.distanceFactor - 270.0f) / 200.0f, 0.0f, 1.0f);
			float middleWeight = Mathf.Clamp(1.0f - Mathf.Abs(modelLevel.distanceFactor -  40.0f) / 200.0f, 0.0f, 1.0f);
			float nearWeight = Mathf.Clamp(1.0f - Mathf.Abs(modelLevel.distanceFactor + 230.0f) / 200.0f, 0.0f, 1.0f);
			float leftWeight = Mathf.Clamp(1.0f - Mathf.Abs(modelLevel.panFactor + 350.0f) / 350.0f, 0.0f, 1.0f);
			float centerWeight = Mathf.Clamp(1.0f - Mathf.Abs(modelLevel.panFactor       ) / 350.0f, 0.0f, 1.0f);
			float rightWeight = Mathf.Clamp(1.0f - Mathf.Abs(modelLevel.panFactor - 350.0f) / 350.0f, 0.0f, 1.0f);
			
			// Channel volume is volumeFactor × column weight × row weight. With the values above
			// and volumeFactor 1, MiddleRight gets 0.5 × 0.425 = 0.2125. Columns get start delays
			// of 0, 500 and 1000.
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.FarLeft], modelLevel.volumeFactor * leftWeight * farWeight, 0);
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.MiddleLeft], modelLevel.volumeFactor * leftWeight * middleWeight, 0);
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.NearLeft], modelLevel.volumeFactor * leftWeight * nearWeight, 0);
			
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.FarCenter], modelLevel.volumeFactor * centerWeight * farWeight, 500);
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.MiddleCenter], modelLevel.volumeFactor * centerWeight * middleWeight, 500);
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.NearCenter], modelLevel.volumeFactor * centerWeight * nearWeight, 500);
			
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.FarRight], modelLevel.volumeFactor * rightWeight * farWeight, 1000);
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.MiddleRight], modelLevel.volumeFactor * rightWeight * middleWeight, 1000);
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.NearRight], modelLevel.volumeFactor * rightWeight * nearWeight, 1000);
		}
		
		protected void Update()
		{
			UpdateSFX();
			
			// Sound runs before the model step, so it uses factors from the previous update.
			modelLevel.Update();
		}
		
		/// <summary>
		/// Labels each route node with its index at the node's screen position. y is flipped
		/// because GUI rects count from the top, and GUI.Label draws only when called during OnGUI.
		/// </summary>
		private void DrawRoute(LevelVO_Building.Route route, Color color)
		{
			if (route == null)
			{
				return;
			}

			for (int n = 0; n < route.trajectory.Count; n++)
			{
				List<LevelVO_Node> L = route.trajectory;
				Vector3 P = Camera.main.WorldToScreenPoint(new Vector3(L[n].position.x, L[n].position.y, 0.0f));
				GUI.color = color;
				GUI.Label(new Rect(P.x, Camera.main.pixelHeight - P.y, 24.0f, 24.0f), n.ToString());
			}
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
	}
}
