using Interfaces;
using Xunit;

namespace TotalStation.Tests
{
    public class ConvertTests
    {
        [Fact]
        public void UtmAndGaussBoagaGiveWgs84()
        {
            double dLong, dLat;
            TSConvertAngle.ConvertUTMToWGS84(500000, 4649776.22, 33, out dLong, out dLat);
            Assert.Equal(15.0, dLong, 3);
            Assert.Equal(42.0, dLat, 3);
        }
    }
}
