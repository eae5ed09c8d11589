/*
 * Drives game start-up as a singleton: Awake applies frame-rate, vsync and save-type settings from
 * ClientConfig, Start shows the loading screen, and the _loading coroutine then runs each stage in
 * turn by yielding on it. The stages are audio volumes, SDK set-up, game settings, first-run
 * account and level data, save-data version migration, and UI and board preloading, ending with
 * either a test level or the menu. StartPlay finishes by raising OnInited and setting isInit.
 * ClientABTest separately assigns a persisted A or B group on first access.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Dorrimex.AD;
using Dorrimex.Analysis;
using Dorrimex.Common;
using Dorrimex.Data.Persistent;
using Dorrimex.IAP;
using Dorrimex.SDK;
using Dorrimex.Sound;
using Dorrimex.UI;
using Dorrimex.UI.Tween;
using Dorrimex.Util;
using Facebook.Unity;
using GameClient;
using Game;
using UI;
using TorviVio.CrossAd;

namespace GameClient
{
    public class Client : MonoSingleton<Client>
    {
        [HideInInspector]
        public bool isInit = false ;

        public static ClientConfig Config { get { return ClientConfig.Ins; } }

        protected override void Awake ( )
        {
            base.Awake ( );

            QualitySettings.vSyncCount = Config.VSync ;
            Application.targetFrameRate = Config.TargetFrame ;

            // Set in Awake so the save backend is chosen before the loading coroutine reads or
            // writes PlayerData.
            SaveData.Type = Config.SaveType ;
        }

        void Start ( )
        {
            UILoading.Ins.Show ( ) ;
        }

        // load
        public IEnumerator _loading ( bool test = false )
        {
            yield return new WaitForSeconds ( 0.1f ) ;

            yield return _loadConfig ( ) ;

            // init third SDK
            try
            {
                // All five inits share one try block, so an exception from one skips those after
                // it; the exception is only logged and loading carries on.
                SDKManager.Init ( ) ;
                AnalysisManager.Init ( ) ;
                IAPManager.Init ( ) ;
                ADManager.Init ( ) ;
                CrossAdManager.Instance.Init ( ) ;
            }
            catch ( Exception exp )
            {
                Debug.Log ( "[Client]".ToMarkup ( Color.cyan ) + "\t SDK init fail! " + exp ) ;
            }

            // Must finish before the first-run block below, because InitAccountData and
            // InitLevelData read GameSetting values.
            yield return GameSetting.Init ( ) ;

            // PlayCount is incremented only further down, so on a first launch it is still 0 here
            // and during the version update.
            if ( PlayerData.Ins.PlayCount == 0 )
            {
                InitAccountData ( ) ;
                InitLevelData ( ) ;
            }

            // Runs after first-run data is set, so the migrations see the level unlocks already in
            // place.
            yield return ClientVersionUpdate.Update ( ) ;

            yield return _preLoadUI ( ) ;
            yield return UIGame.Ins.CandyBoard.PreLoad ( ) ;
            yield return UIGame.Ins.FxBoard.Preload ( ) ;
            yield return UIGame.Ins.ScoreBoard.PreLoad ( ) ;
            UIGuide.Ins.Init ( ) ;

            // play count ++
            PlayerData.Ins.PlayCount++ ;

            // log
            AnalysisManager.Instance.Event ( "GameLaunch" ) ;

            // With TestLevel on, play starts at once; otherwise the spinner is swapped for the
            // background and menu music, and StartPlay is not called here.
            if ( Config.TestLevel )
            {
                // UI play
                StartPlay ( ) ;
            }
            else
            {
                // UI play
                UILoading.Ins.Loading.SetActive ( false ) ;
                UILoading.Ins.BackGroundItem.SetActive(true);
                // Volume is 1 or 0 from the stored on/off setting, the same mapping _loadConfig
                // uses.
                SfxManager.Ins.PlayBGM ( GameSetting.Sound.BGM_Menu , true , 1f , PlayerData.Ins.VolumeBGM .Value ? 1f : 0f ) ;
            }
        }

        /// <summary>
        /// Applies the stored sound switches as full or zero volume for effects and music.
        /// </summary>
        IEnumerator _loadConfig ( )
        {
            // Sound
            SfxManager.Ins.SetVolume ( SfxType.SE , PlayerData.Ins.VolumeSE .Value ? 1f : 0f ) ;
            SfxManager.Ins.SetVolume ( SfxType.BGM , PlayerData.Ins.VolumeBGM .Value ? 1f : 0f ) ;
            yield return new WaitForSeconds ( 0.01f ) ;
        }

        // preLoad UI
        IEnumerator _preLoadUI ( )
        {
            // UI_Menu
            yield return UIScrollMap.Ins.PreLoadAsync ( ) ;
            yield return UIAdsPlay.Ins.PreLoadAsync ( ) ;

            // UI_Game
            yield return null ;
            yield return UIGame.Ins.PreLoadAsync ( ) ;
            yield return UIGameFailed.Ins.PreLoadAsync ( ) ;
            yield return UIGamePause.Ins.PreLoadAsync ( ) ;
            yield return UILevelComplete.Ins.PreLoadAsync ( ) ;
            yield return UILevelShare.Ins.PreLoadAsync ( ) ;
            yield return UIMenuPlay.Ins.PreLoadAsync ( ) ;
            yield return UIRate.Ins.PreLoadAsync ( ) ;
            yield return UIRateView.Ins.PreLoadAsync ( ) ;
            yield return UIFeedBackView.Ins.PreLoadAsync ( ) ;

            // UI_Setting
            yield return UISettings.Ins.PreLoadAsync ( ) ;

            // Registered once loading reaches this point, so every UI shown afterwards is logged
            // by name through UIAnalysis.
            UIController.Ins.OnShow .AddListener ( UIAnalysis ) ;

            yield return new WaitForSeconds ( 0.01f ) ;
        }

        public static void InitAccountData ( )
        {
            PlayerData.Ins.Coin.Value = GameSetting.General.DefaultCoin ;
            PlayerData.Ins.Diamond.Value = GameSetting.General.DefaultDimaond ;
        }

        public static void InitLevelData ( )
        {
            // Unlocks the first configured level for a new player.
            LevelData level1 = GameSetting.Level.LevelDatas .First ( ) ;
            level1.UnlockLevel ( ) ;
        }

        /// <summary>
        /// Starts as an empty delegate so StartPlay can invoke it without a null check.
        /// </summary>
        public static Action OnInited = ( ( ) => { } ) ;
        public void StartPlay ( )
        {
            if ( Config.TestLevel )
            {
                // Loads a level from TestLevelPath and starts it directly, skipping the map.
                LevelData data = LevelData.Load ( Config.TestLevelPath , -1 , -1 ) ;

                UIGame.Ins.Show ( ) ;
                UIGame.Ins.GameStart ( data ) ;
            }
            else
            {
                UIScrollMap.Ins.Show ( ) ;
                // Tip.Back runs one frame after the map is shown, not in the same frame.
                this .ExecuteNextFrame ( ( ) =>
                    {
                        UIController.Ins.Tip.Back ( ) ;
                    }
                );
            }

            // Raised in both branches, before isInit becomes true.
            OnInited ( ) ;
            isInit = true ;
        }

        public void UIAnalysis ( UIBehaviour ui )
        {
            AnalysisManager.Instance.Event ( "UIInterview" , "Type" , ui.name ) ;
        }

        public static ModEvent Event { get { return ModEvent.Ins ; } }
    }

    public static class ClientABTest
    {
        public static sString Version ;
        public static sInt VersionCode ;

        static ClientABTest ( )
        {
            Version = new sString ( "ABTest_Version" , string .Empty ) ;
            VersionCode = new sInt ( "ABTest_VersionCode" , 0 ) ;

            // A group is drawn only when no stored value exists, so a player keeps the same group
            // across launches.
            if ( string .IsNullOrEmpty ( Version ) )
            {
                // Rolls of 50 and above give "A", lower rolls give "B".
                Version .Value = RandUtil .RandInt ( 0 , 100 ) >= 50 ? "A" : "B" ;
            }

            // VersionCode is 0 for A and 1 for B; with A/B testing disabled it is forced to 0
            // whatever the stored group.
            if ( Enable )
            {
                VersionCode.Value = Version.Value == "A" ? 0 : 1 ;
            }
            else
            {
                VersionCode.Value = 0 ;
            }
        }

        public static bool Enable { get { return Client.Config.EnableABTest ; } }
    }
}
