namespace WAPlayer.Adventures
{
    // ObjData[4] of a conveyor: 4 = cloud
    public enum ConveyorTypes { CLOUD = 4 }
}
