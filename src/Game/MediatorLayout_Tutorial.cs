using UnityEngine;

namespace MiroLor.Blitz.Game
{
	/// <summary>
	/// Mediator for the tutorial overlay. It plays a tutorial's animation and text, and returns to
	/// Gameplay when the blocker is clicked.
	/// </summary>
	public class MediatorLayout_Tutorial :  Mediator_Layout
	{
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

        [Inject] public ViewLayout_Tutorial      view { set; get; }


        public override void OnRegister()
        {
            base.OnRegister();

            // Инциализация вьюхи уровня
            view.Init( ) ;


            // Слушаем сигнал смены лайаутов
            switchLayout.Listener += SwitchLayout ;

            // Слушаем показ туториала
            showTutorial.Listener += ShowTutorial ;

            // Слушаем клик по закрытию туториала
            UIEventListener.Get( view.blocker ).onClick += OnClickBlocker ;
        }



        public override void OnRemove()
        {
            base.OnRemove();

            // The view is freed before the listeners are removed.
            view.Free();

            // Перестаем слушать сигнал смены лайаутов
            switchLayout.Listener -= SwitchLayout ;

            // Перестаем слушать показ туториала
            showTutorial.Listener -= ShowTutorial ;

            // Перестаем слушать клик по закрытию туториала
            UIEventListener.Get( view.blocker ).onClick -= OnClickBlocker ;
        }




        /// <summary>
        /// Closing a tutorial always returns to Gameplay, which also unpauses the battle.
        /// </summary>
        void OnClickBlocker( GameObject go )
        {
            // The animator is stopped so the hidden tutorial does not keep animating.
            view.animator.enabled = false ;

            switchLayout.Dispatch( Enum_Layout.Gameplay ) ;
        }







        /// <summary>
        /// The tutorial is marked complete as soon as it is shown, not when it is closed. The
        /// complete == 0 checks in the level mediator rely on this so it never opens again.
        /// </summary>
        void ShowTutorial( Model_Tutorial tutorial )
        {
            // Делаем туториал пройденным
            tutorial.complete.value = 1 ;

            view.animator.enabled = true ;

            // animationName must name a state in the view's animator.
            view.animator.Play( tutorial.animationName ) ;
            view.text.text = tutorial.stringText ;
        }











        void SwitchLayout( Enum_Layout layout )
        {
            switch( layout )
			{
				case Enum_Layout.Tutorial : 
					view.ShowPanelMain();
					break ;

				default : 
					view.HidePanelMain();
					break ;
			}
        }
    }
}
