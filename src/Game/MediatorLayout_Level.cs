/*
 * Runs one battle level screen. On registration it initializes the view, starts one of three map
 * music tracks, and subscribes to level, hero, volume and layout signals and to pointer events on
 * the view's input root; OnRemove detaches the same set. Pointer handlers turn clicks, drags and
 * presses into building selection and attack orders on the level model, which holds the shared
 * selection list. Attack and capture signals open one-time tutorials by switching to the Tutorial
 * layout, which pauses the battle until Gameplay returns. Victory or defeat first adds the match
 * counters and rewards to lifetime stats and the player's wallet, then changes the music and
 * switches to the result layout.
 */
using UnityEngine;

namespace MiroLor.Blitz.Game
{
	public class MediatorLayout_Level :  Mediator_Layout
	{
		/// <summary>
		/// [DataModel] Данные игрока
		/// </summary>
		[Inject] public Host_Heroes      hostHeroes  { set; get; } 

		/// <summary>
		/// [DataModel] Данные по миссиям
		/// </summary>	
		[Inject] public Host_Missions    hostMissions{ set; get; } 

		/// <summary>
		/// [DataModel] Данные по обучению
		/// </summary>	
		[Inject] public Host_Tutorials   hostTutorials     { set; get; } 

		
		/// <summary>
		/// [DataModel] Данные приложения
		/// </summary>
		[Inject] public Model_App        modelApp     { set; get; }

		/// <summary>
		/// [DataModel] Данные игры
		/// </summary>
		[Inject] public Model_Game       modelGame    { set; get; }
		
		/// <summary>
		/// [DataModel] Данные по игровой статистике
		/// </summary>	
		[Inject] public Model_Stats      modelStats   { set; get; }

		/// <summary>
		/// [DataModel] Данные по уровню
		/// </summary>	
		[Inject] public Model_Level      modelLevel   { set; get; }



        /// <summary>
        /// [Signal] Переключение лайаутов
        /// </summary>
        [Inject] public Signal_SwitchLayout  switchLayout { get; set; }

        /// <summary>
        /// [Signal] Отобразить туториал
        /// </summary>
        [Inject] public Signal_ShowTutorial  showTutorial { get; set; }


        /// <summary>
        /// [View] Головной экран
        /// </summary>

        [Inject] public ViewLayout_Level      view { set; get; }


        /// <summary>
        /// Every subscription added here has a matching removal in OnRemove. A handler added here
        /// without one would keep firing into this mediator after the level is torn down.
        /// base.OnRegister runs before any of this setup.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();

            // Инциализация вьюхи уровня
            view.Init( );

            // Включаем фоновую мелодию
            if( view.audioSourceMusic )
            {
                // The track value picks one of the three map clips. Each branch also requires its
                // clip to be assigned, so a value outside 0 to 2 or an empty clip slot means no
                // track is started here. Every branch starts its clip after the same half-second
                // delay.
                int track = ShadowMath.RandomValue( 3 ) ;

			    if ( track == 0  &&  view.musicMap1 )
			    {
			        view.audioSourceMusic.clip = view.musicMap1 ;
			        view.audioSourceMusic.PlayDelayed( 0.5f );
			    }

			    if ( track == 1  &&  view.musicMap2 )
			    {
			        view.audioSourceMusic.clip = view.musicMap2 ;
			        view.audioSourceMusic.PlayDelayed( 0.5f );
			    }

			    if ( track == 2  &&  view.musicMap3 )
			    {
			        view.audioSourceMusic.clip = view.musicMap3 ;
			        view.audioSourceMusic.PlayDelayed( 0.5f );
			    }

            }



            // Слушаем сигнал смены лайаутов
            switchLayout.Listener += SwitchLayout ;

            // Слушаем сигналы захвата и потери постройки
            modelLevel.attkBuilding.Listener += OnAttkBuilding ;
            // Of the three building signals, only attack and capture do anything; both only open
            // tutorials. The lost-building handler is empty.
            modelLevel.lostBuilding.Listener += OnLostBuilding ;
            modelLevel.grabBuilding.Listener += OnGrabBuilding ;

