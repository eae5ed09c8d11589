/*
 * Holds, as a singleton component, the start-up switches that Client and ClientVersionUpdate read.
 * The constructor supplies defaults. When TestMode is off, Awake forces the debug and test
 * switches off, keeps analytics on and hides the Debugger object.
 */
using System;

using UnityEngine;

using Dorrimex.Data.Persistent;
using Dorrimex.UI;

namespace GameClient
{
    public class ClientConfig : MonoSingleton<ClientConfig>
    {
        public bool TestLevel = false ;
        public bool TestGuide = false ;
        public bool UnlockAllLevel = false ;
        public bool PassAllLevel = false ;
        public GameObject Debugger;

        [Range ( 0 , 2 )]
        public int VSync = 0 ;

        public ClientConfig ( )
        {
            TestMode = true ;
            DebugLog = true ;
            TestLevelPath = string .Empty ;
            DropAlgorithmTest = true ;
            SaveType = SaveData.SaveType.Auto ;
            EnableAnalysis = true ;
            TargetFrame = 60 ;
            EnableABTest = true ;
        }

        public bool TestMode ;
        public bool DebugLog ;
        public string TestLevelPath ;
        public bool DropAlgorithmTest ;

        public SaveData.SaveType SaveType ;

        public bool EnableAnalysis ;

        public int TargetFrame ;

        public bool EnableABTest ;

        // - VersionUpdate
        public bool VersionUpdate_104_105 = false ;

        protected override void Awake ( )
        {
            base.Awake ( ) ;

            // Runs only when TestMode is false; in test mode the inspector values are left as they
            // are.
            if ( !TestMode )
            {
                DebugLog = false ;
                TestLevel = false ;
                TestGuide = false ;
                UnlockAllLevel = false ;
                PassAllLevel = false ;
                EnableAnalysis = true ;
                if(this.Debugger != null)
                {
                    this.Debugger.gameObject.SetActive(false);
                }
            }
        }
    }
}
