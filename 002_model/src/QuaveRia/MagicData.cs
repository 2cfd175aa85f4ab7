namespace QuaveRia
{
    public static class MagicData
    {
        // Red, green and blue of each spell's light (index = spell number)
        private static readonly int[,] SpellColor =
        {
            { 0, 128, 255 },   // 0 floing
            { 255, 64, 0 },    // 1 fire
            { 255, 255, 0 },   // 2 pop
            { 0, 255, 0 },     // 3 grow
            { 128, 255, 255 }, // 4 ice
            { 96, 0, 255 },    // 5 indigo
            { 255, 0, 255 },   // 6 teleport
            { 128, 128, 128 }, // 7 null
            { 255, 128, 0 },   // 8 homing
            { 255, 255, 255 }, // 9
            { 255, 160, 200 }, // 10
        };

        public static int GetSpellColor(int spell, int channel)
        {
            return SpellColor[spell, channel];
        }
    }
}