            // Слушаем сигнал победы и поражения
            modelLevel.levelPassed.Listener += OnVictory ;
            // Victory and defeat both settle statistics in UpdateStats before they switch layout.
            modelLevel.levelFailed.Listener += OnDefeat ;

            // Слушаем сигналы роста уровня вурора
            hostHeroes.currentHero.currentLevel.signal.Listener += OnChangeLevel;


            // Слушаем события инпута
            UIEventListener.Get( view.rootInput ).onClick     += OnClick;
            // Every input handler is attached to the same rootInput object. The handlers ignore
            // which object was hit and find the building from the touch position instead.
            UIEventListener.Get( view.rootInput ).onDoubleClick += OnDoubleClick;
            UIEventListener.Get( view.rootInput ).onDragStart += OnDragStart;
            UIEventListener.Get( view.rootInput ).onDrag      += OnDrag;
            UIEventListener.Get( view.rootInput ).onDragOver  += OnDragOver;
            UIEventListener.Get( view.rootInput ).onDragOut   += OnDragOut;
            UIEventListener.Get( view.rootInput ).onDragEnd   += OnDragEnd;
            UIEventListener.Get( view.rootInput ).onKey       += OnKey;
            UIEventListener.Get( view.rootInput ).onPress     += OnPress;
            

            // Слушаем сигналы изменения громкости аудио каналов
            modelGame.currentPlayer.musicVolume.signal.Listener += OnChangeMainThemeVolume ;
            // Music volume goes to this level's music source only. Sound volume is applied to the
            // global AudioListener, so it scales every sound in the scene but the music, whose
            // source ignores the listener volume.
            modelGame.currentPlayer.soundVolume.signal.Listener += OnChangeAllSFXVolume ;


            // Инициализируем громкости аудио каналов
            OnChangeMainThemeVolume( modelGame.currentPlayer.musicVolume.value );
            // The stored volumes are applied right after subscribing. This way the level starts at
            // the player's saved levels instead of waiting for the first change signal.
            OnChangeAllSFXVolume   ( modelGame.currentPlayer.soundVolume.value );
        }



        /// <summary>
        /// Removes the same handlers that OnRegister added. The hero-level removal reads
        /// currentHero again, so it detaches from the right signal only if the current hero is
        /// still the same object as at registration.
        /// </summary>
        public override void OnRemove()
        {
            base.OnRemove();

            // Перестаем слушать сигнал смены лайаутов
            switchLayout.Listener -= SwitchLayout ;

            // Перестаем слушать сигналы захвата и потери постройки
            modelLevel.attkBuilding.Listener -= OnAttkBuilding ;
            modelLevel.lostBuilding.Listener -= OnLostBuilding ;
            modelLevel.grabBuilding.Listener -= OnGrabBuilding ;

            // Перестаем слушать сигнал победы и поражения
            modelLevel.levelPassed.Listener -= OnVictory ;
            modelLevel.levelFailed.Listener -= OnDefeat ;

            // Перестаем слушать сигналы роста уровня вурора
            hostHeroes.currentHero.currentLevel.signal.Listener -= OnChangeLevel;


            // Перестаем слушать события инпута
            UIEventListener.Get( view.rootInput ).onClick       -= OnClick;
            UIEventListener.Get( view.rootInput ).onDoubleClick -= OnDoubleClick;
            UIEventListener.Get( view.rootInput ).onDragStart   -= OnDragStart;
            UIEventListener.Get( view.rootInput ).onDrag        -= OnDrag;
            UIEventListener.Get( view.rootInput ).onDragOver    -= OnDragOver;
            UIEventListener.Get( view.rootInput ).onDragOut     -= OnDragOut;
            UIEventListener.Get( view.rootInput ).onDragEnd     -= OnDragEnd;
            UIEventListener.Get( view.rootInput ).onKey         -= OnKey;
            UIEventListener.Get( view.rootInput ).onPress       -= OnPress;



            // Перестаем слушать сигналы изменения громкости аудио каналов
            modelGame.currentPlayer.musicVolume.signal.Listener -= OnChangeMainThemeVolume ;
            modelGame.currentPlayer.soundVolume.signal.Listener -= OnChangeAllSFXVolume ;
        }



