/*
 * Checks that `GameMath` trigonometry takes and returns degrees, that `Rand` includes both of its
 * bounds, and that `Content.EncryptFileName` turns a logo path into the expected name.
 */
using System.Collections.Generic;
using System.Linq;
using QuaveRia;
using Xunit;

namespace Tests.Model
{
    // The rules the model jobs rest on.
    [Collection("Globals")]
    public class ModelRuleTests
    {
        [Fact]
        public void GameMathWorksInDegrees()
        {
            Assert.Equal(1, GameMath.Sin(90), 5);
            Assert.Equal(-1, GameMath.Cos(180), 5);
            Assert.Equal(45, GameMath.ATan(1), 4);
            // A result of 90 shows that the first argument is y.
            Assert.Equal(90, GameMath.ATan2(1, 0), 4);
        }

        [Fact]
        public void RandReachesBothEndsAndNothingOutside()
        {
            var seen = new HashSet<int>();
            // 2000 draws over four values make a missed bound unlikely, and the sorted set must be
            // exactly -1 to 2, so both ends are inclusive.
            for (int i = 0; i < 2000; i++) seen.Add(GameMath.Rand(-1, 2));
            Assert.Equal(new[] { -1, 0, 1, 2 }, seen.OrderBy(x => x));
        }

        [Fact]
        public void EncryptFileNameGivesTheLaunchersLogoName()
        {
            Assert.Equal("Data/Graphics/logos/mpbefs", Content.EncryptFileName("Data/Graphics/logos/loader.bmp"));
        }
    }
}
