/*
 * Settings asset that holds the music and sound-effect clips. It is loaded through SettingBase as
 * the SoundSetting resource, or its A/B-test variant, and is created from the Setting/Sound
 * Setting asset menu.
 */
namespace Game
{
	using System.Collections.Generic;
	using UnityEngine;

	[CreateAssetMenu(menuName = "Setting/Sound Setting")]
	public class SoundSetting : SettingBase<SoundSetting>
	{
		public AudioClip BGM_Menu;

		public AudioClip BGM_Game;

		public AudioClip SE_LevelComplete;

		public AudioClip SE_LevelFail;

		public AudioClip SE_Star_win_01;

		public AudioClip SE_Star_win_02;

		public AudioClip SE_Star_win_03;

		public AudioClip SE_WrongMatch;

		public AudioClip SE_NoMatch;

		public AudioClip SE_Alert;

		public AudioClip SE_Button;

		public AudioClip SE_DropCollect;

		public AudioClip SE_Get_star_ingredient;

		public AudioClip SE_Lollipop;

		public AudioClip SE_CandyDrop1;

		public AudioClip SE_CandyDrop2;

		public AudioClip SE_MatchSpecial_1;

		public AudioClip SE_MatchSpecial_2;

		/// <summary>
		/// Holds several clips, unlike the single-clip fields around it.
		/// </summary>
		[Dorrimex.Inspector.Reorderable]
		public List<AudioClip> SE_MatchCombo;

		public AudioClip SE_Match_StripedSpawn;

		public AudioClip SE_Countdown_Active;

		public AudioClip SE_Countdown_count;
	}
}