        /// <summary>
        /// Only the level music source is changed. Victory and defeat reuse that same source for
        /// their clips, so this volume also applies to them.
        /// </summary>
        void OnChangeMainThemeVolume( float volume )
        {
            view.audioSourceMusic.volume = volume  ;
        }



        /// <summary>
        /// The global listener volume keeps this value after the level is removed, since OnRemove
        /// does not reset it.
        /// </summary>
        void OnChangeAllSFXVolume( float volume )
        {
            AudioListener.volume = volume ;
        }







        /// <summary>
        /// Shows a tutorial when the human player attacks a specific map node: node 2 in mission 3,
        /// and node 6 or 14 in mission 4. Each stacked if guards the next one, so all of its
        /// conditions must hold.
        /// </summary>
        void OnAttkBuilding( int playerID, LevelVO_Building building )
        {
            // Активация типовых туториалов для миссии 3
            if( modelLevel.mission.num == 3 )
            if( modelLevel.IsHuman( playerID ) ) 
            if( building.nodeID == 2 )
            {
                // A null tutorial is skipped. A tutorial is shown only while its complete value is
                // 0, and the Tutorial mediator sets that value to 1 when it displays the tutorial,
                // so each one appears once.
                Model_Tutorial tutorial = hostTutorials.GetTutorial( "Tutorial_M003_FortShow" ) ;

                if( tutorial != null )
                if( tutorial.complete.value == 0 )
                {
                    // The layout switch comes first. This mediator's SwitchLayout then hides the
                    // main panel and pauses the battle, and the Tutorial mediator shows its panel;
                    // showTutorial then fills in the animation and text. A click on the tutorial
                    // blocker dispatches Gameplay, which resumes the battle.
                    switchLayout.Dispatch( Enum_Layout.Tutorial ) ;
                    showTutorial.Dispatch( tutorial ) ;
                }
            }


            // Активация типовых туториалов для миссии 4
            if( modelLevel.mission.num == 4 )
            if( modelLevel.IsHuman( playerID ) )
            if( building.nodeID == 6 || building.nodeID == 14 )
            {
                // Node 6 in mission 4 also has a separate capture tutorial in OnGrabBuilding.
                // Attacking node 6 and later capturing it can therefore show two different
                // tutorials.
                Model_Tutorial tutorial = hostTutorials.GetTutorial( "Tutorial_M004_CannonShow" ) ;

                if( tutorial != null )
                if( tutorial.complete.value == 0 )
                {
                    switchLayout.Dispatch( Enum_Layout.Tutorial ) ;
                    showTutorial.Dispatch( tutorial ) ;
                }
            }
        }







        /// <summary>
        /// Losing a building causes no reaction during the match. Lost-building statistics are read
        /// from the human player's counters when the match ends.
        /// </summary>
        void OnLostBuilding( int playerID, LevelVO_Building building )
        {

        }







