namespace WAPlayer.Adventures
{
    // a flip bridge points in one of 8 directions (ObjData[2] = 0..7)
    public enum BridgeDirectionTypes { MAX = 8 }
}
