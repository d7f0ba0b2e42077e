/*
 * A mediator with no behaviour of its own: registration and removal only call the base class.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace MiroLor.Blitz.Game
{
	public class Mediator_GameLayer : Mediator
	{
		public override void OnRegister()
		{
			base.OnRegister();
		}
		
		public override void OnRemove()
		{
			base.OnRemove();
		}
	}
}