        /// <summary>
        /// Capture counterpart of OnAttkBuilding. Its cases are mission 1 node 2, mission 2 nodes 0
        /// and 2, and mission 4 nodes 10 and 6. The mission 3 block contains no checks.
        /// </summary>
        void OnGrabBuilding( int playerID, LevelVO_Building building )
        {

            // Активация типовых туториалов для миссии 1
            if( modelLevel.mission.num == 1 )
            if( modelLevel.IsHuman( playerID ) )
            if( building.nodeID == 2 )
            {
                Model_Tutorial tutorial = hostTutorials.GetTutorial( "Tutorial_M001_GroupAttack" ) ;

                if( tutorial != null )
                if( tutorial.complete.value == 0 )
                {
                    switchLayout.Dispatch( Enum_Layout.Tutorial ) ;
                    showTutorial.Dispatch( tutorial ) ;
                }
            }


            // Активация типовых туториалов для миссии 2
            if( modelLevel.mission.num == 2 )
            {
                if( modelLevel.IsHuman( playerID ) )
                if( building.nodeID == 0 )
                {
                    // Mission 2 has two alternative tutorials, A and B. Capturing node 0 may show
                    // A and then marks B complete; capturing node 2 may show B and marks A
                    // complete. The node taken first decides which one the player sees. Example:
                    // the player takes node 0 first, A appears and B becomes 1, so taking node 2
                    // later shows nothing.
                    Model_Tutorial tutorial = hostTutorials.GetTutorial( "Tutorial_M002_MassiveAttack_A" ) ;

                    if( tutorial != null )
                    if( tutorial.complete.value == 0 )
                    {
                        switchLayout.Dispatch( Enum_Layout.Tutorial ) ;
                        showTutorial.Dispatch( tutorial ) ;
                    }

                    tutorial = hostTutorials.GetTutorial( "Tutorial_M002_MassiveAttack_B" ) ;
                    tutorial.complete.value = 1 ;
                }

                if( modelLevel.IsHuman( playerID ) )
                if( building.nodeID == 2 )
                {
                    Model_Tutorial tutorial = hostTutorials.GetTutorial( "Tutorial_M002_MassiveAttack_B" ) ;

                    if( tutorial != null )
                    if( tutorial.complete.value == 0 )
                    {
                        switchLayout.Dispatch( Enum_Layout.Tutorial ) ;
                        showTutorial.Dispatch( tutorial ) ;
                    }

                    tutorial = hostTutorials.GetTutorial( "Tutorial_M002_MassiveAttack_A" ) ;
                    tutorial.complete.value = 1 ;
                }
            }


            // Активация типовых туториалов для миссии 3
            if( modelLevel.mission.num == 3 )
            {
            }

            // Активация типовых туториалов для миссии 4
            if( modelLevel.mission.num == 4 )
            {
                if( modelLevel.IsHuman( playerID ) )
                if( building.nodeID == 10 )
                {
                    // In mission 4, captures of node 10 and node 6 each have their own one-time
                    // tutorial, checked independently.
                    Model_Tutorial tutorial = hostTutorials.GetTutorial( "Tutorial_M004_StableAccum" ) ;

                    if( tutorial != null )
                    if( tutorial.complete.value == 0 )
                    {
                        switchLayout.Dispatch( Enum_Layout.Tutorial ) ;
                        showTutorial.Dispatch( tutorial ) ;
                    }
                }


                if( modelLevel.IsHuman( playerID ) )
                if( building.nodeID == 6 )
                {
                    Model_Tutorial tutorial = hostTutorials.GetTutorial( "Tutorial_M004_CannonAccum" ) ;

                    if( tutorial != null )
                    if( tutorial.complete.value == 0 )
                    {
                        switchLayout.Dispatch( Enum_Layout.Tutorial ) ;
                        showTutorial.Dispatch( tutorial ) ;
                    }
                }
            }
        }





		/// <summary>
		/// Rewards and counters are applied before the Victory layout is dispatched. Through
		/// SwitchLayout, that dispatch also hides the main panel and pauses the battle. Only the
		/// music source is checked for presence here; the victory clip itself is not.
		/// </summary>
		void OnVictory()
		{
			UpdateStats( victory : true ) ;   
            
            
            if( view.audioSourceMusic )
            {
                // Stopping first ends the map track. The victory clip then starts after the same
                // half-second delay used for map music.
                view.audioSourceMusic.Stop() ;
                view.audioSourceMusic.clip = view.musicVictory ;
                view.audioSourceMusic.PlayDelayed( 0.5f ) ;
            }


            switchLayout.Dispatch( Enum_Layout.Victory ) ;  
		}





