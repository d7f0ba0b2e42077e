/*
 * Base NGUI layout view with a main panel and a help panel, each animated in and out by an
 * optional UITweener, with each stage reported through two TweenState signals. Init must run
 * first: it finds the tweeners, hooks their finish callbacks and places the view at playPosition
 * in play mode or at editPosition otherwise. Show activates a panel and plays its tween forward,
 * and Hide plays it in reverse. The finish callbacks then dispatch AfterShow, or deactivate the
 * panel and dispatch AfterHide.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace MiroLor.Blitz
{
    public class View_Layout : View
    {
        public enum TweenState
        {
            AfterShow,
            AfterHide,
            BeforeShow,
            BeforeHide,
        }

        public UIPanel panelMain;
        public UIPanel panelHelp;

        private UITweener tweenPanelMain;
        private UITweener tweenPanelHelp;

        public Vector3 editPosition = Vector3.zero;
        public Vector3 playPosition = Vector3.zero;

        public Signal<View_Layout.TweenState> tweenedPanelMain = new Signal<View_Layout.TweenState>();
        public Signal<View_Layout.TweenState> tweenedPanelHelp = new Signal<View_Layout.TweenState>();

        public bool isActivePanelMain { get { return this.panelMain.isActiveAndEnabled; } }
        public bool isActivePanelHelp { get { return this.panelHelp.isActiveAndEnabled; } }

        public virtual void Init()
        {
            if (this.panelMain)
            {
                this.tweenPanelMain = this.panelMain.GetComponent<UITweener>();
            }
            if (this.panelHelp)
            {
                this.tweenPanelHelp = this.panelHelp.GetComponent<UITweener>();
            }

            if (this.tweenPanelMain)
            {
                // The callbacks are private methods found by name, so renaming
                // OnFinishedTweenPanelMain or OnFinishedTweenPanelHelp breaks them without a
                // compile error.
                this.tweenPanelMain.SetOnFinished(new EventDelegate(this, "OnFinishedTweenPanelMain"));
            }
            if (this.tweenPanelHelp)
            {
                this.tweenPanelHelp.SetOnFinished(new EventDelegate(this, "OnFinishedTweenPanelHelp"));
            }

            // Application.isPlaying is false when this runs in the editor outside play mode, which
            // selects editPosition.
            if (Application.isPlaying)
            {
                this.transform.localPosition = this.playPosition;
            }
            else
            {
                this.transform.localPosition = this.editPosition;
            }
        }

        /// <summary>
        /// Empty hook for subclasses; the base class holds nothing to release.
        /// </summary>
        public virtual void Free()
        {
        }

        protected void SetDelegate(UISlider slider, string name)
        {
            if (slider)
            {
                slider.onChange.Clear();
                slider.onChange.Add(new EventDelegate(this, name));
            }
        }

        protected void SetDelegate(UIButton button, string name)
        {
            if (button)
            {
                button.onClick.Clear();
                button.onClick.Add(new EventDelegate(this, name));
            }
        }

        public virtual void ShowPanelMain()
        {
            if (!this.panelMain) return;

            // The panel is activated before the tween starts so the tweener can run on it.
            // BeforeShow is dispatched only after PlayForward has been called.
            NGUITools.SetActiveSelf(this.panelMain.gameObject, true);

            if (this.tweenPanelMain)
            {
                this.tweenPanelMain.PlayForward();
            }

            this.tweenedPanelMain.Dispatch(View_Layout.TweenState.BeforeShow);
        }

        public virtual void HidePanelMain()
        {
            if (!this.panelMain) return;

            // The panel stays active during the reverse tween and is switched off only in the
            // finish callback. With no tweener it stays active and AfterHide is never sent.
            if (this.tweenPanelMain)
            {
                this.tweenPanelMain.PlayReverse();
            }

            this.tweenedPanelMain.Dispatch(View_Layout.TweenState.BeforeHide);
        }

        public virtual void ShowPanelHelp()
        {
            if (!this.panelHelp) return;

            NGUITools.SetActiveSelf(this.panelHelp.gameObject, true);

            if (this.tweenPanelHelp)
            {
                this.tweenPanelHelp.PlayForward();
            }

            this.tweenedPanelHelp.Dispatch(View_Layout.TweenState.BeforeShow);
        }

        public virtual void HidePanelHelp()
        {
            if (!this.panelHelp) return;

            if (this.tweenPanelHelp)
            {
                this.tweenPanelHelp.PlayReverse();
            }

            this.tweenedPanelHelp.Dispatch(View_Layout.TweenState.BeforeHide);
        }

        private void OnFinishedTweenPanelMain()
        {
            // UITweener.current is the tweener whose finish is being reported, and its direction
            // tells a completed show from a completed hide. Any other direction sends nothing.
            if (UITweener.current.direction == AnimationOrTween.Direction.Forward)
            {
                this.tweenedPanelMain.Dispatch(View_Layout.TweenState.AfterShow);
            }
            else
            if (UITweener.current.direction == AnimationOrTween.Direction.Reverse)
            {
                // Deactivation comes before AfterHide, so listeners already see isActivePanelMain
                // as false.
                NGUITools.SetActiveSelf(this.panelMain.gameObject, false);

                this.tweenedPanelMain.Dispatch(View_Layout.TweenState.AfterHide);
            }
        }

        private void OnFinishedTweenPanelHelp()
        {
            if (UITweener.current.direction == AnimationOrTween.Direction.Forward)
            {
                this.tweenedPanelHelp.Dispatch(View_Layout.TweenState.AfterShow);
            }
            else
            if (UITweener.current.direction == AnimationOrTween.Direction.Reverse)
            {
                NGUITools.SetActiveSelf(this.panelHelp.gameObject, false);

                this.tweenedPanelHelp.Dispatch(View_Layout.TweenState.AfterHide);
            }
        }
    }
}
