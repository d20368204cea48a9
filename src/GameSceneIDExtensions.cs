/*
 * Converts GameSceneID values to scene name strings and back: GetSceneName gives the name used for
 * scenes, GetFlurrySceneName a second name set used for Flurry analytics events, and GetSceneID
 * reverses GetSceneName by scanning every enum value.
 */
using System;

public static class GameSceneIDExtensions {
	/// <summary>
	/// Dress and DressBoy map to "Dressup" and "DressupBoy"; any value without a case, such as
	/// None, yields the literal text "null", not a null reference.
	/// </summary>
	public static string GetSceneName (this GameSceneID ID) {
		switch (ID) {
			case GameSceneID.CoverPage:
				return "CoverPage";
			case GameSceneID.Map:
				return "Map";
			case GameSceneID.Dress:
				return "Dressup";
			case GameSceneID.Photo:
				return "Photo";
			case GameSceneID.Contest:
				return "Contest";
			case GameSceneID.Painting:
				return "Painting";
			case GameSceneID.Party:
				return "Party";
			case GameSceneID.BirthdayCake:
				return "BirthdayCake";
			case GameSceneID.CupCake:
				return "CupCake";
			case GameSceneID.WeddingCake:
				return "WeddingCake";
			case GameSceneID.Drinks:
				return "Drinks";
			case GameSceneID.PaintGame:
				return "PaintGame";
			case GameSceneID.Show:
				return "Show";
			case GameSceneID.Clinic:
				return "Clinic";
			case GameSceneID.Nail:
				return "Nail";
			case GameSceneID.Shaping:
				return "Shaping";
			case GameSceneID.Gym:
				return "Gym";
			case GameSceneID.Spa:
				return "Spa";
			case GameSceneID.MakeUp:
				return "MakeUp";
			case GameSceneID.HairSalon:
				return "HairSalon";
			case GameSceneID.CoverShoot:
				return "CoverShoot";
			case GameSceneID.DressBoy:
				return "DressupBoy";
		}
		return "null";
	}

	/// <summary>
	/// Matches GetSceneName except that Dress gives "Dress" and Shaping gives "Home"; values
	/// without a case again yield the text "null".
	/// </summary>
	public static string GetFlurrySceneName (this GameSceneID ID) {
		switch (ID) {
			case GameSceneID.CoverPage:
				return "CoverPage";
			case GameSceneID.Map:
				return "Map";
			case GameSceneID.Dress:
				return "Dress";
			case GameSceneID.Photo:
				return "Photo";
			case GameSceneID.Contest:
				return "Contest";
			case GameSceneID.Painting:
				return "Painting";
			case GameSceneID.Party:
				return "Party";
			case GameSceneID.BirthdayCake:
				return "BirthdayCake";
			case GameSceneID.CupCake:
				return "CupCake";
			case GameSceneID.WeddingCake:
				return "WeddingCake";
			case GameSceneID.Drinks:
				return "Drinks";
			case GameSceneID.Show:
				return "Show";
			case GameSceneID.Nail:
				return "Nail";
			case GameSceneID.Clinic:
				return "Clinic";
			case GameSceneID.Shaping:
				return "Home";
			case GameSceneID.Gym:
				return "Gym";
			case GameSceneID.Spa:
				return "Spa";
			case GameSceneID.MakeUp:
				return "MakeUp";
			case GameSceneID.HairSalon:
				return "HairSalon";
			case GameSceneID.PaintGame:
				return "PaintGame";
			case GameSceneID.CoverShoot:
				return "CoverShoot";
			case GameSceneID.DressBoy:
				return "DressupBoy";
		}
		return "null";
	}

	/// <summary>
	/// Returns the first value, in Enum.GetValues order, whose GetSceneName equals sceneName
	/// exactly and case-sensitively, and None when nothing matches; Flurry names such as "Home"
	/// therefore do not resolve.
	/// </summary>
	public static GameSceneID GetSceneID (string sceneName) {
		foreach (GameSceneID item in Enum.GetValues(typeof(GameSceneID))) {
			if (item.GetSceneName() == sceneName) {
				return item;
			}
		}
		return GameSceneID.None;
	}
}