		/// <summary>
		/// Mirrors OnVictory, using the loss branch of UpdateStats, the defeat clip and the Defeat
		/// layout.
		/// </summary>
		void OnDefeat()
		{
			UpdateStats( victory : false );


            if( view.audioSourceMusic )
            {
                view.audioSourceMusic.Stop() ;
                view.audioSourceMusic.clip = view.musicDefeat ;
                view.audioSourceMusic.PlayDelayed( 0.5f );
            }


            switchLayout.Dispatch( Enum_Layout.Defeat );
		}







        /// <summary>
        /// delta is the level change reported by the hero's level signal, and it is added to
        /// crystals one for one. A jump of two levels adds 2 crystals, while each level-up counter
        /// still grows by 1 per signal. Hero types outside the four listed are counted only in the
        /// All counter.
        /// </summary>
        void OnChangeLevel( int delta )
        {
            modelStats.IncCounter( Model_Stats.Counters.PlayerGotLevelUps_All, 1 ) ;

            switch( hostHeroes.currentHero.type )
            {
                case Model_Hero.Types.Archer  : modelStats.IncCounter( Model_Stats.Counters.PlayerGotLevelUps_Archer,  1 );  break ;
                case Model_Hero.Types.Druid   : modelStats.IncCounter( Model_Stats.Counters.PlayerGotLevelUps_Druid,   1 );  break ;
                case Model_Hero.Types.Warrior : modelStats.IncCounter( Model_Stats.Counters.PlayerGotLevelUps_Warrior, 1 );  break ;
                case Model_Hero.Types.Wizard  : modelStats.IncCounter( Model_Stats.Counters.PlayerGotLevelUps_Wizard,  1 );  break ;
            }

            modelGame.currentPlayer.cashCrystals.value += delta ;
        }










