/*
 * Drives the in-battle control overlay: it binds the boost grid, the buttons and the blocker, then
 * keeps the labels and a four-colour resource bar in step with the level every frame. OnRegister
 * must run first, since it fills the boost array that UpdateBoostsShop and the use handler index
 * into. Pausing goes through one shared path: opening the options grid sets
 * modelLevel.battleIsPaused, shows the blocker and swaps the options sprite, while clicking the
 * blocker or toggling options again plays it all back. Losing application focus or being paused
 * opens the same options state, and the paused flag keeps repeated events from replaying it.
 */
using System;
using UnityEngine;
using MiroLor.Blitz;
using MiroLor.Blitz.Game;

namespace MiroLor.Blitz.Game
{
    /// <summary>
    /// Контроллер подпанелей контролов
    /// </summary>
    public class MediatorLayout_Controls : Mediator_Layout
    {
        #region Injects
        [Inject]
        public Model_App modelApp { get; set; }

        [Inject]
        public Model_Game modelGame { get; set; }

        [Inject]
        public Model_Level modelLevel { get; set; }

        [Inject]
        public Host_Heroes hostHeroes { get; set; }

        [Inject]
        public Host_Missions hostMissions { get; set; }

        [Inject]
        public Signal_SwitchLayout switchLayout { get; set; }

        [Inject]
        public ViewLayout_Controls view { get; set; }
        #endregion

        /// <summary>
        /// Indexed by Model_Player.Skills, so the grid's children must follow the enum order from
        /// ArmyArmor up to Count.
        /// </summary>
        private Item_Boost[] _boosts;

        /// <summary>
        /// Order matters: view.Init runs before the boosts are collected, and _boosts is filled
        /// before UpdateBoostsShop indexes it further down.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();

            // Инициализация аэлементов
            view.Init();
            _boosts = view.gridBoosts.GetComponentsInChildren<Item_Boost>();
            // The loop assumes the grid holds at least one Item_Boost per skill below Count; with
            // fewer, the index goes out of range.
            for (Model_Player.Skills skill = Model_Player.Skills.ArmyArmor; skill < Model_Player.Skills.Count; skill++)
            {
                // Each boost item is initialised and its use button routed to OnClickButtonUse,
                // which receives the skill of the clicked item.
                _boosts[(int)skill].Init();
                _boosts[(int)skill].clickButtonUse.Listener += OnClickButtonUse;
            }

            // Starting split of the resource bar into four equal quarters (0.25, 0.50, 0.75);
            // Update moves these edges once the battle runs unpaused and the pool is above zero.
            view.lineRed.rightAnchor.relative = 0.25f;
            view.lineBlue.leftAnchor.relative = 0.25f;
            view.lineBlue.rightAnchor.relative = 0.50f;
            view.lineGreen.leftAnchor.relative = 0.50f;
            view.lineGreen.rightAnchor.relative = 0.75f;
            view.lineYellow.leftAnchor.relative = 0.75f;
            view.labelTimer.text = modelLevel.stringLevelTime;
            // Stars are prefixed with a [star] tag, the same format OnChangeCashStars writes when
            // the count changes.
            view.labelStars.text = "[star]" + modelGame.currentPlayer.cashStars.value.ToString();

            // Инициализация делегатов
            SetDelegate(view.buttonBoosts, "OnClickButtonBoosts");
            // Handlers are bound by name as strings, so renaming any of these private methods also
            // requires changing its matching string, including the Boosts binding just above.
            SetDelegate(view.buttonExit, "OnClickButtonExit");
            SetDelegate(view.buttonOptions, "OnClickButtonOptions");
            SetDelegate(view.buttonHelp, "OnClickButtonHelp");
            SetDelegate(view.buttonReplay, "OnClickButtonReplay");
            if (view.tweenBlocker)
            {
                // The blocker's finish callback is what deactivates it after it tweens back out.
                view.tweenBlocker.SetOnFinished(new EventDelegate(this, "OnFinishedTweenBlocker"));
            }

            // Hides the boosts the current hero cannot use before the player sees the grid.
            UpdateBoostsShop(hostHeroes.currentHero);

            // Регистрация слушателей
            modelApp.applicationFocus.Listener += OnFocus;
            modelApp.applicationPause.Listener += OnPause;
            switchLayout.Listener += SwitchLayout;
            // Keeps the star label in step with the player's star count.
            modelGame.currentPlayer.cashStars.signal.Listener += OnChangeCashStars;

