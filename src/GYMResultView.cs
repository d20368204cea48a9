/*
 * Shows the stats of a finished gym game and routes its two buttons. Start writes the best combo,
 * score and perfect count into the three text fields. The button-name signal then sends
 * GYMResultYesBtn to the clinic scene and GYMResultHomeBtn to the map.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Plugins.Ads;


public class GYMResultView : GameView
{

		public Text txtTime;

		public Text txtScore;

		public Text txtCal;

		[Inject]
		public GameData gameData{ get; set;}
		/// <summary>
		/// / //跳转到其他场景
		/// </summary>
		[Inject]
		public GameLoadLevelSignal loadLevelSignal { get; set; }

		void Start ()
		{
				txtTime.text = gameData.MaxCombooNum.ToString ();
				txtScore.text = gameData.ScoreNum.ToString ();
				txtCal.text = gameData.PerfectNum.ToString ();

		}

		protected override void OnRegister ()
		{
				base.OnRegister ();
				CocoSignals.cocoUIButtonNameSignal.AddListener (btnNameHandler);
		}

		protected override void OnUnRegister ()
		{
				base.OnUnRegister ();
				CocoSignals.cocoUIButtonNameSignal.RemoveListener (btnNameHandler);
		}
	
		/// <summary>
		/// Button names must match exactly; any other name is ignored.
		/// </summary>
		private void btnNameHandler (string btnname)
		{
				
			if (btnname.Equals ("GYMResultYesBtn")) {
					//加跳转
					loadLevelSignal.Dispatch(GameSceneID.Clinic);
			} else if (btnname.Equals ("GYMResultHomeBtn")) {

				loadLevelSignal.Dispatch(GameSceneID.Map);

			}
				
		}
	
}