		/// <summary>
		/// Called at match end by OnVictory or OnDefeat. Both branches finish by adding every
		/// per-match counter of the human player to the matching lifetime counter. A second call
		/// for the same match would therefore count those totals twice.
		/// </summary>
		void UpdateStats( bool victory )
		{
            if( victory == true )
            {
                // Update mission stats
                if( hostMissions.currentMission.completed.value == 0 )
                {
                    // The completed flag makes a first clear count only once. Replaying a cleared
                    // mission skips the passed-mission counters but still pays the rewards below.
                    // Difficulty values 1 to 5 map to the five tiers; any other value is counted
                    // only in the All counter.
                    hostMissions.currentMission.completed.value = 1 ;

                    modelStats.IncCounter( Model_Stats.Counters.PlayerPassedMissions_All, 1 );

                    switch( hostMissions.currentMission.difficulty )
                    {
                        case 1 : modelStats.IncCounter( Model_Stats.Counters.PlayerPassedMissions_Simple, 1 ); break ;
                        case 2 : modelStats.IncCounter( Model_Stats.Counters.PlayerPassedMissions_Normal, 1 ); break ;
                        case 3 : modelStats.IncCounter( Model_Stats.Counters.PlayerPassedMissions_Expert, 1 ); break ;
                        case 4 : modelStats.IncCounter( Model_Stats.Counters.PlayerPassedMissions_Brutal, 1 ); break ;
                        case 5 : modelStats.IncCounter( Model_Stats.Counters.PlayerPassedMissions_Unreal, 1 ); break ;
                    }
                }

                // Update heroes stats
                foreach( Model_Hero hero in hostHeroes.collection )
                {
                    // Heroes unlock by the number of missions passed. The All counter is read
                    // after the increment above, so the mission just cleared already counts.
                    // Example: a hero with target 3 becomes available on the third first-time
                    // clear; heroes that are already available are left unchanged.
                    if( hero.currentAvailability.value != 1 )
                    if( hero.target <= modelStats.GetCounter( Model_Stats.Counters.PlayerPassedMissions_All ) )
                    {
                        hero.currentAvailability.value = 1 ;
                    }
                }

                // These counters and the coin, star and XP rewards grow on every victory, replays
                // included. XP goes only to the current hero.
                modelStats.IncCounter( Model_Stats.Counters.LevelPassed, 1 );
                modelStats.IncCounter( Model_Stats.Counters.PlayerGotCoins,  hostMissions.currentMission.reward.coins );
                modelStats.IncCounter( Model_Stats.Counters.PlayerGotStars,  hostMissions.currentMission.reward.stars );

                modelGame.currentPlayer.cashCoins.value += hostMissions.currentMission.reward.coins;
                modelGame.currentPlayer.cashStars.value += hostMissions.currentMission.reward.stars;

                hostHeroes.currentHero.currentXP.value += hostMissions.currentMission.reward.xp;
            }
            else // We lose
            {
                modelStats.IncCounter( Model_Stats.Counters.LevelFailed, 1 );
                // The player receives a tenth of the mission reward by integer division, and the
                // coin statistic records what is paid. For example, a reward of 25 coins pays 2.
                modelStats.IncCounter( Model_Stats.Counters.PlayerGotCoins, hostMissions.currentMission.reward.coins / 10 );

                modelGame.currentPlayer.cashCoins.value  += hostMissions.currentMission.reward.coins / 10;

                // A defeat costs the current hero the mission's energy value and gives no XP.
                hostHeroes.currentHero.currentEnergy.value -= hostMissions.currentMission.energy;
            }


			// From here on both outcomes are handled the same way. Each per-match counter of
			// humanPlayer is added to the lifetime counter with the matching name.
			modelStats.IncCounter( Model_Stats.Counters.PlayerKilledUnits_All,      modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.KilledUnits_All ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerKilledUnits_Defense,  modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.KilledUnits_Defense ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerKilledUnits_Capture,  modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.KilledUnits_Capture ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerKilledUnits_Crusade,  modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.KilledUnits_Crusade ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerKilledUnits_Normal,   modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.KilledUnits_Normal  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerKilledUnits_Speedy,   modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.KilledUnits_Speedy  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerKilledUnits_Strong,   modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.KilledUnits_Strong  ) );


