namespace WAPlayer.Adventures
{
    // values of AdventuresCore.ObjectTileLogic: nothing, or only the player (whose bit a level load drops again)
    public enum ObjectsTypes { NONE = 0, TEMPORARY = 2 }
}
