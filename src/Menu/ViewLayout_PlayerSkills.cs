/*
 * Exposes the grid whose Item_Skill children the skills mediator binds to skills.
 */
namespace MiroLor.Blitz.Menu
{
	public class ViewLayout_PlayerSkills : View_Layout
	{
		public UIGrid gridPlayerSkillPoints;

		public override void Init()
		{
			base.Init();
		}
	}
}
