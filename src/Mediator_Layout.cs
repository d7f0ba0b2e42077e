/*
 * Base mediator for layout screens that wires NGUI slider and button events to methods on the
 * mediator by name; its lifecycle overrides only call the base Mediator.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace MiroLor.Blitz
{
    public class Mediator_Layout : Mediator
    {
        public override void OnRegister()
        {
            base.OnRegister();
        }

        public override void OnRemove()
        {
            base.OnRemove();
        }

        /// <summary>
        /// Clears every existing onChange handler before adding one, so repeated calls leave a
        /// single delegate. The method named by name is looked up on this mediator, so renaming
        /// that method breaks the link.
        /// </summary>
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

        protected void DelDelegate(UISlider slider)
        {
            if (slider)
            {
                slider.onChange.Clear();
            }
        }

        protected void DelDelegate(UIButton button)
        {
            if (button)
            {
                button.onClick.Clear();
            }
        }
    }
}