            // Блокера
            if (view.tweenBlocker)
                UIEventListener.Get(view.tweenBlocker.gameObject).onClick += OnClickBlocker;
        }

        public override void OnRemove()
        {
            base.OnRemove();
            // Releases the same model and signal listeners that OnRegister added, so the mediator
            // stops reacting once removed.
            modelApp.applicationFocus.Listener -= OnFocus;
            modelApp.applicationPause.Listener -= OnPause;
            switchLayout.Listener -= SwitchLayout;
            modelGame.currentPlayer.cashStars.signal.Listener -= OnChangeCashStars;
            if (view.tweenBlocker)
                UIEventListener.Get(view.tweenBlocker.gameObject).onClick -= OnClickBlocker;
        }

        /// <summary>
        /// Shows only the boost items whose skill the given hero has, per hero.IsBoost, then
        /// repositions the grid so hidden items leave no gaps.
        /// </summary>
        public void UpdateBoostsShop(Model_Hero hero)
        {
            for (Model_Player.Skills skill = Model_Player.Skills.ArmyArmor; skill < Model_Player.Skills.Count; skill++)
            {
                _boosts[(int)skill].gameObject.SetActive(hero.IsBoost(skill));
            }
            if (view.gridBoosts)
            {
                view.gridBoosts.Reposition();
            }
        }

        /// <summary>
        /// Reacts only when focus is lost and the battle is not already paused; setting the flag
        /// makes a following pause event return early instead of replaying the tweens.
        /// </summary>
        private void OnFocus(bool focus)
        {
            if (focus)
            {
                return;
            }

            if (modelLevel.battleIsPaused)
            {
                return;
            }

            // Without the options grid or the blocker there is nothing to show, so the battle is
            // left running.
            if (view.gridOptions == null || view.tweenBlocker == null)
            {
                return;
            }

            UITweener tweener = view.gridOptions.GetComponent<UITweener>();
            tweener.PlayForward();

            modelLevel.battleIsPaused = true;
            NGUITools.SetActive(view.tweenBlocker.gameObject, true);
            view.tweenBlocker.PlayForward();

            // The options button switches to the play sprite while paused; OnClickBlocker and
            // OnClickButtonOptions restore the pause sprite.
            view.buttonOptions.normalSprite = "FBBZUI_Button_PlayAlt";
        }

        /// <summary>
        /// Same path as OnFocus, triggered when the application is paused rather than unfocused.
        /// </summary>
        private void OnPause(bool pause)
        {
            if (!pause)
            {
                return;
            }

            if (modelLevel.battleIsPaused)
            {
                return;
            }

            if (view.gridOptions == null || view.tweenBlocker == null)
            {
                return;
            }

            UITweener tweener = view.gridOptions.GetComponent<UITweener>();
            tweener.PlayForward();

            modelLevel.battleIsPaused = true;
            NGUITools.SetActive(view.tweenBlocker.gameObject, true);
            view.tweenBlocker.PlayForward();

            view.buttonOptions.normalSprite = "FBBZUI_Button_PlayAlt";
        }

        private void OnChangeCashStars(int cash)
        {
            if (view.labelStars)
            {
                view.labelStars.text = "[star]" + cash.ToString();
            }
        }

        /// <summary>
        /// Clicking the blocker closes the options grid and resumes the battle; the blocker's
        /// reverse tween then deactivates it in OnFinishedTweenBlocker.
        /// </summary>
        private void OnClickBlocker(GameObject go)
        {
            if (view.gridOptions == null || view.tweenBlocker == null)
            {
                return;
            }

            UITweener tweener = view.gridOptions.GetComponent<UITweener>();
            tweener.PlayReverse();

            modelLevel.battleIsPaused = false;
            view.tweenBlocker.PlayReverse();

            view.buttonOptions.normalSprite = "FBBZUI_Button_Pause";
        }

        /// <summary>
        /// Spends one star to add 15 to the clicked skill's boost timer, then closes the boost
        /// grid; with zero stars nothing happens and the grid stays open.
        /// </summary>
        private void OnClickButtonUse(Model_Player.Skills skill)
        {
            if (modelGame.currentPlayer.cashStars.value >= 1)
            {
                modelGame.currentPlayer.cashStars.value--;

                modelLevel.humanPlayer.boostTimers[(int)skill] += 15;

                if (view.gridBoosts == null || view.tweenBlocker == null)
                {
                    return;
                }

                UITweener tweener = view.gridBoosts.GetComponent<UITweener>();
                tweener.PlayReverse();
            }
        }

