// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (engine not rebuilt): the platform sign-in is absent, so the local user never authenticates.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
	}

	public interface IAchievementDescription
	{
		string id { get; set; }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
			public void Authenticate(Action<bool> callback) { callback(false); }
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
		}

		public static ILocalUser localUser { get; } = new LocalUser();

		// With no signed-in user there is nothing to load: the callbacks get empty lists.
		public static void LoadAchievements(Action<IAchievement[]> callback) { callback(new IAchievement[0]); }
		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) { callback(new IAchievementDescription[0]); }
		public static IAchievement CreateAchievement() { return new Achievement(); }

		// The platform's screens do not exist.
		public static void ShowAchievementsUI() { }
		public static void ShowLeaderboardUI() { }
	}
}
