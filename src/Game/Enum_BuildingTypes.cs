namespace MiroLor.Blitz.Game
{
    /// <summary>
    /// Row numbers of the Host_Buildings balance tables: each constant is the LevelVO_Building.Type
    /// that the row describes, so a building reads its row with (int)type.
    /// </summary>
    public static class Enum_BuildingTypes
    {
        public const int Tavern = (int)LevelVO_Building.Type.Town;
        public const int Barrack = (int)LevelVO_Building.Type.Fort;
        public const int Stables = (int)LevelVO_Building.Type.Stable;
        public const int ForgeArmor = (int)LevelVO_Building.Type.Forge;
        public const int Arena = (int)LevelVO_Building.Type.Cannon;
        public const int Tower = (int)LevelVO_Building.Type.Outpost;

        public const int Size = (int)LevelVO_Building.Type.Count;
    }
}