			modelStats.IncCounter( Model_Stats.Counters.PlayerLostUnits_All,       modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostUnits_All ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostUnits_Defense,   modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostUnits_Defense ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostUnits_Capture,   modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostUnits_Capture ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostUnits_Crusade,   modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostUnits_Crusade ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostUnits_Normal,    modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostUnits_Normal  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostUnits_Speedy,    modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostUnits_Speedy  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostUnits_Strong,    modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostUnits_Strong  ) );






			modelStats.IncCounter( Model_Stats.Counters.PlayerDoneUpgrades_All,    modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.DoneUpgrades_All  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerDoneUpgrades_Level2, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.DoneUpgrades_Level2  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerDoneUpgrades_Level3, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.DoneUpgrades_Level3  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerDoneUpgrades_Level4, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.DoneUpgrades_Level4  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerDoneUpgrades_Level5, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.DoneUpgrades_Level5  ) );




			modelStats.IncCounter( Model_Stats.Counters.PlayerLostBuildings_All,     modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostBuildings_All      ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostBuildings_Casarm,  modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostBuildings_Casarm   ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostBuildings_Castle,  modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostBuildings_Castle   ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostBuildings_Cannon,  modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostBuildings_Cannon   ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostBuildings_Smithy,  modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostBuildings_Smithy   ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostBuildings_Stable,  modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostBuildings_Stable   ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostBuildings_Level1,  modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostBuildings_Level1   ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostBuildings_Level2,  modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostBuildings_Level2   ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostBuildings_Level3,  modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostBuildings_Level3   ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostBuildings_Level4,  modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostBuildings_Level4   ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerLostBuildings_Level5,  modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.LostBuildings_Level5   ) );






			modelStats.IncCounter( Model_Stats.Counters.PlayerCapturedBuildings_All,    modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.CapturedBuildings_All     ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerCapturedBuildings_Casarm, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.CapturedBuildings_Casarm  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerCapturedBuildings_Castle, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.CapturedBuildings_Castle  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerCapturedBuildings_Cannon, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.CapturedBuildings_Cannon  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerCapturedBuildings_Smithy, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.CapturedBuildings_Smithy  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerCapturedBuildings_Stable, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.CapturedBuildings_Stable  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerCapturedBuildings_Level1, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.CapturedBuildings_Level1  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerCapturedBuildings_Level2, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.CapturedBuildings_Level2  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerCapturedBuildings_Level3, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.CapturedBuildings_Level3  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerCapturedBuildings_Level4, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.CapturedBuildings_Level4  ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerCapturedBuildings_Level5, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.CapturedBuildings_Level5  ) );




			// Attack outcomes are added the same way, with successes and failures kept separate.
			modelStats.IncCounter( Model_Stats.Counters.PlayerDoneAttacks_Success, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.DoneAttacks_Success ) );
			modelStats.IncCounter( Model_Stats.Counters.PlayerDoneAttacks_Failure, modelLevel.humanPlayer.GetCounter( LevelVO_Player.Counters.DoneAttacks_Failure ) );


            
		}





        /// <summary>
        /// Subscribed to onKey but does nothing with the key.
        /// </summary>
        void OnKey( GameObject go, KeyCode key )
        {
        }




        /// <summary>
        /// Touch ID -2 in NGUI is the right mouse button. A right press only clears the selection.
        /// </summary>
        void OnPress( GameObject go, bool state )
        {
            // Работаем только с левой кнопкой мыши
            if( UICamera.currentTouchID == -2 )
            {
                // A right-button press ends here and clears the whole selection, before any
                // position lookup.
                modelLevel.ClearSelectedBuildings();

                return ;
            }

            // The touch position is converted through the UI camera, and the level model returns
            // the building it finds for that world point. A null result is treated as no building.
            Vector3 point = UICamera.currentCamera.ScreenToWorldPoint( UICamera.currentTouch.pos );

            LevelVO_Building building = modelLevel.FindNearestBuilding( point );

            // Pressing down does nothing; orders are issued only on release.
            if( state == true )
            {

            }
            else // state == false
            {
                // Атакуем вражеское здание
                if( building != null )
                if( building.playerID != modelLevel.humanID )
				if( modelLevel.listOfSelectedBuildings.Count > 0 )
				{
					// Each selected building is ordered to attack the building under the release
					// point, which must not belong to the human player. The selection is cleared
					// only if at least one Attack call returns true; otherwise it stays for
					// another try. Example: with three selected and one success, the selection is
					// cleared.
					bool thingHappen = false ;

					for( int n = 0 ; n < modelLevel.listOfSelectedBuildings.Count ; n ++ )
					{
						LevelVO_Building building1 = modelLevel.listOfSelectedBuildings[ n ] ;

						if( modelLevel.Attack( building1, building ) )
						{
							thingHappen = true ;
						}
					}

					if( thingHappen == true )
					{
						modelLevel.ClearSelectedBuildings();	
					}
				}
            }
        }


        


        /// <summary>
        /// Double-clicking one of the player's own buildings orders Attack from every other
        /// selected building onto it. The same rule applies: the selection clears only if at least
        /// one order succeeds.
        /// </summary>
        void OnDoubleClick( GameObject go )
        {
            Vector3 point = UICamera.currentCamera.ScreenToWorldPoint( UICamera.currentTouch.pos );

            LevelVO_Building building = modelLevel.FindNearestBuilding( point );

           

            // Re Attack to own building
            if( building != null )
            if( building.playerID == modelLevel.humanID )
			if( modelLevel.listOfSelectedBuildings.Count > 0 )
			{
				// If the only selected building is the target itself, there is no other source, so
				// nothing happens. When the selection is larger, the loop skips the target.
				if( modelLevel.listOfSelectedBuildings.Count == 1 )
				if( building.Selected == true )
				{
					return ;
				}

                bool thingHappen = false ;

				for( int n = 0 ; n < modelLevel.listOfSelectedBuildings.Count ; n ++ )
				{
					LevelVO_Building building1 = modelLevel.listOfSelectedBuildings[ n ] ;

					if( building1 != building )
					if( modelLevel.Attack( building1, building ) )
					{
						thingHappen = true ;
					}
				}

				if( thingHappen == true )
				{
					modelLevel.ClearSelectedBuildings();	
				}
			}    
        }







        /// <summary>
        /// Handles selection only. A right click, or a click where no building is found, clears the
        /// selection; a click on one of the player's own buildings toggles it in or out. Clicks on
        /// other players' buildings change nothing here, since attacks are issued on press release.
        /// </summary>
        void OnClick( GameObject go )
        {
        	if( UICamera.currentTouchID == -2 )
			{
                modelLevel.ClearSelectedBuildings();	

                return ;
            }

            Vector3 point = UICamera.currentCamera.ScreenToWorldPoint( UICamera.currentTouch.pos );

            LevelVO_Building building = modelLevel.FindNearestBuilding( point );

            if( building == null )
            {
                modelLevel.ClearSelectedBuildings();	

                return ;
            }
            
            // Select own building
            if( building != null )
            if( building.playerID == modelLevel.humanID )
            {
                if( building.Selected == true )
                {
                    modelLevel.RemoveSelectedBuilding( building );
                }
                else
                {
                    modelLevel.AddSelectedBuilding( building );
                }
            }

           
        }




        void OnDragStart( GameObject go )
        {

        }


        /// <summary>
        /// During a drag, each of the player's own buildings found under the pointer is added to
        /// the selection, so one stroke can select several. Dragging never deselects, and buildings
        /// already selected are skipped so they are not added twice.
        /// </summary>
        void OnDrag( GameObject go, Vector2 delta )
        {
            Vector3 point = UICamera.currentCamera.ScreenToWorldPoint( UICamera.currentTouch.pos );

            LevelVO_Building building = modelLevel.FindNearestBuilding( point );

            if( building != null )
            if( building.playerID == modelLevel.humanID )
            if( !building.Selected )
            {
                modelLevel.AddSelectedBuilding( building );
            }
        }

        void OnDragOut( GameObject go )
        {
            
        }

        void OnDragOver( GameObject go )
        {
            
        }

        void OnDragEnd( GameObject go )
        {
            
        }



        /// <summary>
        /// Gameplay is the only layout that shows the main panel and lets the battle run. Tutorial,
        /// Victory, Defeat and any other layout hide the panel and set battleIsPaused, and the
        /// tutorial flow relies on this to pause and resume the battle.
        /// </summary>
        void SwitchLayout( Enum_Layout layout )
        {
            switch( layout )
			{
				case Enum_Layout.Gameplay : 
					view.ShowPanelMain();
					modelLevel.battleIsPaused = false ;
					break ;

				default : 
					view.HidePanelMain();
					modelLevel.battleIsPaused = true ;
					break ;
			}
        }
        


        /// <summary>
        /// Pressing the 1 key starts the three weather effects with identical arguments. This is
        /// the only place in this mediator where those effects are played.
        /// </summary>
        void Update()
        {
            if( Input.GetKeyDown(KeyCode.Alpha1) )
            {
                view.fxWeather_WindGustEasy.Play( 10f, 100f, 20f );
                view.fxWeather_RainEasy    .Play( 10f, 100f, 20f );
                view.fxWeather_RainMiddle  .Play( 10f, 100f, 20f );
            }
        }
    }
}
