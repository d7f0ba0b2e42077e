/*
 * Controls the defeat panel: it fills the hero icon and consolation reward when registered, writes
 * the kill, capture and time stats once the level fails, and shows the panel only while the layout
 * is switched to Defeat. Tween states of the main panel turn the effects and show sound on. Replay
 * reloads the game scene and Next returns to the menu scene.
 */
using UnityEngine;

namespace MiroLor.Blitz.Game
{
    /// <summary>
    /// Контроллер подпанелей поражения
    /// </summary>
    public class MediatorLayout_Defeat : Mediator_Layout
    {
        #region Injects
		// Injected additional packages
		[Inject]
		public Host_Heroes hostHeroes { get; set; }

		[Inject]
		public Host_Missions hostMissions { get; set; }

		[Inject]
        public Model_Level modelLevel { get; set; }

		// Injected signals
		[Inject]
		public Signal_SwitchLayout switchLayout { get; set; }

        [Inject]
        public ViewLayout_Defeat view { get; set; }
        #endregion

        /// <summary>
        /// Hero icon and reward are set once at registration, while the stats are written only when
        /// levelFailed fires.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();

            // Инициализация аэлементов
            view.Init();

            // Инициализация делегатов
            SetDelegate(view.buttonReplay, "OnClickButtonReplay");
            // Handlers are bound by name, so these strings must match the method names below.
            SetDelegate(view.buttonNext, "OnClickButtonNext");

            // Регистрация слушателей
            modelLevel.levelFailed.Listener += SetStats;

            view.iconHeroName = hostHeroes.currentHero.spriteHeadName;
            view.reward = hostMissions.currentMission.stringBoobyReward;

            switchLayout.Listener += SwitchLayout;

            view.tweenedPanelMain.Listener += OnTweenPanelMain;
        }

        public override void OnRemove()
        {
            base.OnRemove();
            modelLevel.levelFailed.Listener -= SetStats;
            switchLayout.Listener -= SwitchLayout;
            view.tweenedPanelMain.Listener -= OnTweenPanelMain;
        }

        /// <summary>
        /// Reads the human player's kill and capture counters, summed over all unit and building
        /// types, and shows them as text with the level time.
        /// </summary>
        private void SetStats()
        {
            int kills = modelLevel.humanPlayer.GetCounter(LevelVO_Player.Counters.KilledUnits_All);
            int grabs = modelLevel.humanPlayer.GetCounter(LevelVO_Player.Counters.CapturedBuildings_All);

            view.kills = kills.ToString();
            view.grabs = grabs.ToString();
            view.time = modelLevel.stringLevelTime;
        }

        private void OnClickButtonReplay()
        {
            Application.LoadLevel("Game-" + Model_App.skin);
        }

        /// <summary>
        /// Next does not start another level; it loads the menu scene for the current skin.
        /// </summary>
        private void OnClickButtonNext()
        {
            Application.LoadLevel("Menu-" + Model_App.skin);
        }

        /// <summary>
        /// Effects run only while the panel is fully shown: on after the show tween, off after the
        /// hide tween; the show sound is requested before the show tween starts. Other states are
        /// ignored.
        /// </summary>
        private void OnTweenPanelMain(View_Layout.TweenState state)
        {
            switch (state)
            {
                case View_Layout.TweenState.AfterHide:
                    {
                        view.fxVictoryPlay = false;
                        break;
                    }
                case View_Layout.TweenState.AfterShow:
                    {
                        view.fxVictoryPlay = true;
                        break;
                    }
                case View_Layout.TweenState.BeforeShow:
                    {
                        view.sfxShowPlay = true;
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the panel for Defeat and hides it for every other layout, so switching away from
        /// Defeat closes it.
        /// </summary>
        private void SwitchLayout(Enum_Layout layout)
        {
            switch (layout)
            {
                case Enum_Layout.Defeat:
                    {
                        view.ShowPanelMain();
                        break;
                    }
                default:
                    {
                        view.HidePanelMain();
                        break;
                    }
            }
        }
    }
}
