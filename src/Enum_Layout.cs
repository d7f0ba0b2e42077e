/*
 * Layouts sent through Signal_SwitchLayout; the briefing mediator shows its panel on Briefing and
 * hides it on any other value.
 */
namespace MiroLor.Blitz
{
    public enum Enum_Layout
    {
        Artefacts,
        ArtefactsWithHelp,
        Awards,
        AwardsWithHelp,
        Missions,
        MissionsWithHelp,
        Options,
        OptionsWithHelp,
        Products,
        ProductsWithHelp,
        Skills,
        SkillsWithHelp,
        Slots,

        Briefing,
        Gameplay,
        Tutorial,
        Victory,
        Defeat,
    }
}