        /// <summary>
        /// Opens or closes the boost grid; the guard also requires the blocker to be present.
        /// </summary>
        private void OnClickButtonBoosts()
        {
            if (view.gridBoosts == null || view.tweenBlocker == null)
            {
                return;
            }

            UITweener tweener = view.gridBoosts.GetComponent<UITweener>();
            tweener.Toggle();
        }

        /// <summary>
        /// Leaves the battle by loading the menu scene whose name ends in the current skin.
        /// </summary>
        private void OnClickButtonExit()
        {
            Application.LoadLevel("Menu-" + Model_App.skin);
        }

        private void OnClickButtonHelp()
        {
            switchLayout.Dispatch(Enum_Layout.Tutorial);
        }

        /// <summary>
        /// Toggle flips the options grid and its new direction decides the state: Forward means the
        /// grid is opening, so the battle pauses and the blocker is activated before playing
        /// forward, since a finished reverse tween left it inactive.
        /// </summary>
        private void OnClickButtonOptions()
        {
            if (view.gridOptions == null || view.tweenBlocker == null)
            {
                return;
            }

            UITweener tweener = view.gridOptions.GetComponent<UITweener>();
            tweener.Toggle();

            modelLevel.battleIsPaused = tweener.direction == AnimationOrTween.Direction.Forward;
            if (tweener.direction == AnimationOrTween.Direction.Forward)
            {
                NGUITools.SetActive(view.tweenBlocker.gameObject, true);
                view.tweenBlocker.PlayForward();
                view.buttonOptions.normalSprite = "FBBZUI_Button_PlayAlt";
            }
            else
            {
                view.tweenBlocker.PlayReverse();
                view.buttonOptions.normalSprite = "FBBZUI_Button_Pause";
            }
        }

        /// <summary>
        /// Restarts the battle by reloading the game scene for the current skin.
        /// </summary>
        private void OnClickButtonReplay()
        {
            Application.LoadLevel("Game-" + Model_App.skin);
        }

        /// <summary>
        /// UITweener.current is the tweener whose finish is being reported; only a finished reverse
        /// tween hides the blocker, so it stays active while shown.
        /// </summary>
        private void OnFinishedTweenBlocker()
        {
            if (UITweener.current.direction == AnimationOrTween.Direction.Forward)
            {

            }
            else if (UITweener.current.direction == AnimationOrTween.Direction.Reverse)
            {
                NGUITools.SetActiveSelf(view.tweenBlocker.gameObject, false);
            }
        }

        /// <summary>
        /// Every layout falls to the empty default, so layout switches leave this overlay
        /// unchanged.
        /// </summary>
        private void SwitchLayout(Enum_Layout layout)
        {
            switch (layout)
            {
                default:
                    break;
            }
        }

        private void Update()
        {
            // The bar is frozen while paused, but the timer below still refreshes every frame.
            if (view.lineRed && view.lineBlue && view.lineGreen && view.lineYellow && !modelLevel.battleIsPaused)
            {
                // The bar shares out what Player(0) does not hold among players 1 to 4. Example:
                // allResources 100, Player(0) 20, players 1 to 4 holding 40, 20, 10, 10 give pool
                // 80 and edges 0.5, 0.75, 0.875.
                float pool = LevelVO_Player.allResources - modelLevel.Player(0).curResources;
                // A player with no resources has its segment hidden.
                view.lineRed.enabled = (modelLevel.Player(1).curResources > 0);
                view.lineBlue.enabled = (modelLevel.Player(2).curResources > 0);
                view.lineGreen.enabled = (modelLevel.Player(3).curResources > 0);
                view.lineYellow.enabled = (modelLevel.Player(4).curResources > 0);

                // With an empty pool the edges keep their last values, which also avoids dividing
                // by zero.
                if (pool > 0f)
                {
                    float edge = modelLevel.Player(1).curResources / pool;
                    view.lineRed.rightAnchor.relative = edge;
                    view.lineBlue.leftAnchor.relative = edge;

                    // Each edge is the running sum of shares so far, so the gap between two edges
                    // equals one player's share.
                    edge += modelLevel.Player(2).curResources / pool;
                    view.lineBlue.rightAnchor.relative = edge;
                    view.lineGreen.leftAnchor.relative = edge;

                    edge += modelLevel.Player(3).curResources / pool;
                    view.lineGreen.rightAnchor.relative = edge;
                    view.lineYellow.leftAnchor.relative = edge;
                }
            }

            if (view.labelTimer)
            {
                view.labelTimer.text = modelLevel.stringLevelTime;
            }
        }
    }
}
