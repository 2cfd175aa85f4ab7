namespace WAPlayer.Adventures
{
    // kinds of AdventuresCore.LevelTileLogic a flip bridge may sweep over: ground, and water it falls into
    public enum LevelTileTypes { GROUND = 0, FALL = 2 }
}
