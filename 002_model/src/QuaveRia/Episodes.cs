/*
 * One enum carries two numbering schemes on the same four values 0 to 3. Every name, primary or
 * alias, equals exactly one of those numbers, so names from different schemes can compare equal.
 */
namespace QuaveRia
{
    // GlobalDefines.WAEpisode: the game (0 custom player, then the three games as the launcher numbers them).
    // MenuDefine.menuType: the menu backdrop style 0..3 (Turok3, TurokMenu, T2Classic, TCCampaign as Menu.SetupMenu builds them).
    public enum Episodes
    {
        No_WA = 0,
        QFTRS,
        Music_of_Ice,
        /// <summary>
        /// Potooie_Zones (3) is the highest value, so arrays sized by it plus one have four slots.
        /// </summary>
        Potooie_Zones,

        /// <summary>
        /// Aliases share values, so a switch cannot list two names of the same number as separate
        /// cases, and ToString may return any alias.
        /// </summary>
        Custom = No_WA, Other = No_WA, Original = No_WA, Default = No_WA, Core = No_WA, Episode0 = No_WA,
        STINKOVERSE1 = No_WA, Episode5 = No_WA, OWO = No_WA,
        WA1 = QFTRS, RitualQuest = QFTRS, Episode1 = QFTRS, Sac_Attack = QFTRS, Marvin1 = QFTRS,
        WA2 = Music_of_Ice, MOFI = Music_of_Ice, Millie_Europe = Music_of_Ice, AdventurerQuest = Music_of_Ice,
        Episode2 = Music_of_Ice, A2 = Music_of_Ice,
        WA3 = Potooie_Zones, Thru_Space = Potooie_Zones, Episode3 = Potooie_Zones, Episode4 = Potooie_Zones,
        SearchForTheSuperLilly = Potooie_Zones, Marvin3 = Potooie_Zones,

        /// <summary>
        /// Menu styles reuse the episode numbers, e.g. Turok3 == No_WA and TCCampaign ==
        /// Potooie_Zones.
        /// </summary>
        Turok3 = 0, TurokMenu = 1, T2Classic = 2, TCCampaign = 3,
        None = 0, WA2C = 3,
        WA3DClassic = 1, WA3D = 2, WA3DAstro = 3,
        Wasteland = 2, Vina = 3,
        WAUT = 2, WAUCT = 3,
        Castle = 0, Stars = 1, Desert = 2, WindowsCE = 3,
        Adventures = 1, MysteriousIsland = 2, Wankumentary = 3,
        Classic = 0, Adventure = 2, Context = 3,
        Bonus11 = 0, Title = 2, Hype = 3,
        WA1_TheCry = 0, WA3_MaskOfTime = 1, WA2_TheEyesOfTheDevil = 2, WA3_TheEpisode = 3
    }
}
